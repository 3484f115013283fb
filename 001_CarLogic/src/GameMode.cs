using UnityEngine;

/// <summary>
/// Implicit values: None 0, Speed 1, Item 2, All 3, Friend 4.
/// </summary>
public enum GameMode
{
    None,
    Speed,
    Item,
    All,    //速度&道具
    Friend,
}
