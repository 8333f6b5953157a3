/// <summary>
/// A list of inventory boxes in Unity's JsonUtility wrapper form, { "items": [...] }.
/// </summary>
[System.Serializable]
public class InventoryItemArrayWrapper
{
    public ItemInfoModel[] items;
}
