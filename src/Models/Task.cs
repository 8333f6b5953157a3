using UnityEngine;

/// <summary>
/// An event task; Status "rewarded" once claimed. Collected of Max for collect events.
/// </summary>
[System.Serializable]
public class Task
{
    [SerializeField] private string task_id;
    public string TaskId
    {
        get { return task_id; }
        set { task_id = value; }
    }
    [SerializeField] private string task_name;
    public string TaskName
    {
        get { return task_name; }
        set { task_name = value; }
    }
    [SerializeField] private string status;
    public string Status
    {
        get { return status; }
        set { status = value; }
    }
    [SerializeField] private bool is_rewarded;
    public bool IsRewarded
    {
        get { return is_rewarded; }
        set { is_rewarded = value; }
    }
    [SerializeField] private bool is_rewarded_pass;
    public bool IsRewardedPass
    {
        get { return is_rewarded_pass; }
        set { is_rewarded_pass = value; }
    }
    [SerializeField] private int collected;
    public int Collected
    {
        get { return collected; }
        set { collected = value; }
    }
    [SerializeField] private int max;
    public int Max
    {
        get { return max; }
        set { max = value; }
    }
    [SerializeField] private Reward reward;
    public Reward Reward
    {
        get { return reward; }
        set { reward = value; }
    }
    [SerializeField] private Pass pass;
    public Pass Pass
    {
        get { return pass; }
        set { pass = value; }
    }
    /// <summary>
    /// Not sent by the server: set by the event screen while the character's pass is inactive.
    /// </summary>
    public bool LockPass { get; set; }
}
