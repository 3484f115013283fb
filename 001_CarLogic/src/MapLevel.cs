using UnityEngine;

public enum MapLevel
{
    None = -5,
    RandomLevel = -4,//随机难度  
    AllLevel = -3,//全部  
    PriLevel = -2,//初级  
    MiddleLevel = -1,//中级  
    /// <summary>
    /// All values are zero or negative; HighLevel is 0 and so the default.
    /// </summary>
    HighLevel = 0,//高级  
}
