/*
 * Changes the global Time.timeScale in steps of 0.1 and resets it to 1. Because it is global, all
 * scaled time, including WaitForSeconds in coroutines, follows it.
 */
using UnityEngine;

public class CommandGameCheat : CommandBase
{
    public CommandGameCheat()
    {
    }

    public override string CommandName()
    {
        return "修改器";
    }

    public override void OnDraw()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("+", GUILayout.Width(50)))
        {
            Time.timeScale += 0.1f;
        }
        GUILayout.Label("加速大小" + Time.timeScale.ToString(), GUILayout.Width(150));
        if (GUILayout.Button("-", GUILayout.Width(50)))
        {
            Time.timeScale -= 0.1f;
        }
        if (GUILayout.Button("复原"))
        {
            Time.timeScale = 1f;
        }
        
        GUILayout.EndHorizontal();
    }
}
