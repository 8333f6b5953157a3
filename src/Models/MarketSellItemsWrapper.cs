/// <summary>
/// A page of market listings, { "items": [...], "pagination": { "total": n } }.
/// </summary>
[System.Serializable]
public class MarketSellItemsWrapper
{
    public SellingItemInfoModel[] items;
    public Pagination pagination;
}
