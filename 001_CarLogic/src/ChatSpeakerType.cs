//喇叭类型
public enum ChatSpeakerType
{
    /// <summary>
    /// None is 0, with the speakers at 1 to 3.
    /// </summary>
    None = 0,
    BigSpeaker,    //大喇叭
    SuperSpeaker,  //超级喇叭
    System,        //系统喇叭
}
