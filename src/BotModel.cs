/*
 * Holds one bot's identity and combat stats as plain data. Unity serializes each private field
 * under its own snake_case name, and a matching public property reads and writes that field with
 * no checks or clamping.
 */
using System;
using UnityEngine;

[Serializable]
public class BotModel
{
    [SerializeField] string bot_id;
    [SerializeField] string type;
    [SerializeField] string name;
    [SerializeField] int level;
    /// <summary>
    /// The field is named bot_class because class is a C# keyword. The property that exposes it is
    /// Class, but the serialized name stays bot_class.
    /// </summary>
    [SerializeField] string bot_class;
    /// <summary>
    /// Hp and MaxHp are independent fields, so nothing here keeps hp at or below max_hp. The same
    /// holds for mp and max_mp.
    /// </summary>
    [SerializeField] int hp;
    [SerializeField] int max_hp;
    [SerializeField] int mp;
    [SerializeField] int max_mp;
    [SerializeField] int damage;
    [SerializeField] int armor;
    [SerializeField] int critical_rate;
    [SerializeField] string avatar;

    public string BotId
    {
        get { return bot_id; }
        set { bot_id = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }

    }
    public string Name
    {
        get { return name; }
        set { name = value; }

    }
    public int Level
    {
        get { return level; }
        set { level = value; }

    }
    public string Class
    {
        get { return bot_class; }
        set { bot_class = value; }

    }
    public int Hp
    {
        get { return hp; }
        set { hp = value; }

    }
    public int MaxHp
    {
        get { return max_hp; }
        set { max_hp = value; }
    }

    public int Mp
    {
        get { return mp; }
        set { mp = value; }

    }
    public int MaxMp
    {
        get { return max_mp; }
        set { max_mp = value; }

    }
    public int Damage
    {
        get { return damage; }
        set { damage = value; }

    }
    public int Armor
    {
        get { return armor; }
        set { armor = value; }

    }
    public int CriticalRate
    {
        get { return critical_rate; }
        set { critical_rate = value; }

    }
    public string Avatar
    {
        get { return avatar; }
        set { avatar = value; }

    }
}
