/*
 * Unity serialization fills the private user and point fields, and the properties only rename
 * them.
 */
using UnityEngine;

/// <summary>
/// A leaderboard row.
/// </summary>
[System.Serializable]
public class LeaderBoardItem
{
    [SerializeField] private User user;
    public User User
    {
        get { return user; }
        set { user = value; }
    }
    [SerializeField] private int point;
    public int Point
    {
        get { return point; }
        set { point = value; }
    }
}
