using UnityEngine;

/// <summary>
/// An item's catalogue entry; Type holds the server's item type string (see ITEM_TYPE).
/// </summary>
[System.Serializable]
public class ItemModel
{
    [SerializeField] private string item_id;
    public string Item_id
    {
        get { return item_id; }
        set { item_id = value; }
    }
    [SerializeField] private string item_name;
    public string Item_name
    {
        get { return item_name; }
        set { item_name = value; }
    }
    [SerializeField] private string type;
    public string Type
    {
        get { return type; }
        set { type = value; }
    }
}
