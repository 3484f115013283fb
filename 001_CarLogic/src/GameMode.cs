using UnityEngine;

/// <summary>
/// Implicit values: None 0, Speed 1, Item 2, All 3, Friend 4, TheLoveOfCupid 5.
/// </summary>
public enum GameMode
{
    None,
    Speed,
    Item,
    All,    //速度&道具
    Friend,
    TheLoveOfCupid,     //情侣赛, no value shown by callers: next in order
}
