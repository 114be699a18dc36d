/// <summary>
/// Plain data for a purchasable item: price, names, description, diamond and coin amounts.
/// </summary>
public class PayProp
{
    public int id;
    public int price;
    public string Name;
    public string Des;
    public int addDiamond;
    public int addCoin;
    public string ExchangeName;
    public float ExchangePrice;
}
