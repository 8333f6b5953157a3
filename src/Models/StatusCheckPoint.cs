/*
 * Holds the character's record for one CheckPoint, read from JSON through the private snake_case
 * fields, which must match the server's keys.
 */
using UnityEngine;

/// <summary>
/// The character's state of a milestone; Status "checked" once claimed.
/// </summary>
[System.Serializable]
public class StatusCheckPoint
{
    /// <summary>
    /// ID of the character's own record, separate from the milestone in CheckPoint.
    /// </summary>
    [SerializeField] private string character_check_point_id;
    public string CharacterCheckPointId
    {
        get { return character_check_point_id; }
        set { character_check_point_id = value; }
    }
    [SerializeField] private string status;
    public string Status
    {
        get { return status; }
        set { status = value; }
    }
    [SerializeField] private CheckPoint check_point;
    public CheckPoint CheckPoint
    {
        get { return check_point; }
        set { check_point = value; }
    }
}
