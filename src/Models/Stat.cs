using UnityEngine;

/// <summary>
/// A skill level's numbers.
/// </summary>
[System.Serializable]
public class Stat
{
    [SerializeField] private int mana_usage;
    public int Mana_usage
    {
        get { return mana_usage; }
        set { mana_usage = value; }
    }
}
