/*
 * Pane with a menu name that draws nothing.
 */
using UnityEngine;

public class CommandMemory : CommandBase
{
    public CommandMemory()
    {
    }

    public override string CommandName()
    {
        return "内存信息";
    }

    public override void OnDraw()
    {
    }
}
