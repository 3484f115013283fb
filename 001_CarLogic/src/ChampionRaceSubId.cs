/// <summary>
/// 
///   子比赛类型
/// 
/// </summary>
public enum ChampionRaceSubId
{
    // 无
    None,
    // 抢货船
    ShipRace,
    // 接力赛
    RelayRace,
    // 悬赏赛
    BountyRace,
    // 淘汰赛
    PKRace,
    // 赛季赛
    SeasonRace,
    // 冠军赛菜单 (no value shown by callers: next in order)
    Extend
}
