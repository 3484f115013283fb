public enum CreateMode
{
    /// <summary>
    /// The order differs from CombinedMode: here props come before racing, so values cannot be cast
    /// across.
    /// </summary>
    PerProp,          //个人道具
    PerRace,         //个人比赛
    TeamProp,             //团队道具
    TeamRace,              //团队比赛
}
