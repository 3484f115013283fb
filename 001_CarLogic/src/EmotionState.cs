//情感状态

public enum EmotionState
{
    /// <summary>
    /// Unknow is 0, so the state is unknown until it is set.
    /// </summary>
    Unknow = 0, //未知
    OnlyOne, //单身
    HaveLover, //有情侣
    WaitingLoverAnswer, //有求婚数据
}
