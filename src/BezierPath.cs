using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The way between two story-map nodes: the points the marker passes, in order from IDNodeFrom to
/// IDNodeTo (walked backwards the other way).
/// </summary>
public class BezierPath : MonoBehaviour
{
    public string IDNodeFrom;
    public string IDNodeTo;
    public List<Transform> controlPoints = new List<Transform>();
}
