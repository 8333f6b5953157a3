using UnityEngine;

/// <summary>
/// One day of the month's check-in; a null CharacterCheckInDateId means not checked in. Pass is the
/// price of a late check-in.
/// </summary>
[System.Serializable]
public class DailyData
{
    [SerializeField] private int date;
    public int Date
    {
        get { return date; }
        set { date = value; }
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
    [SerializeField] private CharacterCheckInDate character_check_in_date;
    public CharacterCheckInDate CharacterCheckInDate
    {
        get { return character_check_in_date; }
        set { character_check_in_date = value; }
    }
}
