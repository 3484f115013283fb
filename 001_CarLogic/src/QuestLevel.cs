using UnityEngine;

public enum QuestLevel
{
    /// <summary>
    /// Complete is 0 and therefore the default value.
    /// </summary>
    Complete,//已完成
    Current,//已领取
    New,//可领取
    Receive,//可接任务
}
