/// <summary>
/// Collects the string keys that recharge and purchase code uses to look up display text, as
/// compile-time constants so every caller shares one spelling. They cover trade and order results,
/// currency names, a gold failure key and general warnings. buyFaild holds the same key value as
/// tradeFailed, so both show the same text.
/// </summary>
public class TextData
{
    public const string tradeFailed = "CAR_RECHARGE_TRADEFAILED";
    public const string tradeSuccess = "CAR_RECHARGE_TRADESUCCESS";
    public const string tradeCancel = "CAR_RECHARGE_TRADECANCEL";
    public const string productListSuccess = "CAR_RECHARGE_PRODUCTLISTSUCCESS";
    public const string productListFailed = "CAR_RECHARGE_PRODUCTLISTFAILED";
    public const string appStoreReceive = "CAR_RECHARGE_APPSTORERECEIVE";
    public const string orderNull = "CAR_RECHARGE_ORDERNULL";
    public const string orderSend = "CAR_RECHARGE_ORDERSEND";
    public const string buySuccess = "CAR_RECHARGE_BUYSUCCESS";
    public const string buyFaild = "CAR_RECHARGE_TRADEFAILED";

    public const string diamond = "CAR_RECHARGE_DIAMOND";
    public const string gold = "CAR_RECHARGE_GOLD";
    public const string oil = "CAR_RECHARGE_OIL";

    public const string goldFaild = "CAR_RECHARGE_TRADEGOLDFAILD";

    public const string warning = "ModulelNotOpen_Warming";
    public const string notDiamond = "Guild_ErrorCode_20";
    public const string notOpen = "CAR_RECHARGE_NOTOPEN";
    public const string coupon = "CAR_RECHARGE_COUPON";
}
