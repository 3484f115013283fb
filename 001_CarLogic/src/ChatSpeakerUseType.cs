//喇叭类型
public enum ChatSpeakerUseType
{
    /// <summary>
    /// None is 0, with Player at 1 and System at 2.
    /// </summary>
    None=0,
    Player=1,    //玩家
    System=2,    //系统
}
