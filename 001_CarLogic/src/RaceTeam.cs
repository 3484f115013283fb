using UnityEngine;

/// <summary>
/// 竞速双方阵容
/// </summary>
public enum RaceTeam
{
    /// <summary>
    /// RED 0, BLUE 1, YELLOW 2; RED is the default team.
    /// </summary>
    RED,
    BLUE,
    YELLOW,
}
