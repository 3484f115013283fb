/*
 * Pane that draws nothing; its OnActive skips the base, so CanDisplay keeps its default false.
 */
using UnityEngine;

/// <summary>
/// 车辆参数信息
/// </summary>
public class CommandCar : CommandBase
{
    public CommandCar()
    {
    }

    public override string CommandName()
    {
        return "车辆属性";
    }

    public override void OnActive(bool val)
    {
        
    }

    public override void OnDraw()
    {
    }
}
