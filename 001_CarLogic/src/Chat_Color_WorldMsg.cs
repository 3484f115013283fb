public enum Chat_Color_WorldMsg
{
    /// <summary>
    /// The world-message color codes are 9 and 12 to 15, not the Chat_Color_Define positions.
    /// </summary>
    None = 0,
    Commond = 9,
    Green=12,     //绿色
    Purple=13,    //紫色
    Blue=14,      //蓝色
    Pink=15,      //粉色
}
