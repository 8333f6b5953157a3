using System;

/// <summary>
/// Game-wide events: CharacterModel raises the gold, diamond and experience changes, UIInAttack the
/// battle effects.
/// </summary>
public static class Action_Game
{
    public static Action<int> ChangGold;
    public static Action<int> ChangDiamond;
    /// <summary>
    /// Experience as a fraction of the level's maximum.
    /// </summary>
    public static Action<float> ChangExp;
    public static Action LvUp;
    /// <summary>
    /// (is the player, remaining protection health).
    /// </summary>
    public static Action<(bool, int)> removeBuff;
    /// <summary>
    /// (is the player, frozen turns).
    /// </summary>
    public static Action<(bool, int)> hieuUngSkillBang;
}
