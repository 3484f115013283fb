/*
 * Maps each server-side world-chat color to the local trumpet item that carries it: a color key,
 * an item template id, main type 4 and a chat item subtype. The dictionary is built once, and the
 * readonly field cannot be reassigned.
 */
using System.Collections.Generic;

/// <summary>
/// 聊天喇叭相关数据
/// </summary>
public class ChatPropData
{
    /// <summary>
    /// A plain holder whose constructor copies its four arguments into the public fields in the
    /// same order.
    /// </summary>
    public class TrumpetDataInfo
    {
        /// <summary>
        /// The local color name, which need not match the server enum name: the server Blue entry
        /// uses Pink, and Purple uses Purple with the red subtype.
        /// </summary>
        public string Key;
        public int ItemTemplateId;
        public int ItemMainType;
        public int ItemSubType;

        public TrumpetDataInfo(string key,int templateId,int mainType,int subType)
        {
            this.Key = key;
            this.ItemTemplateId = templateId;
            this.ItemMainType = mainType;
            this.ItemSubType = subType;
        }

    }

    /// <summary>
    /// 服务器与本地喇叭颜色关系表
    /// </summary>
    public static readonly Dictionary<Chat_Color_WorldMsg, TrumpetDataInfo> DicSeverTrumpetKey = new Dictionary<Chat_Color_WorldMsg, TrumpetDataInfo>
    {
         {Chat_Color_WorldMsg.Commond,new TrumpetDataInfo("Blue",50010,4,(int)ItemSubType.TALK_COMMON)},
         {Chat_Color_WorldMsg.Green,new TrumpetDataInfo("Green",50016,4,(int)ItemSubType.TALK_GREEN)},
         {Chat_Color_WorldMsg.Purple,new TrumpetDataInfo("Purple",50017,4,(int)ItemSubType.TALK_RED)},///这里服务器Purple为红色
         {Chat_Color_WorldMsg.Blue,new TrumpetDataInfo("Pink",50018,4,(int)ItemSubType.TALK_PINK)},///这里服务器Blue为粉色
         {Chat_Color_WorldMsg.Pink,new TrumpetDataInfo("Gold",50019,4,(int)ItemSubType.TALK_GOLD)},
    };
    
}
