using UnityEngine;
/// <summary>
/// 大转盘类型
/// </summary>
public enum RouletteType
{
    None=0,
    /// <summary>
    /// 转盘种类
    /// </summary>
    Type8=8,//8个格子的转盘
    Type10=10,//10个格子的转盘
   
    Type12=12,//12个格子的转盘
   
    Type14=14,//14个格子的转盘
    
}
