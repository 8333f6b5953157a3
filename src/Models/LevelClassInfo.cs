using UnityEngine;

/// <summary>
/// The character's class level and the experience that fills it.
/// </summary>
[System.Serializable]
public class LevelClassInfo
{
    [SerializeField] private int level;
    public int Level
    {
        get { return level; }
        set { level = value; }
    }
    [SerializeField] private long max_experience;
    public long MaxExperience
    {
        get { return max_experience; }
        set { max_experience = value; }
    }
}
