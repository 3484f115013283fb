using UnityEngine;

public enum MainUnreadType
{

    /// <summary>
    /// No member is 0, and 3, 5 and 15 are unassigned, so values are not contiguous.
    /// </summary>
    Gameble = 1,        //抽奖
    Achivement = 2,     //成就
    Mail = 4,           //邮件
    Task = 6,           //任务
    Acivity = 7,	    //活动
    Tactic = 8,         //战术
    Spread = 9,         //推广
    Match = 10,         //战队赛
    Club = 11,		    //社团
    Shop = 12,		    //商城（已经不用了）
    Pray = 13,			//祈福
    FlashSale = 14,     //限时闪购
    SevenDayActivities = 16,//七日活动入口
}
