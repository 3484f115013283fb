// Currency ids as the server sends them (the values of MoneyType).
public static class Currency
{
    public static class Gold { public const int Id = (int)MoneyType.GOLD; }
    public static class Diamond { public const int Id = (int)MoneyType.DIAMOND; }
    public static class Coupon { public const int Id = (int)MoneyType.CASHCOUPON; }
}
