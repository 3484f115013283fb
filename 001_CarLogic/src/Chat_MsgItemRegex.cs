/*
 * Tokenizes tagged chat text. ChatTreeParser keeps a character-by-character prefix tree of tag
 * openers, each mapped to a closing string and a ChatMsgItemType, and its Parsing reports the type
 * and full length of a tag that starts at a given index. ChatMsgBaseParser.Parsing then consumes
 * that tag: it either appends a display item to the shared list or updates the running colour,
 * outline, font size and ID state passed by reference, and it moves the index past the tag.
 * Subclasses choose which tag types are dropped through BeforeParsing and adjust created items in
 * AfterParsing. ChatTreeParser.Init must run before any lookup, because the tree starts empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Turns one recognised tag at position i into state changes or a display item. Parsing returns
/// false without moving i for a type that has no case and for a Face tag whose text is not a known
/// face. Otherwise it moves i forward by length and returns true.
/// </summary>
public class ChatMsgBaseParser
{


   /// <summary>
   /// Subclasses return false to drop a tag type; Parsing then skips the tag's characters without
   /// creating anything.
   /// </summary>
   public  virtual bool BeforeParsing(ChatMsgItemType type)
    {
        return true;
    }

    /// <summary>
    /// Hook run after a tag is handled, with the item created for it. curItem is null for
    /// OutlineEnd, the only case that creates no item.
    /// </summary>
    public virtual void AfterParsing(ChatMsgItemType type, Chat_BaseMsgItem curItem)
    {


    }

    /// <summary>
    /// length is the full tag length reported by ChatTreeParser.Parsing, so text.Substring(i,
    /// length) is the whole tag, opener and closer included. The ref parameters are the caller's
    /// running state, carried across successive calls for one message.
    /// </summary>
    public virtual bool Parsing(ChatMsgItemType type, int length, bool isLeft, bool isSelf, ref string text, ref int i, ref Stack<UnityEngine.Color> m_ColorSave, ref UnityEngine.Color m_CurrColor, ref bool m_UseOutLine, ref UnityEngine.Color m_OutLineColor, ref UnityEngine.Color m_LastColor, ref int m_ID, ref int m_fontSize, ref List<Chat_BaseMsgItem> m_List)
    {
        if (!BeforeParsing(type))
        {
            i += length;
            return true;
        }

        Chat_BaseMsgItem curItem = null;

        switch (type)
        {
            // Ends outline mode and restores the colour saved by the matching Outline tag; with an
            // empty stack the current colour stays.
            case ChatMsgItemType.OutlineEnd:
                {                  
                    if (m_ColorSave.Count > 0)
                    {
                        m_CurrColor = m_ColorSave.Pop();
                    }
                    m_UseOutLine = false;
                    i += length;
                }
                break;
            // Outline and colour tags only change the running state. Their items reach
            // AfterParsing but are never added to m_List.
            case ChatMsgItemType.Outline:
                {                  
                    Chat_MsgItem_Outline itemOutline = new Chat_MsgItem_Outline();
                    itemOutline.m_Text = text.Substring(i, length);
                    // The colour is saved before switching so that OutlineEnd can restore it.
                    m_ColorSave.Push(m_CurrColor);
                    m_CurrColor = itemOutline.TextColor;
                    m_UseOutLine = true;
                    m_OutLineColor = itemOutline.OutlineColor;
                    i += length;
                    curItem = itemOutline;                  
                }
                break;

            case ChatMsgItemType.EnterRoom:
                {
                    // Clickable pieces take the running ID, colour and font size at the moment the
                    // tag is read, so an ID or FontS tag affects only the tags that follow it.
                    Chat_MsgItem_EnterRoom itemEnter = new Chat_MsgItem_EnterRoom();
                    itemEnter.m_ID = m_ID;
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.FontSize = m_fontSize;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                    
                }
                break;
            
            case ChatMsgItemType.PvpInvite:
                {
                    Chat_MsgItem_PvpInvite itemEnter = new Chat_MsgItem_PvpInvite();
                    itemEnter.m_ID = m_ID;
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.FontSize = m_fontSize;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                   
                }
                break;

            case ChatMsgItemType.Speech:
                {
                    // The voice item gets the message side and ownership flags through Init before
                    // its tag text is assigned.
                    Chat_MsgItem_Voice itemVoice = new Chat_MsgItem_Voice();
                    itemVoice.Init(isLeft, isSelf, 82f);
                    itemVoice.m_Text = text.Substring(i, length);
                    m_List.Add(itemVoice);
                    i += length;
                    curItem = itemVoice;
                    
                }
                break;

            case ChatMsgItemType.Invite:
                {
                    Chat_MsgItem_Invite itemEnter = new Chat_MsgItem_Invite();
                    itemEnter.m_ID = m_ID;
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.FontSize = m_fontSize;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                    
                }
                break;
            case ChatMsgItemType.Apply:
                {
                    Chat_MsgItem_Apply itemEnter = new Chat_MsgItem_Apply();
                    itemEnter.m_ID = m_ID;
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.FontSize = m_fontSize;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                    
                }
                break;
            case ChatMsgItemType.Speaker:
                {
                    Chat_MsgItem_SpeakerIcon itemEnter = new Chat_MsgItem_SpeakerIcon();                    
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;
            case ChatMsgItemType.Time:
                {
                    Chat_MsgItem_Time itemEnter = new Chat_MsgItem_Time();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;
            case ChatMsgItemType.Channel:
                {
                    Chat_MsgItem_Channel itemEnter = new Chat_MsgItem_Channel();
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;
            case ChatMsgItemType.Vip:
                {
                    Chat_MsgItem_Vip itemEnter = new Chat_MsgItem_Vip();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;
            case ChatMsgItemType.SVip:
                {
                    Chat_MsgItem_SVip itemEnter = new Chat_MsgItem_SVip();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;

            case ChatMsgItemType.QQVip:
                {
                    Chat_MsgItem_QQVip itemEnter = new Chat_MsgItem_QQVip();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;

            case ChatMsgItemType.Guild:
                {
                    Chat_MsgItem_Guild itemEnter = new Chat_MsgItem_Guild();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;
            case ChatMsgItemType.Rank:
                {
                    Chat_MsgItem_Rank itemEnter = new Chat_MsgItem_Rank();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;
            // Both player-link tags build the same item type and differ only in mode, 1 or 2.
            case ChatMsgItemType.LinkPlayer1:
                {
                    Chat_MsgItem_LinkPlayer itemEnter = new Chat_MsgItem_LinkPlayer();
                    itemEnter.m_ID = m_ID;
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.mode = 1;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;

            case ChatMsgItemType.LinkPlayer2:
                {
                    Chat_MsgItem_LinkPlayer itemEnter = new Chat_MsgItem_LinkPlayer();
                    itemEnter.m_ID = m_ID;
                    itemEnter.m_Color = m_CurrColor;
                    itemEnter.mode = 2;
                    itemEnter.m_Text = text.Substring(i, length);
                    m_List.Add(itemEnter);
                    i += length;
                    curItem = itemEnter;
                }
                break;

            // A face tag naming an unknown face is rejected with false, leaving i unchanged.
            case ChatMsgItemType.Face:
                {                    
                    string faceStr = text.Substring(i, length);

                    if (ChatFaceInfos.IsFaceStr(faceStr))
                    {
                        Chat_MsgItem_Face itemEmotion = new Chat_MsgItem_Face();
                        itemEmotion.m_Text = text.Substring(i, length);
                        m_List.Add(itemEmotion);
                        i += length;
                        curItem = itemEmotion;
                    }
                    else
                    {
                        return false;
                    }
                }
                break;

            // Pushes the current colour and switches to the one given in the tag. ColorEnd pops
            // it, so nested colour tags restore in reverse order.
            case ChatMsgItemType.ColorStart:                
                {
                    Chat_MsgItem_ColorStart itemEnter = new Chat_MsgItem_ColorStart();
                    itemEnter.m_Text = text.Substring(i, length);
                    m_ColorSave.Push(m_CurrColor);
                    m_CurrColor = ChatHelpfulUtil.StringToColor(itemEnter.GetColorStr());
                    i += length;
                    curItem = itemEnter;
                }
                break;
            case ChatMsgItemType.ColorEnd:
                
                {
                    Chat_MsgItem_ColorEnd itemEnter = new Chat_MsgItem_ColorEnd();
                    itemEnter.m_Text = text.Substring(i, length);
                    // The colour in effect before this close is kept in m_LastColor. An unmatched
                    // ColorEnd logs an error and falls back to white instead of popping an empty
                    // stack.
                    m_LastColor = m_CurrColor;
                    if (m_ColorSave.Count > 0)
                    {
                        m_CurrColor = m_ColorSave.Pop();
                    }
                    else
                    {
                        D.LogError("颜色解析错误！！");
                        m_CurrColor = Color.white;
                    }
                    i += length;
                    curItem = itemEnter;
                }
                break;            
            case ChatMsgItemType.NewLine: {
                Chat_MsgItem_NewLine itemEnter = new Chat_MsgItem_NewLine();
                itemEnter.m_Text = text.Substring(i, length);
                m_List.Add(itemEnter);
                i += length;
                curItem = itemEnter;
            }
                break;

            case ChatMsgItemType.FontSize:
            {
                Chat_MsgItem_Font itemEnter = new Chat_MsgItem_Font();
                itemEnter.m_Text = text.Substring(i, length);
                int newfont = 0;
                // Strips the seven-character "<FontS:" opener and the '>'. For example,
                // "<FontS:24>" (10 characters) gives Substring(7, 2) = "24". A non-numeric value
                // leaves newfont at 0, which then becomes the running font size.
                int.TryParse(itemEnter.m_Text.Substring(7, itemEnter.m_Text.Length - 8), out newfont);
                m_fontSize = newfont;
                i += length;
                curItem = itemEnter;
            }
                break;

            // Sets the running ID that later clickable items copy.
            case ChatMsgItemType.ID:
            {
                Chat_MsgItem_ID itemEnter = new Chat_MsgItem_ID();
                itemEnter.m_Text = text.Substring(i, length);
                itemEnter.GetID();
                m_ID = itemEnter.m_ID;
                i += length;
                curItem = itemEnter;
            }
                break;

            // Any type without a case here returns false without moving i and skips AfterParsing.
            default: return false;

        }
        AfterParsing(type, curItem);
        return true;
    }

}

/// <summary>
/// Drops time tags, makes invite and apply items unclickable, and sets the voice item's width
/// offset to 0.
/// </summary>
public class ChatMsgSimpleParser : ChatMsgBaseParser
{
    public override bool  BeforeParsing(ChatMsgItemType type)
    {
        if (ChatMsgItemType.Time == type)
            return false;

        return base.BeforeParsing(type);
    }

    public override void AfterParsing(ChatMsgItemType type, Chat_BaseMsgItem curItem)
    {
        base.AfterParsing(type, curItem);
        switch (type)
        {
            case ChatMsgItemType.Invite:
                // The type checks guard the casts; for these tag types the base switch always
                // creates an item of the matching class.
                if (curItem is Chat_MsgItem_Invite)
                {
                    (curItem as Chat_MsgItem_Invite).CanClick = false;
                }

                break;
            case ChatMsgItemType.Apply:
                if (curItem is Chat_MsgItem_Apply)
                {
                    (curItem as Chat_MsgItem_Apply).CanClick = false;
                }

                break;

            case ChatMsgItemType.Speech:
                if (curItem is Chat_MsgItem_Voice)
                {
                    (curItem as Chat_MsgItem_Voice).SetWidthOffset(0);
                }
                
                break;
        }
    }

}

/// <summary>
/// Drops only time tags; every other type is handled as in the base parser.
/// </summary>
public class ChatMsgNoticeParser : ChatMsgBaseParser
{
    public override bool BeforeParsing(ChatMsgItemType type)
    {
        if (ChatMsgItemType.Time == type)
            return false;

        return base.BeforeParsing(type);
    }

}

/// <summary>
/// Drops the time, channel, VIP, SVIP, rank, guild and player-link tags and keeps the rest. QQVip
/// is not in this list and is still parsed.
/// </summary>
public class ChatMsgCurrentParser : ChatMsgBaseParser
{
    public override bool BeforeParsing(ChatMsgItemType type)
    {
        switch (type)
        {
          case ChatMsgItemType.Time:
          case ChatMsgItemType.Channel:
          case ChatMsgItemType.Vip:
          case ChatMsgItemType.Rank:
          case ChatMsgItemType.Guild:
          case ChatMsgItemType.LinkPlayer1:
          case ChatMsgItemType.LinkPlayer2:
          case ChatMsgItemType.SVip:
                return false;
          default:

                return base.BeforeParsing(type);

        }
    }

}

/// <summary>
/// Singleton holding the tag prefix tree; Init registers each tag opener with its closer and type.
/// </summary>
public class ChatTreeParser : Singleton<ChatTreeParser>,IInit
{

    /// <summary>
    /// Root level of the tree, keyed by the first character of each opener; each node's childs is
    /// keyed by the next character.
    /// </summary>
    public Dictionary<char, ChatTreeNode> parserTree = new Dictionary<char, ChatTreeNode>();

    /// <summary>
    /// Openers that share leading characters, such as "&lt;Outline:" and "&lt;OutlineEnd:", share
    /// tree nodes and branch at the first character that differs. Each opener registered here ends
    /// in ':' or '=', so none is a full prefix of another, which matters because lookup stops at
    /// the first terminal node.
    /// </summary>
    public void Init()
    {
        SetupTree("<OutlineEnd:", ">", ChatMsgItemType.OutlineEnd);
        SetupTree("<Outline:", ">", ChatMsgItemType.Outline);
        SetupTree("<EnterRoom:", ">", ChatMsgItemType.EnterRoom);
        SetupTree("<PvpInvite:", ">", ChatMsgItemType.PvpInvite);
        SetupTree("<*Speech*:", "*Speech*/>", ChatMsgItemType.Speech);
        SetupTree("<Invite:", ">", ChatMsgItemType.Invite);
        SetupTree("<Apply:", ">", ChatMsgItemType.Apply);
        SetupTree("<Speaker:", ">", ChatMsgItemType.Speaker);
        SetupTree("<Time:", ">", ChatMsgItemType.Time);
        SetupTree("<Channel:", ">", ChatMsgItemType.Channel);
        SetupTree("<Vip:", ">", ChatMsgItemType.Vip);
        SetupTree("<Guild:", ">", ChatMsgItemType.Guild);
        SetupTree("<Rank:", ">", ChatMsgItemType.Rank);
        SetupTree("<LinkPlayer1:", ">", ChatMsgItemType.LinkPlayer1);
        SetupTree("<LinkPlayer2:", ">", ChatMsgItemType.LinkPlayer2);
        SetupTree("<Face:", ">", ChatMsgItemType.Face);
        SetupTree("<ColorStart:", ">", ChatMsgItemType.ColorStart);
        SetupTree("<ColorEnd:", ">", ChatMsgItemType.ColorEnd);                
        SetupTree("<NewL:", ">", ChatMsgItemType.NewLine);
        SetupTree("<FontS:", ">", ChatMsgItemType.FontSize);
        SetupTree("<ID=", ">", ChatMsgItemType.ID);
        SetupTree("<SVip:", ">", ChatMsgItemType.SVip);

        SetupTree("<qqVip:", ">", ChatMsgItemType.QQVip);
       
    }

    /// <summary>
    /// Walks or creates one node per character of preStr and marks the last node as terminal with
    /// the closing string and the type. Registering the same opener again overwrites those values,
    /// and nodes are never removed.
    /// </summary>
    public void SetupTree(string preStr, string endStr, ChatMsgItemType itemType)
    {

        Dictionary<char, ChatTreeNode> itree = parserTree;
        int len = preStr.Length;
        for (int j = 0; j < len; j++)
        {
            if (itree.ContainsKey(preStr[j]))
            {
                ChatTreeNode it = itree[preStr[j]];
                if (j == len - 1)
                {
                    it.isEnd = true;
                    it.endStr = endStr;
                    it.item = itemType;
                }

                itree = itree[preStr[j]].childs;
            }
            else
            {
                ChatTreeNode it = new ChatTreeNode();
                it.childs = new Dictionary<char, ChatTreeNode>();
                if (j == len - 1)
                {
                    it.isEnd = true;
                    it.endStr = endStr;
                    it.item = itemType;
                }
             
                itree.Add(preStr[j], it);
                itree = it.childs;
            }
        }
        
    }




    /// <summary>
    /// Follows text from index through the tree and stops at the first terminal node. It then
    /// searches for endStr starting at the opener's last character, so length spans from the opener
    /// through the closer. For example, "&lt;Vip:5&gt;" at 0 reaches ':' at 4, finds '&gt;' at 6,
    /// and gives length 6 - 0 + 1 = 7. It returns false with None when the text leaves the tree
    /// first or no closer follows.
    /// </summary>
    public bool Parsing(string text, int index,out int length, out ChatMsgItemType type)
    {
        
        int FindMatchingIndex = 0; 
        Dictionary<char, ChatTreeNode> itree = parserTree;
        while (index + FindMatchingIndex < text.Length && itree.ContainsKey(text[index+ FindMatchingIndex]))
        { 
            ChatTreeNode it = itree[text[index + FindMatchingIndex]];
            if (it.isEnd)
            {
                int endIndex = text.IndexOf(it.endStr, index + FindMatchingIndex);  
        

                if (-1 == endIndex)
                {
                    length = 0;
                    type = ChatMsgItemType.None;
                    return false;
                }

                length = endIndex - index + it.endStr.Length;
                type = it.item;
                return true;
            }

            FindMatchingIndex++;
            itree = it.childs;

        }

        length = 0;
        type = ChatMsgItemType.None;
        return false;
    }


  
}

/// <summary>
/// Node of the opener tree. isEnd marks a complete opener, and endStr and item then describe the
/// tag it starts.
/// </summary>
public class ChatTreeNode
{
   
    

    /// <summary>
    /// SetupTree gives every node it creates an empty dictionary, so Parsing can follow childs
    /// without a null check.
    /// </summary>
    public Dictionary<char, ChatTreeNode> childs;
    public bool isEnd = false;
    public string endStr = string.Empty;
    public ChatMsgItemType item = ChatMsgItemType.None;
}
