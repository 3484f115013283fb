/// <summary>
/// 商城道具类型
/// </summary>
public enum SHOP_Props_TYPE
{
    /// <summary>
    /// 默认
    /// </summary>
	Other,
    /// <summary>
    /// 卡片
    /// </summary>
	Card ,
    /// <summary>
    /// 套装
    /// </summary>
    Adaptations,
    /// <summary>
    /// 低段配件 
    /// </summary>
	LowAccessories ,
    /// <summary>
    /// 高端配件 
    /// </summary>
    HightAccessories,
	/// <summary>
	/// Ring is implicitly 5, after HightAccessories 4; CarXUAN follows at 6.
	/// </summary>
	Ring,// 情侣定情物
    /// <summary>
    /// 奔驰XUAN
    /// </summary>
    CarXUAN
	
}
