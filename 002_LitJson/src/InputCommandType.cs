using UnityEngine;

/// <summary>
/// Bit flags packed into a ushort, so several commands can be combined with OR in one frame.
/// </summary>
public enum InputCommandType:ushort
{
	None = 0x0000,
	SteerLeft = 0x0001,			// left and Forward
	SteerRigh = 0x0002,			// right and Forward
	Throttle = 0x0004,			// Forward
	Brake = 0x0008,				// Backward
	N2Force = 0X0010,			// n2
	Drift = 0X0020,				// 飘逸
	LowN2Force = 0x0040,		// 低级 N2
    Reset = 0x0080,

    Item0 = 0x0100,
    Item1 = 0x0200,
    BackPress = 0x0400,
    Setting = 0x0800,

    Qte = 0x01000,
    ItemReverse = 0x2000,
	/// <summary>
	/// End is 0x2001, which overlaps the SteerLeft and ItemReverse bits, so it is not a separate
	/// flag.
	/// </summary>
	End = 0x2001,
}
