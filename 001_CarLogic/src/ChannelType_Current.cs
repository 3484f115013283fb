/*
   当前频道表
 */

public enum ChannelType_Current
{
    /// <summary>
    /// CTC_None is 0, so an unset value means no current channel.
    /// </summary>
    CTC_None = 0,
    CTC_Room,//房间
}
