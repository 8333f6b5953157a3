/// <summary>
/// The currency of a price. The server writes it in lower case ("gold", "diamond", "money"), as
/// SuKienHelper compares reward and pass types; ItemShopModel.GetPriceType converts.
/// </summary>
public enum MoneyType
{
    GOLD,
    DIAMOND,
    MONEY,
}
