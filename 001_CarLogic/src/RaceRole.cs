using UnityEngine;

/// <summary>
/// 角色
/// </summary>
public enum RaceRole
{
    /// <summary>
    /// Racer is 0, so the default role is racer, not observer.
    /// </summary>
    Racer,  //竞速者
    Observer, //观察者
}
