public enum RechargeType
{
    None = -1,
    FirstRecharge = 0,//首冲
    /// <summary>
    /// MonthCard is implicitly 1, Recharge 2, VIP 3, LuckyCat 4, before the explicit 5.
    /// </summary>
    MonthCard ,//月卡
    Recharge,//充值额度
    VIP,//VIP财富
    LuckyCat,//招财猫
    MembershipCard=5,//会员卡套装 
    Svip = 6,           //皇室贵宾
    QQPrivileges = 7,   //QQ特权
    Box = FirstRecharge,
}
