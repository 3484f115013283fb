using UnityEngine;
/// <summary>
/// 玩家特权
/// </summary>
public enum Privilege
{
    /// <summary>
    /// None is 0, so a default player has no privilege.
    /// </summary>
    None,//无特权
    Ali,//通灵
}
