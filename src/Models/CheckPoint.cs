using UnityEngine;

/// <summary>
/// A check-in milestone: the number of days it needs.
/// </summary>
[System.Serializable]
public class CheckPoint
{
    [SerializeField] private int point;
    public int Point
    {
        get { return point; }
        set { point = value; }
    }
}
