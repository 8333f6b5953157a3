namespace DBModel
{
    /// <summary>
    /// A shop section in Unity's JsonUtility wrapper form, { "shopItems": [...] }.
    /// </summary>
    [System.Serializable]
    public class ShopItemsArrayWrapper
    {
        public ItemShopModel[] shopItems;
    }
}
