/*
 * ItemSkill reads Avatar for the icon and Stat.Mana_usage for the cost label, and Unity
 * serialization fills both private fields.
 */
using UnityEngine;

/// <summary>
/// One level of a skill.
/// </summary>
[System.Serializable]
public class LevelSkillInfo
{
    [SerializeField] private string avatar;
    public string Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }
    [SerializeField] private Stat stat;
    public Stat Stat
    {
        get { return stat; }
        set { stat = value; }
    }
}
