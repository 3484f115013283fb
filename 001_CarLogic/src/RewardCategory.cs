/// <summary>
/// 奖励返回信息页面类型
/// </summary>
public enum RewardCategory
{
    /// <summary>
    /// 任务
    /// </summary>
    Quest,
    /// <summary>
    /// 活动
    /// </summary>
    Activity,
    /// <summary>
    /// 冲值活动
    /// </summary>
    RechargeActivity,
    ShoppingMall,
}
