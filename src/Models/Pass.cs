using UnityEngine;

/// <summary>
/// A pass: what it gives (PassType, PassQuantity, as Reward's types) and what it costs (RequireType
/// "gold", "diamond" or "money", RequireQuantity).
/// </summary>
[System.Serializable]
public class Pass
{
    [SerializeField] private string pass_type;
    public string PassType
    {
        get { return pass_type; }
        set { pass_type = value; }
    }
    [SerializeField] private int pass_quantity;
    public int PassQuantity
    {
        get { return pass_quantity; }
        set { pass_quantity = value; }
    }
    [SerializeField] private string require_type;
    public string RequireType
    {
        get { return require_type; }
        set { require_type = value; }
    }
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
    /// <summary>
    /// Not sent by the server: the screens copy the owning task's pass claim state here.
    /// </summary>
    public bool IsRewarded { get; set; }
}
