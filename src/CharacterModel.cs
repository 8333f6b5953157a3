/*
 * Holds one character's saved state as Unity-serializable private fields, each exposed through a
 * property. Most properties simply get and set their field. The Experience, Gold and Diamond
 * setters also raise static Action_Game events so that listeners learn of each change. The
 * Experience setter also handles level-up, using the maximum experience from LevelClassInfo, so
 * LevelClassInfo must be assigned before Experience is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterModel
{
    /// <summary>
    /// The fields are private but carry [SerializeField], so Unity serialization reads and writes
    /// them under these snake_case names while other code goes through the properties.
    /// </summary>
    [SerializeField] private string character_id;
    public string CharacterId
    {
        get { return character_id; }
        set { character_id = value; }
    }
    [SerializeField] private string user_id;
    public string UserId
    {
        get { return user_id; }
        set { user_id = value; }
    }
    /// <summary>
    /// The @ prefix lets the C# keyword serve as a field name, so the serialized field is named
    /// "class".
    /// </summary>
    [SerializeField] private string @class;
    public string Class
    {
        get { return @class; }
        set { @class = value; }
    }
    [SerializeField] private bool active;
    public bool Active
    {
        get { return active; }
        set { active = value; }
    }
    [SerializeField] private int level;
    public int Level
    {
        get { return level; }
        set { level = value; }
    }
    [SerializeField] private long experience;
    public long Experience
    {
        get { return experience; }
        set
        {
            // The stored value is assigned before the progress event fires, so listeners receive
            // the ratio before any level-up rollover. That ratio can therefore reach or exceed 1.
            experience = value;
            // The float cast avoids integer division. Without it, a value of 40 out of 100 would
            // report 0 instead of 0.4.
            Action_Game.ChangExp?.Invoke((float)experience / level_class_info.MaxExperience);

            // Worked example: with MaxExperience 100, setting 130 reports 1.3, raises level by one
            // and leaves 30. Setting 250 also gains only one level and leaves 150, because this
            // check runs once per assignment.
            if (experience >= level_class_info.MaxExperience)
            {
                // This writes the level field directly rather than the Level property, and it runs
                // before the LvUp event, so listeners see the new level.
                level += 1;
                experience -= level_class_info.MaxExperience;
                Action_Game.LvUp?.Invoke();
            }
        }
    }
    [SerializeField] private int gold;
    public int Gold
    {
        get { return gold; }
        set {
            // The event fires on every assignment, even when the value is unchanged, and carries
            // the new total rather than the difference.
            gold = value;
            Action_Game.ChangGold?.Invoke(gold);
        }
    }
    [SerializeField] private int diamond;
    public int Diamond
    {
        get { return diamond; }
        set {
            // The event behaves like the Gold event: it fires on every set and passes the new
            // total.
            diamond = value;
            Action_Game.ChangDiamond?.Invoke(diamond);
        }
    }
    [SerializeField] private int max_mp;
    public int MaxMp
    {
        get { return max_mp; }
        set { max_mp = value; }
    }
    [SerializeField] private int mp;
    public int Mp
    {
        get { return mp; }
        set { mp = value; }
    }
    [SerializeField] private int max_hp;
    public int MaxHp
    {
        get { return max_hp; }
        set { max_hp = value; }
    }
    [SerializeField] private int hp;
    public int Hp
    {
        get { return hp; }
        set { hp = value; }
    }
    [SerializeField] private int index_story;
    public int Index_story
    {
        get { return index_story; }
        set { index_story = value; }
    }
    [SerializeField] private string current_position;
    public string CurrentPosition
    {
        get { return current_position; }
        set { current_position = value; }
    }
    [SerializeField] private int resurrection_times;
    public int ResurrectionTimes
    {
        get { return resurrection_times; }
        set { resurrection_times = value; }
    }
    [SerializeField] private string time_resurrection;
    public string TimeResurrection
    {
        get { return time_resurrection; }
        set { time_resurrection = value; }
    }
    [SerializeField] private int limit_market_sell_item;
    public int LimitMarketSellItem
    {
        get { return limit_market_sell_item; }
        set { limit_market_sell_item = value; }
    }
    [SerializeField] private string created_at;
    public string CreatedAt
    {
        get { return created_at; }
        set { created_at = value; }
    }
    [SerializeField] private string updated_at;
    public string UpdatedAt
    {
        get { return updated_at; }
        set { updated_at = value; }
    }
    [SerializeField] private string sex;
    public string Sex
    {
        get { return sex; }
        set { sex = value; }
    }
    /// <summary>
    /// The Experience setter reads MaxExperience from this object. If it is null when Experience is
    /// assigned, the setter throws.
    /// </summary>
    [SerializeField] private LevelClassInfo level_class_info;
    public LevelClassInfo LevelClassInfo
    {
        get { return level_class_info; }
        set { level_class_info = value; }
    }
    [SerializeField] private List<ItemInfoModel> items;
    public List<ItemInfoModel> Items
    {
        get { return items; }
        set { items = value; }
    }
    [SerializeField] private int armor;
    public int Armor
    {
        get { return armor; }
        set { armor = value; }
    }
    [SerializeField] private int damage;
    public int Damage
    {
        get { return damage; }
        set { damage = value; }
    }
    [SerializeField] private int agility;
    public int Agility
    {
        get { return agility; }
        set { agility = value; }
    }
    [SerializeField] private int strength;
    public int Strength
    {
        get { return strength; }
        set { strength = value; }
    }
    [SerializeField] private int intelligence;
    public int Intelligence
    {
        get { return intelligence; }
        set { intelligence = value; }
    }
    [SerializeField] private int remaining_stat_points;
    public int RemainingStatPoints
    {
        get { return remaining_stat_points; }
        set { remaining_stat_points = value; }
    }
}
