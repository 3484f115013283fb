using UnityEngine;

/// <summary>
/// Classic 0 is the default; NonCollision 1 and Collision 2 follow implicitly.
/// </summary>
public enum SyncSwitchState
{
    /// <summary>
    /// 传统模式
    /// </summary>
    Classic = 0,
    /// <summary>
    /// 非碰撞模式
    /// </summary>
    NonCollision,
    /// <summary>
    /// 碰撞模式
    /// </summary>
    Collision,
}
