using UnityEngine;

/// <summary>
/// 查看车辆模式
/// </summary>
public enum CarOperationMode
{
    /// <summary>
    /// 点击查看车辆模式
    /// </summary>
    ClickAwayToCar=1,
    /// <summary>
    /// 点近看远模式
    /// </summary>
    ClickCloseToCar,
    /// <summary>
    /// 点击缓慢旋转模式
    /// </summary>
    ClickSlowRotation,
    /// <summary>
    /// 拖拽快速旋转模式
    /// </summary>
    DragFastRotation
}
