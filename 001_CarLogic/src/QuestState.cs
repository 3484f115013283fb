using UnityEngine;

public enum QuestState
{
    /// <summary>
    /// Implicit values None 0 to TimeOver 8; inserting one renumbers later states.
    /// </summary>
    None,
    Active,//激活
    Current,//进行中
    Complete,//已完成
    Receive,//已领取
    Undone,//不可接
    New,//可接
    NotBegin,//尚未开始
    TimeOver//超过任务时限
}
