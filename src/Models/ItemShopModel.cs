using UnityEngine;

/// <summary>
/// A shop entry. Price is what the buyer pays, in the currency named by price_type ("gold",
/// "diamond" or "money"); original_price, when above price, is the undiscounted price shown as
/// a saving.
/// </summary>
[System.Serializable]
public class ItemShopModel
{
    [SerializeField] private string shop_item_id;
    public string ShopItemID
    {
        get { return shop_item_id; }
        set { shop_item_id = value; }
    }
    [SerializeField] private string shop_item_name;
    public string ShopItemName
    {
        get { return shop_item_name; }
        set { shop_item_name = value; }
    }
    [SerializeField] private string shop_item_description;
    public string ShopItemDescription
    {
        get { return shop_item_description; }
        set { shop_item_description = value; }
    }
    [SerializeField] private string shop_item_avatar;
    public string ShopItemAvatar
    {
        get { return shop_item_avatar; }
        set { shop_item_avatar = value; }
    }
    [SerializeField] private int price;
    [SerializeField] private string price_type;
    [SerializeField] private int original_price;
    [SerializeField] private LevelItemInfo level_item_info;
    public LevelItemInfo LevelItemInfo
    {
        get { return level_item_info; }
        set { level_item_info = value; }
    }
    [SerializeField] private SubItem[] sub_items;
    public SubItem[] SubItems
    {
        get { return sub_items; }
        set { sub_items = value; }
    }

    public int GetPrice()
    {
        return price;
    }

    /// <summary>
    /// An unknown or missing type counts as gold.
    /// </summary>
    public MoneyType GetPriceType()
    {
        switch (price_type?.ToLowerInvariant())
        {
            case "diamond":
                return MoneyType.DIAMOND;
            case "money":
                return MoneyType.MONEY;
            default:
                return MoneyType.GOLD;
        }
    }

    /// <summary>
    /// Whole percent saved against original_price, rounded down: 100 for 70 gives 30; 0 when
    /// there is no higher original price.
    /// </summary>
    public int GetDiscountPercent()
    {
        if (original_price <= price)
        {
            return 0;
        }
        return (int)((long)(original_price - price) * 100 / original_price);
    }
}
