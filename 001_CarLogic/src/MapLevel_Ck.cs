using UnityEngine;
/// <summary>
/// 场地类型
/// </summary>
public enum MapLevel_Ck
{
    /// <summary>
    /// Runs All 0, Pri 1, Mid 2, Hig 3, unlike MapLevel's negative values.
    /// </summary>
    All = 0,
    Pri = 1,
    Mid = 2,
    Hig = 3,
}
