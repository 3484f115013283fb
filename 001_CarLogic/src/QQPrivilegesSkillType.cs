using UnityEngine;
/// <summary>
/// Implicit values from levelGife 0; shopDiscount is 3, buyDiscount 4.
/// </summary>
public enum QQPrivilegesSkillType
{
    levelGife,  //等级礼包
    weekGife,   //周礼包
    newGife,    //新手礼包
    shopDiscount,   //每日享受5%打折
    buyDiscount,    //道具购买五折
}
