/*
 * Unity serialization fills each private snake_case field from the answer, and each property reads
 * and writes its field with no checks. ItemKho reads Avatar, Rate and Level_number from it to draw
 * an item. Require_material links it to ItemRequireMaterialModel, which is why Common.dto is
 * imported.
 */
using System.Collections.Generic;
using Common.dto;
using UnityEngine;

/// <summary>
/// One level of an item: look, rate, stat requirements and the materials its forge needs.
/// </summary>
[System.Serializable]
public class LevelItemInfo
{
    [SerializeField] private int level_number;
    public int Level_number
    {
        get { return level_number; }
        set { level_number = value; }
    }
    [SerializeField] private string avatar;
    public string Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }
    [SerializeField] private string rate;
    public string Rate
    {
        get { return rate; }
        set { rate = value; }
    }
    [SerializeField] private string description;
    public string Description
    {
        get { return description; }
        set { description = value; }
    }
    /// <summary>
    /// The three stat requirements are plain ints; one the answer leaves out keeps the field
    /// default of 0.
    /// </summary>
    [SerializeField] private int require_strength;
    public int RequireStrength
    {
        get { return require_strength; }
        set { require_strength = value; }
    }
    [SerializeField] private int require_agility;
    public int RequireAgility
    {
        get { return require_agility; }
        set { require_agility = value; }
    }
    [SerializeField] private int require_intelligence;
    public int RequireIntelligence
    {
        get { return require_intelligence; }
        set { require_intelligence = value; }
    }
    [SerializeField] private int limit_quantity_inventory_box;
    public int LimitQuantityInventoryBox
    {
        get { return limit_quantity_inventory_box; }
        set { limit_quantity_inventory_box = value; }
    }
    /// <summary>
    /// This is a List rather than an array like the other collections here, so callers can add or
    /// remove materials in place.
    /// </summary>
    [SerializeField] private List<ItemRequireMaterialModel> require_material;
    public List<ItemRequireMaterialModel> Require_material
    {
        get { return require_material; }
        set { require_material = value; }
    }
}
