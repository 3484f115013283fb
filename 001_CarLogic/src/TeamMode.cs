using UnityEngine;

public enum TeamMode
{
    /// <summary>
    /// Freedom 0 is the default team mode.
    /// </summary>
    Freedom = 0,	// 自由组队
    Random = 1,		// 随机组队
}
