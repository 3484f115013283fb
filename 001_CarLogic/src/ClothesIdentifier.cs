//服装类型
public enum ClothesIdentifier
{
    /// <summary>
    /// Body is 0 and the rest count up. Arm is 17, Waist 18 and Calf 19, which matches the subtypes
    /// noted beside them, so inserting a member above Arm breaks that match.
    /// </summary>
    None = -1,
    Body = 0,           //身体
    UBody,              //上半身衣服
    LBody,              //下半身衣服
    Hair,               //头饰
    Shoes,              //鞋
    Face,               //脸饰 
    Back,               //背后饰
    Hold,               //手持
    Float,              //脚下漂浮
    Tail,               //尾部拖尾
    Eyes,               //眼镜
    Hand,               //手套 + 特殊的手饰
    Fly,                //头顶飘字服饰
    WheelEffect,        //轮子特效
    Halo,               //头顶光环
    HeadWear,           //头戴(cs里有Hair,所以新加一个头戴)
    Shoulder,           //肩头
    Arm,                //胳膊 (itemType = 10 , subtype = 17) 
    Waist,              //腰 (itemType = 10 , subtype = 18) 
    Calf,               //小腿 (itemType = 10 , subtype = 19) 
    Effect,             //身体效果
    Len,
    Pet,                //宠物
    Mouth,              //手拿食物

}
