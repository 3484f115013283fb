/*
 * Input commands as single-bit ushort flags, so several can be held at once by combining them.
 */
using UnityEngine;

/// <summary>
/// 键盘/手柄输入命令定义
/// </summary>
public enum InputCommandType : ushort
{
    None = 0,
    SteerLeft = 0x0001,
    SteerRigh = 0x0002,
    Throttle = 0x0004,
    Brake = 0x0008,
    N2Force = 0x0010,   //使用氮素
    Drift = 0x0020,
    LowN2Force = 0x0040,    //氮素开始充能
    Reset = 0x0080,
    Item0 = 0x0100,
    Item1 = 0x0200,

    BackPress = 0x0400,
    Setting = 0x0800,

    /// <summary>
    /// End takes the next value after Setting, 0x0801, so it is not a separate bit.
    /// </summary>
    End,
}
