using UnityEngine;

/// <summary>
/// Answer of /event/leaderBoard, best first.
/// </summary>
[System.Serializable]
public class LeaderBoard
{
    [SerializeField] private LeaderBoardItem[] leaderboard;
    public LeaderBoardItem[] Leaderboard
    {
        get { return leaderboard; }
        set { leaderboard = value; }
    }
}
