using UnityEngine;

public enum QuestUpdateStatus
{
    /// <summary>
    /// NONE is -1; statuses start at 1, leaving 0 unused.
    /// </summary>
    NONE=-1,
    ISACTIVE = 1,//1代表接任务
    ACTIVEING = 2,//2正在做任务
    UNAWARD = 3,//未完成未领取
    AWARD = 4,//3完成领技
    
}
