/*
 * Holds the answer's two lists, the check-in days and the milestone states. Unity serialization
 * fills the private snake_case fields, and each property only renames one.
 */
using UnityEngine;

/// <summary>
/// Answer of /event/getDailyCheckInList.
/// </summary>
[System.Serializable]
public class DailyCheckInWrapper
{
    [SerializeField] private DailyData[] daily_datas;
    public DailyData[] DailyDatas
    {
        get { return daily_datas; }
        set { daily_datas = value; }
    }
    [SerializeField] private StatusCheckPoint[] status_check_points;
    public StatusCheckPoint[] StatusCheckPoints
    {
        get { return status_check_points; }
        set { status_check_points = value; }
    }
}
