using UnityEngine;

/// <summary>
/// An item granted by a chest or bundled in a shop offer.
/// </summary>
[System.Serializable]
public class SubItem
{
    [SerializeField] private ItemModel item;
    public ItemModel Item
    {
        get { return item; }
        set { item = value; }
    }
    [SerializeField] private LevelItemInfo item_level_info;
    public LevelItemInfo ItemLevelInfo
    {
        get { return item_level_info; }
        set { item_level_info = value; }
    }
    [SerializeField] private int quantity;
    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }
}
