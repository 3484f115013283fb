using UnityEngine;

public enum LuckyCatState
{
    /// <summary>
    /// Open is 0, so a default state reads as already opened.
    /// </summary>
    Open,  //已开启
    Normal, //未开启，但不是当前开启
    Money   //未开启，当前开启
}
