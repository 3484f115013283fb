/// <summary>
/// 商城物品当前销售其他状态
/// </summary>
public enum SHOP_ITEM_STATUS
{
    /// <summary>
    /// 原价出售
    /// </summary>
    NONE,
    /// <summary>
    /// 新品上市
    /// </summary>
    NEWADD,
    /// <summary>
    /// 处于折扣
    /// </summary>
    DISCOUNT,
    /// <summary>
    /// 受限于Vip等级
    /// </summary>
    LIMITBYVIP,
    /// <summary>
    /// 限制销售量
    /// </summary>
    LIMITBYNUM,
    /// <summary>
    /// 热销产品
    /// </summary>
    HOTSELL,
    /// <summary>
    /// 限时商品
    /// </summary>
    LIMITTIME,
}
