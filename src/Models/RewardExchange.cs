/*
 * Holds one reward offered in an event's exchange, read from JSON. Unity's serializer fills the
 * private snake_case fields, so their names must match the server's keys; the properties only wrap
 * them. Reward carries an array of these in its RewardExchange property.
 */
using UnityEngine;

/// <summary>
/// A reward bought with RequireQuantity event points.
/// </summary>
[System.Serializable]
public class RewardExchange
{
    /// <summary>
    /// Unlike Reward, each exchange entry carries its own ID.
    /// </summary>
    [SerializeField] private string reward_exchange_id;
    public string RewardExchangeId
    {
        get { return reward_exchange_id; }
        set { reward_exchange_id = value; }
    }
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
    /// <summary>
    /// The price in event points, kept separate from Quantity, the amount of the reward itself.
    /// </summary>
    [SerializeField] private int require_quantity;
    public int RequireQuantity
    {
        get { return require_quantity; }
        set { require_quantity = value; }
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
}
