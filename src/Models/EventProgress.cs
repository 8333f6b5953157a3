using UnityEngine;

/// <summary>
/// A character's progress in an event.
/// </summary>
[System.Serializable]
public class EventProgress
{
    [SerializeField] private int point;
    public int Point
    {
        get { return point; }
        set { point = value; }
    }
}
