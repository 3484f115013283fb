//首充状态
public enum FRechargeStatue
{
    /// <summary>
    /// Dispear is 0, so a default status hides the first recharge.
    /// </summary>
    Dispear = 0,    //消失      
    Reward = 1,    //可领取 
    Receive = 2,    //抽奖
}
