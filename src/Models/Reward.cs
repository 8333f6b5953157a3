using UnityEngine;

/// <summary>
/// A reward; RewardType is "gold", "diamond", "exp", "item" (Item, LevelItemInfo) or "trunk" (Trunk).
/// </summary>
[System.Serializable]
public class Reward
{
    [SerializeField] private string reward_type;
    public string RewardType
    {
        get { return reward_type; }
        set { reward_type = value; }
    }
    [SerializeField] private int quantity;
    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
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
    [SerializeField] private Trunk trunk;
    public Trunk Trunk
    {
        get { return trunk; }
        set { trunk = value; }
    }
    [SerializeField] private RewardExchange[] reward_exchange;
    public RewardExchange[] RewardExchange
    {
        get { return reward_exchange; }
        set { reward_exchange = value; }
    }
    /// <summary>
    /// Not sent by the server: the screens copy the owning task's claim state here.
    /// </summary>
    public bool IsRewarded { get; set; }
}
