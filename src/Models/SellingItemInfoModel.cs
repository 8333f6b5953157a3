/*
 * Holds one market listing read from JSON. Unity fills the private snake_case fields by name, so
 * renaming one stops its key from loading. The properties only wrap them.
 */
using UnityEngine;

/// <summary>
/// A market listing: an item at a level offered for Price.
/// </summary>
[System.Serializable]
public class SellingItemInfoModel
{
    [SerializeField] private string selling_item_id;
    public string SellingItemId
    {
        get { return selling_item_id; }
        set { selling_item_id = value; }
    }
    [SerializeField] private int price;
    public int Price
    {
        get { return price; }
        set { price = value; }
    }
    [SerializeField] private int quantity;
    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }
    /// <summary>
    /// Item names what is sold and LevelItemInfo its level, the same pair Reward and SubItem carry.
    /// </summary>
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
