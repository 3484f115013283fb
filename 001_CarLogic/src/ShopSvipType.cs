/// <summary>
/// 商品的会员卡状态
/// </summary>
public enum ShopSvipType
{
    /// <summary>
    /// Null 0 is the default, meaning not a membership card.
    /// </summary>
    Null,//非会员卡
    Free,//可免费获取
    Future,//以开（尚未可用）
    Time,//计时
    Svip,//购买的（已用）
    Discount,//SVIP打折
}
