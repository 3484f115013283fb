using UnityEngine;

/// <summary>
/// Starts at 1; no member is 0, the default value.
/// </summary>
public enum RuleType
{
    /// <summary>
    ///冠军赛说明
    /// </summary>
    ChampionHelp1=1,
    /// <summary>
    ///冠军元宵特别联赛说明
    /// </summary>
    ChampionHelp2=2,
    /// <summary>
    ///冠军嘉年华特别赛说明
    /// </summary>
    ChampionHelp3=3,
}
