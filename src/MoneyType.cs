/// <summary>
/// Currencies as GameManager.IsMoneyEnough takes them: 1 is coins, any other value diamonds.
/// </summary>
public static class MoneyType
{
    public const int zuanshi = 2;
}
