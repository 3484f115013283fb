using UnityEngine;

public enum StoryTriggerEvent
{
    /// <summary>
    /// Explicit values 0 to 6, so reordering keeps the event numbers.
    /// </summary>
    AfterStory=0,
    LevelUp=1,//等级达到...

    OpenPVE=2,//打开PVE模式
    FinishPVE=3,//完成PVE模式

    OpenTask=4,//接任务
    FinishTask=5,//完成任务

    UnlockSystem=6,//解锁新系统
}
