/// <summary>
/// 聊天消息的基础节点类型，区分于 Chat_MsgItemType
/// </summary>
public enum ChatMsgItemType
{
    /// <summary>
    /// OutlineEnd is 0 and Outline is 1, so an unset field of this type reads as bubble end rather
    /// than None, which is -1. Its numbers differ from Chat_MsgItemType, so values cannot be cast
    /// across.
    /// </summary>
    None = -1,
    OutlineEnd = 0,   //聊天气泡结束
    Outline = 1,      //聊天气泡开始
    EnterRoom = 2,    //房间号
    PvpInvite = 3,    //组队邀请
    Speech = 4,       //文本
    Invite = 5,       //送礼
    Apply = 6,        //玩家申请 
    Speaker = 7,      //发喇叭
    Time = 8,     //时间
    Channel = 9,  //频道
    Vip = 10, // v 等级
    Guild = 11,   //公会
    Rank = 12,    //称号
    LinkPlayer1 = 13,  //可点玩家1
    LinkPlayer2 = 14,  //可点玩家2
    Face = 15,    //表情
    ColorStart = 16, //前颜色
    ColorEnd = 17,   // 后颜色
    NewLine = 18,
    FontSize = 19,
    ID = 20,
    SVip = 21,
    QQVip = 22,
}
