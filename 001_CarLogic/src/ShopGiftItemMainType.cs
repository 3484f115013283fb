/// <summary>
/// 道具礼包主分类
/// </summary>

internal enum ShopGiftItemMainType
{
    /// <summary>
    /// TypeNone is -1; item types 1, 2 and 7 are sparse, 3 to 6 absent.
    /// </summary>
    TypeNone = -1,
    /// <summary>
    /// 道具类型，1-赛车
    /// </summary>
    TypeCar = 1,

    /// <summary>
    /// 道具类型，2-服装
    /// </summary>
    TypeSuit = 2,


    /// <summary>
    /// 道具类型，7-宠物
    /// </summary>
    TypePet = 7,

}
