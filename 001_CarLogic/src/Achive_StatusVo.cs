using UnityEngine;
/// <summary>
/// Achive_StatusVo 成就完成状态
/// </summary>

public class Achive_StatusVo  {

    public int achiveStatus_Id;     //ID
    /// <summary>
    /// Only 1 means the reward can still be claimed.
    /// </summary>
    public int achiveStatus_Status; //成就完成状态 0代表未完成，1代表完成 2代表已领取
    public int achiveStatus_Prog;    //进度-已成就-进度显示数量
}
