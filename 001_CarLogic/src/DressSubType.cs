public enum DressSubType : int
{
    /// <summary>
    /// Suit is 15 and sits first. The other values run 2 to 12, and 1, 13 and 14 are unused.
    /// </summary>
    Suit = 15,    //套装获取
    Ubody = 2,    //上半身
    Lbody = 3,    //下半身
    Hair = 4,     //头饰
    Face = 5,     //脸饰
    Wing = 6,     //背后
    Hold = 7,     //手持
    Tail = 8,     //尾部拖尾
    Glass = 9,    //眼镜
    Hand = 10,    //手套
    Tire = 11,    //轮胎
    Effect=12,    //宠物身体效果
}
