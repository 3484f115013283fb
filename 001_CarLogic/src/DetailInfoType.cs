using UnityEngine;
//顶部
//购物界面信息类型（详细属性，着装）
public enum DetailInfoType
{
    /// <summary>
    /// CarInfo starts at 1, so 0 is not a defined info type.
    /// </summary>
    CarInfo = 1,     //详细属性
    DressUp = 2,     //着装
    Prop=3,         //道具
}
