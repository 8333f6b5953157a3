using UnityEngine;

/// <summary>
/// Answer of /item/default: the items a new character can start with.
/// </summary>
[System.Serializable]
public class GetDefaultItems
{
    [SerializeField] private ItemModel[] default_item;
    public ItemModel[] DefaultItem
    {
        get { return default_item; }
        set { default_item = value; }
    }
}
