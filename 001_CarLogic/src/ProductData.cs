/// <summary>
/// Plain data record describing one purchasable product, as public fields with no behavior.
/// </summary>
public class ProductData
{
    public string appStroeId;
    public int topValue;
    public int discount;
    public int productId;
    public int productType;
    public double buttonValue;
    public int time;
    public string currencyType;
    public bool isMonth;
}
