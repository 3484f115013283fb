using UnityEngine;

public enum RouletteAwardType
{
    /// <summary>
    /// Type_Count 0 is the default; Type_Time is 1.
    /// </summary>
    Type_Count = 0,//次数
    Type_Time = 1,//倍数
	
}
