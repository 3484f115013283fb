using UnityEngine;

   //color
//白色 white
//3378ae 蓝色 Blue
//4aa40d 绿色 Green
//9b6cf2 紫色 Purple
//de57da 粉色 Pink
public enum Chat_Color_Define
{
    /// <summary>
    /// Implicit values 0 to 6, which do not match the numbers used in Chat_Color_WorldMsg.
    /// </summary>
    White = 0,
    Black,
    Commond,
    Blue,
    Green,
    Purple,
    Pink,
    // No colour chosen: the White default, shown in Black.
    None = White,
}
