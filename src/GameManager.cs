/// <summary>
/// Price labels: MONEY is written after the amount, the others before it.
/// </summary>
public static class GameManager
{
    public static string ConvertMoneyTypeToString(MoneyType moneyType)
    {
        switch (moneyType)
        {
            case MoneyType.GOLD:
                return "Vàng";
            case MoneyType.DIAMOND:
                return "Kim cương";
            case MoneyType.MONEY:
                return "đ";
        }
        return moneyType.ToString();
    }
}
