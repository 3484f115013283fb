/// <summary>
/// 聊天消息的富文本节点类型
/// </summary>
public enum Chat_MsgItemType
{
    /// <summary>
    /// Type_Face is forced to 7, so value 6 has no member. Type_ColorStart through Type_Voice
    /// follow as 8 to 14.
    /// </summary>
    Type_None=0,
    Type_CommonText,//通用文字 文字
    Type_Time,      //时间
    Type_Channel,   //频道
    Type_Vip,     //v等级
    Type_LinkPlayer,  //可点玩家
    Type_Face = 7,       //表情
    Type_ColorStart, //前颜色
    Type_ColorEnd,   // 后颜色
    Type_ID,         //玩家ID
    Type_Guild,     //公会
    Type_Rank,      //称号
    Type_Font,      //字号
    Type_Voice,     //语音
}
