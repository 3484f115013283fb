public enum FRechargeType
{
    /// <summary>
    /// FirstRecharge is 0 and MonthCard is 1.
    /// </summary>
    FirstRecharge, //首充
    MonthCard,      //月卡
}
