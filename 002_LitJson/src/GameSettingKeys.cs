/*
 * Sets GameSetting's default key bindings as two parallel nine-entry lists, MainKeys and SideKeys,
 * matched by index.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameSetting
{
    /// <summary>
    /// 默认按键, 按KeyFunction顺序, 第二按键未设置的为None
    /// </summary>
    void DefaultsKeyFunction()
    {
        MainKeys = new List<KeyCode>
        {
            KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
            KeyCode.LeftShift, KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.R, KeyCode.Space
        };
        // W, S, A, D back up the four arrow keys; the remaining five have no second key.
        SideKeys = new List<KeyCode>
        {
            KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D,
            KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None
        };
    }
}
