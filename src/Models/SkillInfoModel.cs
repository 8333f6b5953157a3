using UnityEngine;

/// <summary>
/// A skill of the character at its current level.
/// </summary>
[System.Serializable]
public class SkillInfoModel
{
    [SerializeField] private Skill skill;
    public Skill Skill
    {
        get { return skill; }
        set { skill = value; }
    }
    [SerializeField] private LevelSkillInfo skill_level_info;
    public LevelSkillInfo LevelSkillInfo
    {
        get { return skill_level_info; }
        set { skill_level_info = value; }
    }
}
