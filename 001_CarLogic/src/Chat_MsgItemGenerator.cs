/*
 * Turns a chat string with inline markup into UI part objects and lays them out, in four variants:
 * a multi-row message with a row limit and an ellipsis, a single-line preview cut at a width
 * limit, a single-line notice, and a multi-row message capped by height. Each variant scans the
 * text with the shared ChatTreeParser. It groups plain characters into common-text items and hands
 * each recognised token to its own ChatMsgBaseParser subclass, which may add items and change the
 * running colour, outline and font state. Every item then builds its game object under the
 * variant's root, and positions are computed from the measured widths. Chat_MsgItemGenerator keeps
 * a static pool of part prefabs that InitList loads asynchronously, and its Generate builds no
 * content until that load has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component put on the MsgItem root by Chat_MsgItemGenerator.Generate. It holds the parsed items
/// of one message and the style state the parser updates while scanning, then lays the items out in
/// rows up to m_MaxRow.
/// </summary>
public class Chat_MsgItem_Info : MonoBehaviour
{
    public GameObject m_go = null;
    /// <summary>
    /// Colour stack handed by reference to the token parser on every call; its contents last for
    /// the whole scan of one message.
    /// </summary>
    Stack<Color> m_ColorSave = new Stack<Color>();
    Color m_CurrColor = Color.black;//当前是什么颜色 生成文本 部分的时候用的
    Color m_LastColor = Color.black;//记录最后一个文本的颜色，最后有换行符出现的时候要把省略号设成这个颜色
    bool m_UseOutLine = false;
    /// <summary>
    /// Copied into each common-text run when it is flushed; the parser receives it by reference and
    /// can change it.
    /// </summary>
    int m_fontSize = 20;
    /// <summary>
    /// Set from maxRow on each Generate; with int.MaxValue the row check in calculatePoses does not
    /// trigger in practice.
    /// </summary>
    int m_MaxRow = int.MaxValue;
    Color m_OutLineColor = Color.black;

    /// <summary>
    /// Rows produced by the last layout, counting only rows that are shown when truncation happens.
    /// </summary>
    public int m_LineCount = 0;

    /// <summary>
    /// Items in text order; calculatePoses may insert the overflow halves of split text items and
    /// append an ellipsis item.
    /// </summary>
    public List<Chat_BaseMsgItem> m_List = new List<Chat_BaseMsgItem>();

    /// <summary>
    /// Builds a common-text item for the inclusive range start..end (start 2 and end 4 give a
    /// 3-character substring) and stamps it with the style in effect now. Runs are flushed before a
    /// token reaches the parser, so each run keeps the style that was active while its characters
    /// were read.
    /// </summary>
    void generateCommon(String text,int start,int end)
    {
        Chat_MsgItem_CommonText mic = new Chat_MsgItem_CommonText();
        mic.m_IndexInStr = start;
        mic.m_Type = Chat_MsgItemType.Type_CommonText;
        int ii = end;
        int length = end - start + 1;
        mic.m_IndexEndInStr = ii;
        mic.m_Text = text.Substring(start, length);
        mic.m_Color = m_CurrColor;
        mic.m_fontSize = m_fontSize;
        mic.m_useOutline = m_UseOutLine;
        mic.m_outlineColor = m_OutLineColor;
        m_List.Add(mic);
    }

    /// <summary>
    /// Places items left to right on rows rowSize.x wide, with y going down from 0 in steps of
    /// rowSize.y. xIndex is the indent for wrapped rows and currWidth is the x of the next item.
    /// needRemove turns on once content would go past row m_MaxRow - 1; from then on, later items
    /// lose their game objects and an ellipsis is added at xRemoveIndex after the loop.
    /// </summary>
    void calculatePoses(Vector2 rowSize)
    {
        float currHeight = 0f;
        float currWidth = 0f;
        float xIndex = 0f;
        int row = 0;
        bool needRemove = false;
        float xRemoveIndex = 0f;
        for (int i = 0; i < m_List.Count; i++)
        {
            // Truncation has started: later items keep their list entries but their objects are
            // destroyed.
            if (needRemove)
            {
                //直接删除后面的
                if (m_List[i].m_go != null)
                {
                    UnityEngine.Object.DestroyImmediate(m_List[i].m_go);
                }
            }
            else
            {


                Chat_BaseMsgItem mim = m_List[i];
                Chat_MsgItem_Time timeItem = mim as Chat_MsgItem_Time;
                if (timeItem != null)
                {
                    // Wrapped rows are indented by the time stamp's width so they line up after
                    // it.
                    xIndex = timeItem.GetWidth();
                }
                else if (mim is Chat_MsgItem_NewLine)
                {
                    Chat_MsgItem_NewLine newLineItem = mim as Chat_MsgItem_NewLine;
                    if (newLineItem != null)
                    {
                        // Being on the last allowed row with items still after this line break
                        // means the rest cannot be shown; with m_MaxRow 3 this fires when row is
                        // 2. The ellipsis goes where the current row ends.
                        if (row >= m_MaxRow - 1 && i < m_List.Count - 1)
                        {
                            needRemove = true;
                            xRemoveIndex = currWidth;
                        }
                        // Rows after an explicit line break start at x 10, and that indent is also
                        // used for later wraps.
                        xIndex = 10f;
                        currWidth = xIndex;
                        currHeight -= rowSize.y;
                        row += 1;
                    }
                }else if( mim is Chat_MsgItem_Voice)
                {
                    Chat_MsgItem_Voice voiceItem = mim as Chat_MsgItem_Voice;
                    // The voice item gets the row width before it is measured below.
                    voiceItem.SetLimitWidth(rowSize.x);
                }
                if (mim.m_go != null)
                {
                    float w = mim.GetWidth();
                    // The item does not fit in what is left of this row.
                    if (currWidth + w > rowSize.x)
                    {
                        // Wrapping while already on the last allowed row starts truncation.
                        needRemove = (row >= m_MaxRow - 1) ? true : false;

                        // Items other than plain text are not split: the whole item moves to the
                        // start of the next row and is destroyed right after placement if that row
                        // is past the limit.
                        if (mim.m_Type != Chat_MsgItemType.Type_CommonText)
                        {
                            // Recorded before the wrap so the ellipsis sits at the end of the last
                            // shown row.
                            xRemoveIndex = currWidth;
                            currWidth = xIndex;
                            currHeight -= rowSize.y;
                            row += 1;
                            mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1f);
                            currWidth += w;
                            if (needRemove)
                            {
                                UnityEngine.Object.DestroyImmediate(mim.m_go);
                            }
                        }
                        else
                        {
                            // 当前字符还可以摆进去
                            float limitWidth = rowSize.x - currWidth;
                            // On the last allowed row, 30 units are kept free for the ellipsis, or
                            // the text gets a width of 2 if less than 30 is left. For example, a
                            // 400-wide row with currWidth 350 leaves 50, reduced to 20.
                            if (needRemove)
                            {
                                limitWidth = limitWidth < 30 ? 2 : limitWidth - 30;
                            }
                            int charIndex = 0;
                            // Returns the longest prefix of the item's text that fits limitWidth,
                            // measured with the item's label, and reports charIndex, which is
                            // added to currWidth for the ellipsis position.
                            string strWithLimitWidth = ChatHelpfulUtil.GetStrWithLimitWidth(mim.m_MainString, limitWidth, mim.m_go.GetComponent<UILabel>(), out charIndex);
                            xRemoveIndex = currWidth + charIndex;
                            // 加入part1 剩下部分到下一行
                            if (mim.m_MainString.Length - strWithLimitWidth.Length > 0)
                            {
                                // Remainder after the fitting prefix; DepartTo2Part keeps the
                                // prefix in this item and returns a new item for the rest.
                                string overflowText = mim.m_MainString.Substring(strWithLimitWidth.Length,mim.m_MainString.Length - strWithLimitWidth.Length);
                                Chat_BaseMsgItem overflowItem = mim.DepartTo2Part(strWithLimitWidth, overflowText);
                                mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1f);
                                currWidth = xIndex;
                                currHeight -= rowSize.y;
                                row += 1;
                                // Inserting right after i makes the loop handle the remainder
                                // next, on the new row, or destroy its object if truncation has
                                // just started.
                                m_List.Insert(i + 1, overflowItem);
                            }
                            else
                            {
                                // The whole text fits within limitWidth even though its measured
                                // width did not. It stays on this row, and currWidth is set to the
                                // full row width so the next item wraps.
                                mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1f);
                                currWidth = (rowSize.x);
                            }
                        }
                    }
                    else
                    {
                        // Fits: placed at the current x, and the row advances by its width.
                        mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1f);
                        currWidth += w;
                    }
                }

                // A voice item ends its row: the next item starts a new row at the indent, unless
                // this was the last item.
                if (mim is Chat_MsgItem_Voice)
                {
                    currWidth = xIndex;
                    if (i < m_List.Count - 1)
                    {
                        currHeight -= rowSize.y;
                        row += 1;
                    }
                }

            }

        }
        //去掉多余的。。。，要在最后生成
        if (needRemove)
        {
            // Runs only after truncation. Appends a 3-character "..." run with the current style,
            // builds its object under the root and colours it with m_LastColor.
            this.generateCommon("...", 0, 2);
            Chat_MsgItem_CommonText ctn = m_List[m_List.Count - 1] as Chat_MsgItem_CommonText;
            ctn.Generate(m_go.transform, Vector3.zero);
            ctn.m_go.GetComponent<UILabel>().color = m_LastColor;
            // In the wrap paths that start truncation, currHeight has already moved one row below
            // the last shown row, so rowSize.y is added back.
            ctn.m_go.transform.localPosition = new Vector3(xRemoveIndex, currHeight + ctn.m_DeltaHeight + rowSize.y, -1);
        }
        // The row index starts at 0, so the line count is row + 1, or row when the last row
        // advance went past the limit.
        m_LineCount = needRemove ? row : row + 1;
    }

    /// <summary>
    /// Runs the row layout again on the items already built.
    /// </summary>
    public void CalculatePoses(Vector2 rowSize)
    {
        calculatePoses(rowSize);
    }

    /// <summary>
    /// Builds one message. Scans text, turning plain runs into common-text items and handing each
    /// matched token to ChatMsgBaseParser. Then builds every item's object under go and lays them
    /// out with limitSize and maxRow. Returns the go passed in.
    /// </summary>
    public GameObject Generate(bool isLeft,bool isSelf,GameObject go,Transform parent,String text,Vector2 limitSize,int maxRow)
    {
        m_MaxRow = maxRow;
        m_go = go;

        // 生成文字部分
        bool hasSetStart = false;
        int startIndex = 0;
        int endIndex = 0;
        
        int deltaIndex = -1;
        int i = 0;
        int matchLength = 0;
        ChatMsgItemType type = ChatMsgItemType.None;
        // The ellipsis colour starts as the colour in effect before scanning; the parser may
        // update it through its ref argument.
        m_LastColor = m_CurrColor;

        ChatMsgBaseParser bp = new ChatMsgBaseParser();
        while(i<text.Length)
        {
            // ChatTreeParser reports whether a token starts at i, with its length and type; i is
            // passed by value, so this call cannot move it.
            if (Singleton<ChatTreeParser>.Instance.Parsing(text, i, out matchLength, out type))
            {
                // A token ends the pending plain run, so the characters up to i - 1 are flushed
                // first.
                if (hasSetStart)
                {
                    hasSetStart = false;
                    endIndex = i - 1;
                    this.generateCommon(text, startIndex, endIndex);
                }
                // The parser may consume the token, advancing i through its ref argument and
                // adding items. If it returns false, the character at i is kept as plain text
                // instead.
                if (!bp.Parsing(type, matchLength, isLeft, isSelf,ref text, ref i, ref m_ColorSave, ref m_CurrColor, ref m_UseOutLine, ref m_OutLineColor, ref m_LastColor, ref deltaIndex, ref m_fontSize, ref m_List))
                {
                    if (!hasSetStart)
                        startIndex = i;
                    // A run that reaches the last character is flushed here because the loop ends
                    // right after this step.
                    if (i == text.Length - 1)
                    {
                        endIndex = i;
                        this.generateCommon(text, startIndex, endIndex);
                    }
                    hasSetStart = true;
                    i++;
                }
            }
            else
            {
                //解析下一个
                if (!hasSetStart)
                    startIndex = i;
                if (i == text.Length - 1)
                {
                    endIndex = i;
                    this.generateCommon(text, startIndex , endIndex);
                }
                hasSetStart = true;
                i++;
            }
        }

        // Each item builds its object before layout, because layout measures widths from those
        // objects.
        foreach (Chat_BaseMsgItem mim in m_List)
        {
            mim.Generate(m_go.transform, Vector3.zero);
        }
        calculatePoses(limitSize);
        return m_go;
    }


}

/// <summary>
/// Single-line preview of a message: the same scan with ChatMsgSimpleParser, then items are built
/// until their total width passes ChatDefine.MINI_WIDTH_LIMIT and the rest is cut.
/// </summary>
public class Chat_MsgItemSimple_Info
{
    public GameObject m_go = null;
    Stack<Color> m_ColorSave = new Stack<Color>();
    Color m_CurrColor = Color.white;//当前是什么颜色 生成文本 部分的时候用的
    bool m_UseOutLine = false;
    Color m_OutLineColor = Color.black;

    public List<Chat_BaseMsgItem> m_List = new List<Chat_BaseMsgItem>();

    /// <summary>
    /// Runs here carry only colour; font size and outline are not copied onto them.
    /// </summary>
    void generateCommon(String text, int start, int end)
    {
        Chat_MsgItem_CommonText mic = new Chat_MsgItem_CommonText();
        mic.m_IndexInStr = start;
        mic.m_Type = Chat_MsgItemType.Type_CommonText;
        int ii = end;
        int length = end - start + 1;
        mic.m_IndexEndInStr = ii;
        mic.m_Text = text.Substring(start, length);
        mic.m_Color = m_CurrColor;
        m_List.Add(mic);
    }

    public void Generate(bool isLeft, bool isSelf,String name,Transform parent, String text)
    {
           // Creates a new root on the UI layer under parent at local position 0.
           m_go = new GameObject(name);
           m_go.layer = LayerMask.NameToLayer("UI");
           m_go.transform.parent = parent;

           m_go.transform.localScale = Vector3.one;
           m_go.transform.localPosition = new Vector3(0, 0, 0);
        // 生成文字部分
        bool hasSetStart = false;
        int startIndex = 0;
        int endIndex = 0;
        int deltaIndex = -1;
        // Last colour and font size are locals the parser can update but that are dropped after
        // this call.
        Color lastColor = m_CurrColor;
        int fontSize = 20;
        int matchLength = 0;
        int i =0;
        ChatMsgItemType type = ChatMsgItemType.None;
        ChatMsgBaseParser bp = new ChatMsgSimpleParser();
        while (i < text.Length)
        {
            if (Singleton<ChatTreeParser>.Instance.Parsing(text, i, out matchLength, out type))
            {
                if (hasSetStart)
                {
                    hasSetStart = false;
                    endIndex = i - 1;
                    this.generateCommon(text, startIndex, endIndex);
                }

                if (!bp.Parsing(type, matchLength, isLeft, isSelf, ref text, ref i, ref m_ColorSave, ref m_CurrColor, ref m_UseOutLine, ref m_OutLineColor, ref lastColor, ref deltaIndex, ref fontSize, ref m_List))
                {
                    if (!hasSetStart)
                        startIndex = i;
                    if (i == text.Length - 1)
                    {
                        endIndex = i;
                        this.generateCommon(text, startIndex, endIndex);
                    }
                    hasSetStart = true;
                    i++;
                }
            }
            else
            {
                //解析下一个
                if (!hasSetStart)
                    startIndex = i;
                if (i == text.Length - 1)
                {
                    endIndex = i;
                    this.generateCommon(text, startIndex , endIndex);
                }
                hasSetStart = true;
                i++;
            }
        }
        int lastIndex = 0;
        float width = 0;
        // Items are built one by one and their widths summed. The loop stops at the first item
        // that makes the sum exceed the limit, so items after it are never built; lastIndex ends
        // at that item, or at the last item if all fit.
        for (int j = 0; j < m_List.Count; j++){
          
                m_List[j].Generate(m_go.transform,Vector3.zero);

                width += m_List[j].GetWidth();

                if (width > ChatDefine.MINI_WIDTH_LIMIT) {
                    lastIndex = j;
                    break;
                }

                lastIndex = j;
            
        }
        // Cutting happens only when the limit was passed. If the item that crossed it is plain
        // text, its label is shortened to the width left before it: with a limit of 200 and 150
        // used by earlier items, the text gets 50.
        if (m_List.Count != 0 && width > ChatDefine.MINI_WIDTH_LIMIT)
        {
            if (m_List[lastIndex].m_Type == Chat_MsgItemType.Type_CommonText)
            {
                Chat_BaseMsgItem bmim = m_List[lastIndex];

                int charIndex = 0;
                float limitWidth = ChatDefine.MINI_WIDTH_LIMIT - (width - m_List[lastIndex].GetWidth());

                string fittingText = ChatHelpfulUtil.GetStrWithLimitWidth(bmim.m_MainString, limitWidth, bmim.m_go.GetComponent<UILabel>(), out charIndex);

                bmim.m_go.GetComponent<UILabel>().text = fittingText;
            }
            else
            {
                // Any other item that crosses the limit is destroyed and removed together with
                // every item after it.
                for (int k = lastIndex; k < m_List.Count; k++)
                {
                    m_List[k].Destroy();
                }
                m_List.RemoveRange(lastIndex, m_List.Count - lastIndex);
            }
        }

        this.calculatePoses();
    }

    /// <summary>
    /// Puts items side by side on one row, at each item's height offset and z -10; items without an
    /// object take no space.
    /// </summary>
    void calculatePoses()
    {
        float currWidth = 0;
        for (int i = 0; i < m_List.Count; i++)
        {
            Chat_BaseMsgItem mim = m_List[i];
            if (mim.m_go != null)
            {
                float w = mim.GetWidth();
                mim.m_go.transform.localPosition = new Vector3(currWidth, mim.m_DeltaHeight, -10f);
                currWidth += w;
            }
        }
    }
}

/// <summary>
/// One-line notice: scans with ChatMsgNoticeParser and places every item on one row without any
/// width limit.
/// </summary>
public class Chat_MsgItemNotice_Info
{
    public GameObject m_go = null;

    Color m_CurrColor = Color.white;//当前是什么颜色 生成文本 部分的时候用的
    public List<Chat_BaseMsgItem> m_List = new List<Chat_BaseMsgItem>();

    void generateCommon(String text, int start, int end)
    {
        Chat_MsgItem_CommonText mic = new Chat_MsgItem_CommonText();
        mic.m_IndexInStr = start;
        mic.m_Type = Chat_MsgItemType.Type_CommonText;
        int ii = end;
        int length = end - start + 1;
        mic.m_IndexEndInStr = ii;
        mic.m_Text = text.Substring(start, length);
        mic.m_Color = m_CurrColor;
        m_List.Add(mic);
    }

    public void Generate(String name, Transform parent, String text)
    {
        m_go = new GameObject(name);
        m_go.layer = LayerMask.NameToLayer("UI");
        m_go.transform.parent = parent;

        m_go.transform.localScale = Vector3.one;
        // The notice root sits 10 units above the parent's origin.
        m_go.transform.localPosition = new Vector3(0, 10, 0);
        // 生成文字部分
        ChatMsgBaseParser bp = new ChatMsgNoticeParser();

        bool hasSetStart = false;
        int startIndex = 0;
        int endIndex = 0;
        int deltaIndex = -1;
        int matchLength = 0;
        int i = 0;
        // All style state except m_CurrColor is local to this call, so each notice starts from
        // fresh colour, outline and font settings.
        Stack<Color> m_ColorSave = new Stack<Color>();
        bool UseOutLine = false;
        Color OutlineColor = Color.black;
        Color lastColor = Color.white;
        int fontSize = 20;
        ChatMsgItemType type = ChatMsgItemType.None;
        while (i < text.Length)
        {
            if (Singleton<ChatTreeParser>.Instance.Parsing(text, i, out matchLength, out type))
            {
                if (hasSetStart)
                {
                    hasSetStart = false;
                    endIndex = i - 1;
                    this.generateCommon(text, startIndex, endIndex);
                }
                // Notices are parsed with isLeft true and isSelf false.
                if (!bp.Parsing(type, matchLength, true, false, ref text, ref i, ref m_ColorSave, ref m_CurrColor, ref UseOutLine, ref OutlineColor, ref lastColor, ref deltaIndex, ref fontSize, ref m_List))
                {
                    if (!hasSetStart)
                        startIndex = i;
                    if (i == text.Length - 1)
                    {
                        endIndex = i;
                        this.generateCommon(text, startIndex, endIndex);
                    }
                    hasSetStart = true;
                    i ++;
                }
            }
            else
            {
                //解析下一个
                if (!hasSetStart)
                    startIndex = i;
                if (i == text.Length - 1)
                {
                    endIndex = i;
                    this.generateCommon(text, startIndex , endIndex);
                }
                hasSetStart = true;
                i ++;
            }
        }


        for (int j = 0; j < m_List.Count; j++)
        {
            m_List[j].Generate(m_go.transform, Vector3.zero);
        }
        this.calculatePoses();
    }

    /// <summary>
    /// Same one-row placement as the preview but at z -1, and nothing is cut.
    /// </summary>
    void calculatePoses()
    {
        float currWidth = 0;
        for (int i = 0; i < m_List.Count; i++)
        {
            Chat_BaseMsgItem mim = m_List[i];
            if (mim.m_go != null)
            {
                float w = mim.GetWidth();
                mim.m_go.transform.localPosition = new Vector3(currWidth, mim.m_DeltaHeight, -1f);
                currWidth += w;
            }
        }
    }
}

/// <summary>
/// Multi-row message sized by Chat_GlobalDefine: scans with ChatMsgCurrentParser, wraps items at
/// m_CurrentMsgWidth and drops whatever would fall below m_CurrentMsgHeight.
/// </summary>
public class Chat_MsgItemCurrent_Info
{
    public GameObject m_go = null;
    Stack<Color> m_ColorSave = new Stack<Color>();
    Color m_CurrColor = Color.white;//当前是什么颜色 生成文本 部分的时候用的
    bool m_UseOutLine = false;
    Color m_OutLineColor = Color.black;

    public int m_LineCount = 0;

    public List<Chat_BaseMsgItem> m_List = new List<Chat_BaseMsgItem>();

    void generateCommon(String text,int start,int end)
    {
        Chat_MsgItem_CommonText mic = new Chat_MsgItem_CommonText();
        mic.m_IndexInStr = start;
        mic.m_Type = Chat_MsgItemType.Type_CommonText;
        int ii = end;
        int length = end - start + 1;
        mic.m_IndexEndInStr = ii;
        mic.m_Text = text.Substring(start,length);
        mic.m_Color = m_CurrColor;
        mic.m_useOutline = m_UseOutLine;
        mic.m_outlineColor = m_OutLineColor;
        m_List.Add(mic);
    }

    public void Generate(bool isLeft,bool isSelf,String name,Transform parent,String text,Vector2 limitSize)
    {
        m_go = new GameObject(name);
        m_go.layer = LayerMask.NameToLayer("UI");
        m_go.transform.parent = parent;

        m_go.transform.localScale = Vector3.one;
        m_go.transform.localPosition = new Vector3(0, 0, 0);

        // 生成文字部分
        bool hasSetStart = false;
        int startIndex = 0;
        int endIndex = 0;

        int deltaIndex = -1;
        int matchLength = 0;
        Color lastColor = m_CurrColor;
        int fontSize = 20;

        int i = 0;
        ChatMsgItemType type = ChatMsgItemType.None;
        ChatMsgBaseParser bp = new ChatMsgCurrentParser();
        while (i < text.Length)
        {
            if (Singleton<ChatTreeParser>.Instance.Parsing(text, i, out matchLength, out type))
            {
                if (hasSetStart)
                {
                    hasSetStart = false;
                    endIndex = i - 1;
                    this.generateCommon(text, startIndex, endIndex);
                }
                if (!bp.Parsing(type, matchLength, true, false, ref text, ref i, ref m_ColorSave, ref m_CurrColor, ref m_UseOutLine, ref m_OutLineColor, ref lastColor, ref deltaIndex, ref fontSize, ref m_List))
                {
                    if (!hasSetStart)
                        startIndex = i;
                    if (i == text.Length - 1)
                    {
                        endIndex = i;
                        this.generateCommon(text, startIndex, endIndex);
                    }
                    hasSetStart = true;
                    i ++;
                }
            }
            else
            {
                //解析下一个
                if (!hasSetStart)
                    startIndex = i;
                if (i == text.Length - 1)
                {
                    endIndex = i;
                    this.generateCommon(text, startIndex , endIndex);
                }
                hasSetStart = true;
                i ++;
            }
        }

        for (int j = 0; j < m_List.Count; j++)
        {
            m_List[j].Generate(m_go.transform, Vector3.zero);
        }
        this.calculatePoses(limitSize);
    }

    /// <summary>
    /// Wraps items at Chat_GlobalDefine.m_CurrentMsgWidth with rows m_MsgHeight apart; limitSize is
    /// used only for the voice width. xIndex stays 0 here, so wrapped rows start at the left edge.
    /// </summary>
    void calculatePoses(Vector2 limitSize)
    {
        float currHeight = 0;
        float currWidth = 0;
        float xIndex = 0f;
        int row = 0;
        bool isFull = false;
        int faceIndex = 0;
        for (int i = 0; i < m_List.Count; i++)
        {
            // Checked before each item: once the current row lies lower than m_CurrentMsgHeight,
            // this item and all after it are destroyed and removed, and row moves back to the last
            // kept row.
            if (Mathf.Abs(currHeight) > Chat_GlobalDefine.m_CurrentMsgHeight) {
                row = row - 1;
                for (int j = i; j < m_List.Count; j++) {
                    m_List[j].Destroy();
                }
                //没有下一条就可以了
                m_List.RemoveRange(i, m_List.Count-i);
                break;
            }

            Chat_BaseMsgItem mim = m_List[i];
            Chat_MsgItem_Face mimFace = null;
            if (mim is Chat_MsgItem_Voice)
            {
                Chat_MsgItem_Voice voiceItem = mim as Chat_MsgItem_Voice;
                voiceItem.SetLimitWidth(limitSize.x);
            }
            if (mim.m_go != null)
            {
                float w = mim.GetWidth();
                if (currWidth + w > Chat_GlobalDefine.m_CurrentMsgWidth)
                {

                    // A non-text item that does not fit moves to the next row, and i is stepped
                    // back so the same item is handled again there.
                    if (mim.m_Type != Chat_MsgItemType.Type_CommonText)
                    {
                        currWidth = xIndex;
                        currHeight -= Chat_GlobalDefine.m_MsgHeight;
                        row += 1;
                        i = i - 1;


                        if (isFull) {
                            row = row + 1;
                            currHeight -= Chat_GlobalDefine.m_MsgHeight;
                            for (int j = faceIndex; j <= i; j++) {
                                Chat_BaseMsgItem bmim = m_List[j];
                                Chat_MsgItem_Face bmimFace = bmim as Chat_MsgItem_Face;
                                if (bmim.m_go != null && bmimFace == null) {
                                    Vector3 oldPosition = bmim.m_go.transform.localPosition;
                                    oldPosition.y = oldPosition.y - Chat_GlobalDefine.m_MsgHeight;
                                    bmim.m_go.transform.localPosition = oldPosition;
                                }
                            }
                            isFull = false;
                        }
                    }
                    else
                    {
                        int charIndex = 0;
                        // Plain text is split at the remaining width. The fitting prefix stays on
                        // this row, and the rest becomes a new item inserted after i for the next
                        // row.
                        float limitWidth = Chat_GlobalDefine.m_CurrentMsgWidth - currWidth;

                        string fittingText = ChatHelpfulUtil.GetStrWithLimitWidth(mim.m_MainString, limitWidth, mim.m_go.GetComponent<UILabel>(), out charIndex);

                        if (mim.m_MainString.Length - fittingText.Length > 0)
                        {
                            string overflowText = mim.m_MainString.Substring(fittingText.Length, mim.m_MainString.Length - fittingText.Length);
                            Chat_BaseMsgItem overflowItem = mim.DepartTo2Part(fittingText, overflowText);
                            mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1);
                            currWidth = xIndex;

                            currHeight -= Chat_GlobalDefine.m_MsgHeight;
                            row += 1;

                            m_List.Insert(i + 1, overflowItem);

                            if (isFull) {
                                row = row + 1;
                                currHeight -= Chat_GlobalDefine.m_MsgHeight;
                                for (int j = faceIndex; j <= i; j++) {
                                    Chat_BaseMsgItem bmim = m_List[j];
                                    Chat_MsgItem_Face bmimFace = bmim as Chat_MsgItem_Face;
                                    if (bmim.m_go != null && bmimFace == null) {
                                        Vector3 oldPosition = bmim.m_go.transform.localPosition;
                                        oldPosition.y = oldPosition.y - Chat_GlobalDefine.m_MsgHeight;
                                        bmim.m_go.transform.localPosition = oldPosition;
                                    }
                                }
                                isFull = false;
                            }
                        }
                        else
                        {
                            // The whole text fits within the remaining width; currWidth is set to
                            // the full width so the next item wraps.
                            mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1);
                            currWidth = Chat_GlobalDefine.m_CurrentMsgWidth;
                        }
                    }
                    faceIndex = i + 1;
                }
                else
                {
                    mim.m_go.transform.localPosition = new Vector3(currWidth, currHeight + mim.m_DeltaHeight, -1);
                    currWidth += w;

                    if (mimFace != null) {
                        isFull = true;
                    }
                }

                // After a voice item that took space, the next item starts a new row unless this
                // was the last one.
                if (mim is Chat_MsgItem_Voice && currWidth > xIndex)
                {
                    currWidth = xIndex;
                    if (i < m_List.Count - 1)
                    {
                        currHeight -= Chat_GlobalDefine.m_MsgHeight;
                        row += 1;
                    }
                }
            }
        }

        if (isFull) {
            row = row + 1;
            currHeight -= Chat_GlobalDefine.m_MsgHeight;
            for (int j = faceIndex; j < m_List.Count; j++) {
                Chat_BaseMsgItem bmim = m_List[j];
                Chat_MsgItem_Face bmimFace = bmim as Chat_MsgItem_Face;
                if (bmim.m_go != null && bmimFace == null) {
                    Vector3 oldPosition = bmim.m_go.transform.localPosition;
                    oldPosition.y = oldPosition.y - Chat_GlobalDefine.m_MsgHeight;
                    bmim.m_go.transform.localPosition = oldPosition;
                }
            }
            isFull = false;
        }


        // row is zero-based, so the number of rows is row + 1.
        m_LineCount = row + 1;
    }

}

/// <summary>
/// Static entry point for full messages and owner of the part prefab pool.
/// </summary>
public class Chat_MsgItemGenerator
{
    /// <summary>
    /// Part prefabs keyed by their path; filled by InitList and emptied by cleanList.
    /// </summary>
    public static Dictionary<String,GameObject> pool = new Dictionary<string,GameObject>();
    static List<String> pathList;
    /// <summary>
    /// Set true only once every path in pathList has loaded; Generate builds no content while it is
    /// false.
    /// </summary>
    static bool IsHold = false;

    /// <summary>
    /// Replaces any MsgItem child of parent with a new one carrying a Chat_MsgItem_Info. It fills
    /// that child only if the pool is ready; otherwise it logs an error and returns the empty
    /// component. maxCount becomes the row limit.
    /// </summary>
    public static Chat_MsgItem_Info Generate(bool isLeft, bool isSelf, String text, Transform parent, Vector2 limitSize, int maxCount = int.MaxValue)
    {
        if (parent.Find("MsgItem"))
        {
            // Object.Destroy is deferred to the end of the frame, so the old MsgItem is still
            // present beside the new one until then.
            UnityEngine.Object.Destroy(parent.Find("MsgItem").gameObject);
        }
        GameObject msgItem = new GameObject("MsgItem");
        msgItem.layer = LayerMask.NameToLayer("UI");
        msgItem.transform.parent = parent;
        msgItem.transform.localScale = Vector3.one;
        msgItem.transform.localPosition = Vector3.zero;
        msgItem.transform.localRotation = Quaternion.identity;
        Chat_MsgItem_Info cmii = msgItem.AddComponent<Chat_MsgItem_Info>();

        if ( IsHold ) {
            cmii.Generate(isLeft, isSelf, msgItem, parent, text, limitSize, maxCount);
        } else {
            D.LogError("一脸蒙逼 聊天丢了！");
        }

        return cmii;
    }

    /// <summary>
    /// Starts one async load per path, and each completion adds its prefab under the path passed as
    /// user data. When completions reach the number of paths, callback runs and IsHold becomes
    /// true. Calling it again without cleanList makes pool.Add throw on a path already in the pool.
    /// </summary>
    public static void InitList( System.Action callback )
    {
        int total = pathList.Count;
        int finishCount = 0;
        for (int i = 0; i < pathList.Count; i++) {
            string path = pathList[i];
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(pathList[i], (obj, data) => {
                finishCount++;
                pool.Add(data as string, obj);
                if (total <= finishCount ) {
                    if ( callback != null ) {
                        callback();
                    }
                    IsHold = true;
                }
            }, path, true, false);
        }
    }

    /// <summary>
    /// Marks the pool not ready and empties it, so InitList can fill it again.
    /// </summary>
    public static void cleanList() {
        IsHold = false;
        pool.Clear();
    }

    /// <summary>
    /// Static constructor: lists the part prefab paths, one per part kind, that InitList loads.
    /// </summary>
    static Chat_MsgItemGenerator()
    {
        List<string> paths = new List<string>();
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Common");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Time");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Channel");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Rank");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Guild");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Vip");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_SVip");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_LinkPlayer");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Face");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_InviteApply");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Speaker");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Voice_self");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Voice_other");
        paths.Add("Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_QQVip");
        pathList = paths;
        IsHold = false;
    }
}

public class Chat_MsgItemGenerator_Simple
{
    /// <summary>
    /// Builds a preview line under parent with a new info object; goNmae names its root.
    /// </summary>
    public static Chat_MsgItemSimple_Info Generate(bool isLeft, bool isSelf, String text, Transform parent, String goNmae = "item")
    {
        Chat_MsgItemSimple_Info newMii = new Chat_MsgItemSimple_Info();
        newMii.Generate(isLeft, isSelf, goNmae, parent, text);
        return newMii;
    }
}

public class Chat_MsgItemGenerator_Notice
{
    /// <summary>
    /// Builds a notice line under parent with a new info object; goName names its root.
    /// </summary>
    public static Chat_MsgItemNotice_Info Generate(String text, Transform parent, String goName = "item")
    {
        Chat_MsgItemNotice_Info newMii = new Chat_MsgItemNotice_Info();
        newMii.Generate(goName, parent, text);
        return newMii;
    }
}

public class Chat_MsgItemGenerator_Current
{
    /// <summary>
    /// Passes the global message width and row height as the limit size.
    /// </summary>
    public static Chat_MsgItemCurrent_Info Generate(bool isLeft, bool isSelf, String text, Transform parent, String goName = "item")
    {
        Chat_MsgItemCurrent_Info newMii = new Chat_MsgItemCurrent_Info();
        newMii.Generate(isLeft, isSelf, goName , parent, text, new Vector2(Chat_GlobalDefine.m_CurrentMsgWidth, Chat_GlobalDefine.m_MsgHeight));
        return newMii;
    }
}
