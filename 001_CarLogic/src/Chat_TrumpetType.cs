using UnityEngine;

public enum Chat_TrumpetType
{
    /// <summary>
    /// Implicit values 0 to 3.
    /// </summary>
    None = 0,
    Broadcast ,  //通用大喇叭和超级大喇叭
    SystemMsg ,    //系统
    GM,  //gm 
}
