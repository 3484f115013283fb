using UnityEngine;

/// <summary>
/// Implicit values run from None 0 through SuitView 6 in declaration order.
/// </summary>
public enum GarageSubSceneType
{
    None,                   //默认
    UpgradeView,            //升级界面
    ChipView,               //芯片界面
    MaintainView,           //维护界面
    RefitView,              //改装界面
    Compound,               //合成界面
    SuitView,               //套装界面
}
