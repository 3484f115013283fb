public enum CombinedMode
{
    /// <summary>
    /// Implicit values 0 to 3.
    /// </summary>
    PersonalRacing,         //个人竞速
    PersonalProps,          //个人道具
    TeamRacing,             //团队竞速
    TeamProps,              //团队道具
}
