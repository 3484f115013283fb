/// <summary>
/// Shop kinds that cannot be bought; Car is the only one.
/// </summary>
public enum SHOP_CannotBuy_TYPE
{
    Car,
}
