/*
 * Unity serialization fills the private snake_case fields, and the properties rename them, keeping
 * underscores in Item_id, Level_number and In_use. ItemKho draws a cell from Item.Type,
 * LevelItemInfo.Avatar and Rate, Level_number and Quantity, and passes the whole box to its click
 * action.
 */
using UnityEngine;

/// <summary>
/// One inventory box: an item at a level, its quantity, and whether the character wears it.
/// </summary>
[System.Serializable]
public class ItemInfoModel
{
    [SerializeField] private string box_id;
    public string BoxId
    {
        get { return box_id; }
        set { box_id = value; }
    }
    [SerializeField] private string item_id;
    public string Item_id
    {
        get { return item_id; }
        set { item_id = value; }
    }
    /// <summary>
    /// ItemKho takes the level badge number from this field, but it takes the rate from
    /// LevelItemInfo.
    /// </summary>
    [SerializeField] private int level_number;
    public int Level_number
    {
        get { return level_number; }
        set { level_number = value; }
    }
    [SerializeField] private int quantity;
    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }
    [SerializeField] private bool in_use;
    public bool In_use
    {
        get { return in_use; }
        set { in_use = value; }
    }
    [SerializeField] private ItemModel item;
    public ItemModel Item
    {
        get { return item; }
        set { item = value; }
    }
    [SerializeField] private LevelItemInfo level_item_info;
    public LevelItemInfo LevelItemInfo
    {
        get { return level_item_info; }
        set { level_item_info = value; }
    }
}
