/// <summary>
/// Two callback shapes with the same signature, each taking one ChannelMsgDefine message.
/// </summary>
public delegate void ChannelMsg_Delegate(ChannelMsgDefine msg);
public delegate void ChannelMsg_ForCurr_Delegate(ChannelMsgDefine msg);
