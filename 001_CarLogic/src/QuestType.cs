/*
 * Quest kinds; None is 0 and All -1, while later kinds carry explicit values.
 */
using UnityEngine;

public enum QuestType
{
    None,
    All = -1,
    MainQuest=1,
    /// <summary>
    /// BranchQuest takes 2, the value after MainQuest.
    /// </summary>
    BranchQuest,
    NewBieQuest=4,
    DailyQuest=3,
    GuildQuest=9,
    LoverQuest=10,
    ChampionQuest = 11,
    SvipTaskQuest = 12,
    FBLikeQuest = 13,

}
