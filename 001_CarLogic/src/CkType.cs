/// <summary>
/// 币种类型
/// </summary>
public enum CkType 
{
    /// <summary>
    /// Gold is 0, and each later member counts up by one, ending with VipLevel at 8.
    /// </summary>
    Gold = 0,
    Diamond,
    Discount,
    Vip,
    Stamina,
    RechargeReward,
    FirstRecharge,
    GoToRecharge,
    VipLevel,
}
