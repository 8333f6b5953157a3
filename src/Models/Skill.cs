/*
 * Holds a skill's ID and name as read from JSON; the private field names are the keys Unity fills.
 */
using UnityEngine;

/// <summary>
/// A skill; Name matches SKILL_NAME_CLASS.
/// </summary>
[System.Serializable]
public class Skill
{
    [SerializeField] private string skill_id;
    public string Skill_id
    {
        get { return skill_id; }
        set { skill_id = value; }
    }
    [SerializeField] private string name;
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
}
