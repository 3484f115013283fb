/*
 * Builds the on-screen widgets for single chat message pieces. Each subclass takes a tag or plain
 * text in m_Text and cuts its payload out into m_MainString. It then clones a prefab looked up in
 * Chat_MsgItemGenerator.pool under the given parent and fills labels or sprites from the payload.
 * GetWidth reports the horizontal space a piece takes, mostly the generated widget's size plus a
 * per-type gap, and returns 0 until Generate has created the object, except for the fixed rank,
 * guild and QQ widths. Plain text pieces can be split in two with DepartTo2Part, and Destroy
 * releases the cloned object.
 */
using System;
using UnityEngine;

/// <summary>
/// 聊消息item基类
/// </summary>
public class Chat_BaseMsgItem
{
    /// <summary>
    /// Raw tag or plain text this piece was built from; subclasses cut their payload out of it in
    /// Generate, so it must be set before Generate is called.
    /// </summary>
    public string m_Text = string.Empty;
    /// <summary>
    /// Display payload derived from m_Text in Generate; some types then replace it with a localized
    /// or decorated form.
    /// </summary>
    public string m_MainString = string.Empty;
    protected string m_PrefabPath = string.Empty;
    public Chat_MsgItemType m_Type = new Chat_MsgItemType();

    /// <summary>
    /// Extra vertical offset for the piece; only the rank and guild pieces set it, to 9.
    /// </summary>
    public float m_DeltaHeight = 0;

    public Color m_Color = Color.black;

    /// <summary>
    /// Cloned widget, null until Generate runs; the GetWidth overrides and Destroy check it before
    /// use.
    /// </summary>
    public GameObject m_go = null;

    /// <summary>
    /// Start of this piece in the source string. Together with m_IndexEndInStr it forms an
    /// inclusive range, where end = start + length - 1.
    /// </summary>
    public int m_IndexInStr;

    public int m_IndexEndInStr;

    /// <summary>
    /// Id copied from the parser's running ID state when a clickable piece is created.
    /// </summary>
    public int m_ID = 0;

    public virtual void Generate(Transform parent, Vector3 localPos)
    {

    }

    public virtual float GetWidth()
    {
        return 0;
    }

    /// <summary>
    /// Returns the newly created second half when a split is supported, or null in this base
    /// version.
    /// </summary>
    public virtual Chat_BaseMsgItem DepartTo2Part(string strPart1, string strPart2)
    {

        return null;
    }

    public virtual void Destroy()
    {
        if (m_go != null)
        {
            GameObject.Destroy(m_go);
        }
    }


}

/// <summary>
/// 普通语句
/// </summary>
public class Chat_MsgItem_CommonText : Chat_BaseMsgItem
{

   
    /// <summary>
    /// Parent kept from Generate so that a part split off later is created under the same object.
    /// </summary>
    Transform m_Parent;
     
    /// <summary>
    /// Gap added after the label's width in GetWidth.
    /// </summary>
    float m_IntervalWidth = 5;

    public bool m_useOutline = false;
    public Color m_outlineColor = Color.black;
    public int m_fontSize = 20;

    /// <summary>
    /// Plain text uses m_Text directly as the label text, with no tag to strip. It is also the only
    /// type here that applies localPos and the outline settings.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {
        m_Parent = parent;
        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Common";

        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];

        m_go = GameObject.Instantiate(prefab);

        // Position and scale are set after parenting, so they are relative to the new parent.
        m_go.transform.SetParent(parent);
        m_go.transform.localPosition = localPos;
        m_go.transform.localScale = Vector3.one;
        UILabel label = m_go.GetComponent<UILabel>();

        m_MainString = m_Text;
        label.color = m_Color;

        label.fontSize = m_fontSize;
        label.text = m_MainString;

        // The outline effect is applied only when enabled; otherwise the prefab's own effect
        // setting stays in place.
        if (m_useOutline)
        {
            label.effectStyle = UILabel.Effect.Outline;
            label.effectColor = m_outlineColor;
        }
    }

    /// <summary>
    /// Label width plus 5, or 0 before Generate.
    /// </summary>
    public override float GetWidth()
    {

        if (m_go)
        {
            UILabel label = m_go.GetComponent<UILabel>();
            return label.width + m_IntervalWidth;
        }

        return 0;
    }

    /// <summary>
    /// Shrinks this piece to strPart1 in place, updating its text, end index and label. It then
    /// builds a new piece for strPart2 that copies the colour, font size and outline, and generates
    /// it under the stored parent at the local origin. For example, a start of 10 with strPart1
    /// "abc" gives end 10 + 3 - 1 = 12. Generate must already have run, because this writes to
    /// m_go's label.
    /// </summary>
    public override Chat_BaseMsgItem DepartTo2Part(string strPart1, string strPart2){

        m_Text = strPart1;
        m_MainString = m_Text;
        m_IndexEndInStr = m_IndexInStr + m_Text.Length - 1;
        m_go.GetComponent<UILabel>().text = strPart1;


        Chat_MsgItem_CommonText part2 = new Chat_MsgItem_CommonText();
        part2.m_Text = strPart2;
        part2.m_IndexInStr = m_IndexInStr + strPart1.Length - 1;
        part2.m_IndexEndInStr = part2.m_IndexInStr + strPart2.Length - 1;
        part2.m_MainString = m_Text;
        part2.m_Color = m_Color;
        part2.m_fontSize = m_fontSize;
        part2.m_useOutline = m_useOutline;
        part2.m_outlineColor = m_outlineColor;
        part2.Generate(m_Parent, Vector3.zero);

        part2.m_Type = Chat_MsgItemType.Type_CommonText;

        return part2;
    }

}

/// <summary>
/// 时间语句
/// </summary>
public class Chat_MsgItem_Time : Chat_BaseMsgItem
{


    float m_IntervalWidth = 8;

    /// <summary>
    /// Strips the six-character "&lt;Time:" opener and the closing '&gt;', so "&lt;Time:12:30&gt;"
    /// yields "12:30". The label gets a fixed colour, and localPos is not applied. m_Text must be
    /// at least seven characters long, or Substring throws.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {
        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Time";
        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
        m_go = GameObject.Instantiate(prefab);
        m_go.transform.parent = parent;
        m_go.transform.localScale = Vector3.one;
        m_MainString = m_Text.Substring(6, m_Text.Length - 6 - 1);
        m_go.GetComponent<UILabel>().text = m_MainString;
        m_go.GetComponent<UILabel>().color=new Color(106f/255f,93f/255f,87f/255f);
    }

    /// <summary>
    /// Label width plus 8, or 0 before Generate.
    /// </summary>
    public override float GetWidth()
    {
        if (m_go)
        {
            UILabel mainLabel = m_go.GetComponent<UILabel>();
            float mainW = mainLabel.width;
            return mainW + m_IntervalWidth;
        }

        return 0;
    }
}

/// <summary>
/// 频道语句
/// </summary>
public class Chat_MsgItem_Channel : Chat_BaseMsgItem
{


    float m_IntervalWidth = 1;

    /// <summary>
    /// Strips "&lt;Channel:" (9 characters) and '&gt;', then maps the code to a localized channel
    /// name. The result sets the style: the system channel shows white text centred over the
    /// sprite, and any other name is wrapped in parentheses, coloured with m_Color, and shown with
    /// the sprite hidden.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {
        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Channel";
        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
        m_go = GameObject.Instantiate(prefab);
        m_go.transform.parent = parent;
        m_go.transform.localScale = new Vector3(1,1,1);
        m_MainString = m_Text.Substring(9, m_Text.Length - 9 - 1);

        // The prefab must contain children named Label and Sprite; both are looked up by name,
        // here and again in GetWidth.
        UILabel label = m_go.transform.FindChild("Label").GetComponent<UILabel>();
        UISprite sp = m_go.transform.FindChild("Sprite").GetComponent<UISprite>();


        updateChannel();

        if (m_MainString == Singleton<UIText>.Instance.GetTextValue("Chat_Channel_System"))
        {
            label.color = Color.white;
            label.pivot = UIWidget.Pivot.Top;
            // A Top pivot with x at half the sprite's width centres the label horizontally over
            // the sprite.
            label.transform.localPosition = new Vector3(sp.localSize.x/2f,label.transform.localPosition.y,label.transform.localPosition.z);
        }
        else {
            m_MainString = "(" + m_MainString + ")";
            label.color = m_Color;
            sp.gameObject.SetActive(false);
        }
        label.text = m_MainString;
    }

    /// <summary>
    /// While the sprite is visible (the system channel), the width is the sprite width + 8.
    /// Otherwise it is the label width + 1. It is 0 before Generate or when no label is found.
    /// </summary>
    public override float GetWidth()
    {
        if (m_go)
        {
            UILabel label = m_go.transform.FindChild("Label").GetComponent<UILabel>();
            UISprite sp = m_go.transform.FindChild("Sprite").GetComponent<UISprite>();

            if (sp != null && sp.gameObject.activeSelf)
            {
                return sp.localSize.x + 8;
            }
            else
            {
                if (label)
                {

                    return label.width + m_IntervalWidth;
                }                
            }
        }

        return 0;
    }

    /// <summary>
    /// Maps channel codes to localized names: "0" is private, "1" and "4" are world, and "5" is
    /// system, plus regex matches for the room and guild channels. The exact string checks are
    /// tested in the order shown, mixed with the regex ones. Any value that matches none of them is
    /// left unchanged and shown as it is.
    /// </summary>
    private void updateChannel()
    {


        if (m_MainString == "0")
        {
            m_MainString = Singleton<UIText>.Instance.GetTextValue("Chat_Channel_Private");
        }
        else if (m_MainString == "1")
        {
            m_MainString = Singleton<UIText>.Instance.GetTextValue("Chat_Channel_World");
        }
        else if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Room.IsMatch(m_MainString))
        {
            m_MainString = Singleton<UIText>.Instance.GetTextValue("Chat_Channel_Current");
        }
        else if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Guild.IsMatch(m_MainString))
        {
            m_MainString = Singleton<UIText>.Instance.GetTextValue("Chat_Channel_Guild");
        }
        else if (m_MainString == "4")
        {
            m_MainString = Singleton<UIText>.Instance.GetTextValue("Chat_Channel_World");
        }
        else if (m_MainString == "5")
        {
            m_MainString = Singleton<UIText>.Instance.GetTextValue("Chat_Channel_System");
        }
    }
}

public class Chat_MsgItem_Rank : Chat_BaseMsgItem
{
    float m_IntervalWidth = 3;

    /// <summary>
    /// Ignores localPos and puts the rank badge at a fixed (150, 0, -5). The payload after
    /// "&lt;Rank:" is the rank number used to pick the sprite.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {

        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Rank";

        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
        m_go = GameObject.Instantiate(prefab);
        m_go.transform.parent = parent;
        m_go.transform.localPosition = new Vector3(150, 0, -5);
        m_go.transform.localScale = new Vector3(1,1,1);
        m_DeltaHeight = 9;
        m_MainString = m_Text.Substring(6, m_Text.Length - 6 - 1);

        updateRank();
    }

    /// <summary>
    /// A non-numeric payload leaves iRank at 0, because TryParse sets 0 on failure, and that 0 is
    /// still passed to the sprite lookup. The badge is made sliced and then sized to its sprite
    /// with MakePixelPerfect. Nothing changes if the Chat_RankBg child is missing.
    /// </summary>
    private void updateRank()
    {
        int iRank = 0;
        int.TryParse(m_MainString,out iRank);
        string spriteName = ChatHelpfulUtil.GetSpritenameByRank(iRank);

        if (m_go != null)
        {
            Transform spTs = m_go.transform.FindChild("Chat_RankBg");

            if (spTs != null)
            {
                UISprite spRank = spTs.gameObject.GetComponent<UISprite>();
                spRank.spriteName = spriteName;
                spRank.type = UIBasicSprite.Type.Sliced;
                spRank.transform.localScale = new Vector3(1, 1, 1);
                spRank.MakePixelPerfect();
            }
        }
    }
    /// <summary>
    /// Fixed width of 46, whatever the content and whether or not Generate ran.
    /// </summary>
    public override float GetWidth()
    {
        return 46;
    }
}

public class Chat_MsgItem_Guild : Chat_BaseMsgItem
{
    float m_IntervalWidth = 3;

    /// <summary>
    /// Uses the same fixed placement as the rank badge, but scaled to 0.34. The payload after
    /// "&lt;Guild:" is a logo id; a non-numeric value becomes 0.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {

        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Guild";

        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
        m_go = GameObject.Instantiate(prefab);
        m_go.transform.parent = parent;
        m_go.transform.localPosition = new Vector3(150, 0, -5);
        m_go.transform.localScale = new Vector3(0.34f, 0.34f, 0.34f);
        m_DeltaHeight = 9;
        m_MainString = m_Text.Substring(7, m_Text.Length - 7 - 1);

        updateGuild();
    }

    /// <summary>
    /// Fixed width of 43, independent of the generated object.
    /// </summary>
    public override float GetWidth()
    {
        return 43;
    }

    /// <summary>
    /// Both icon children and a logo for the id must exist. Otherwise the prefab's default sprites
    /// are left unchanged.
    /// </summary>
    private void updateGuild()
    {
        int iLogo = 0;
        int.TryParse(m_MainString, out iLogo);
        GuildLogoVO obj = GuildDefine.GetLogoByID(iLogo);

        if (m_go != null)
        {
            Transform fgTr = m_go.transform.FindChild("Chat_GuildIcon_BG");
            Transform bgTr = m_go.transform.FindChild("Chat_GuildIcon_PH");
            if (fgTr != null && bgTr != null && obj != null)
            {
                fgTr.gameObject.GetComponent<UISprite>().spriteName = obj.bgName;
                bgTr.gameObject.GetComponent<UISprite>().spriteName = obj.phName;
                fgTr.gameObject.GetComponent<UISprite>().MakePixelPerfect();
                bgTr.gameObject.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
    }
}

/// <summary>
/// vip语句
/// </summary>
public class Chat_MsgItem_Vip : Chat_BaseMsgItem
{


    float m_IntervalWidth = 1;

    /// <summary>
    /// Levels above 8 hide Sprite and Label and use the Sprite2/Label2 pair, filled by Vip_Util.
    /// Levels up to 8 hide the second pair and show the number in Label. The payload after
    /// "&lt;Vip:" is compared as an integer through ToInt32.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {
        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Vip";

        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
        m_go = GameObject.Instantiate(prefab);
        m_go.transform.parent = parent;
        m_go.transform.localScale = new Vector3(1, 1, 1);
        m_MainString = m_Text.Substring(5, m_Text.Length - 5 - 1);

        UILabel label = null;
        if (m_MainString.ToInt32() > 8)
        {
            m_go.transform.Find("Sprite").gameObject.SetActive(false);
            m_go.transform.Find("Label").gameObject.SetActive(false);
            label = m_go.transform.FindChild("Label2").GetComponent<UILabel>();
            Vip_Util.SetVipICon(m_go.transform.Find("Sprite2").gameObject, label, m_MainString.ToInt32());

            Transform tr1 = m_go.transform.Find("Sprite2").Find("effect_UI_vip9pk_liuguang");
            if (tr1 != null)
            {
                if (m_MainString.ToInt32() > 9)
                {
                    tr1.gameObject.SetActive(false);
                }
                else
                {
                    tr1.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            m_go.transform.Find("Sprite2").gameObject.SetActive(false);
            m_go.transform.Find("Label2").gameObject.SetActive(false);
            label = m_go.transform.FindChild("Label").GetComponent<UILabel>();
        }
        label.text = m_MainString;
    }

    /// <summary>
    /// Three bands: below 9 uses the Sprite width + 18 + 1, exactly 9 uses the Sprite2 width + 18 +
    /// 1, and 10 and above uses the Sprite2 width + 34 + 1. For example, a 40-wide Sprite2 at level
    /// 12 gives 75. Before Generate it returns 0.
    /// </summary>
    public override float GetWidth()
    {
        if (m_go)
        {
            if (m_MainString.ToInt32() < 9)
            {
                return m_go.transform.FindChild("Sprite").GetComponent<UISprite>().localSize.x + 18 + m_IntervalWidth;
            }
            else if (m_MainString.ToInt32() < 10)
            {
                return m_go.transform.FindChild("Sprite2").GetComponent<UISprite>().localSize.x + 18 + m_IntervalWidth;
            }
            else
            {
                return m_go.transform.FindChild("Sprite2").GetComponent<UISprite>().localSize.x + 34 + m_IntervalWidth;
            }
        }

        return 0;
    }
}

/// <summary>
/// vip语句
/// </summary>
public class Chat_MsgItem_QQVip : Chat_BaseMsgItem
{


    float m_IntervalWidth = 1;

    /// <summary>
    /// The payload after "&lt;qqVip:" is a comma-separated state list. It is converted into player
    /// info twice: once for the level icon, and once to decide whether the year badge is shown.
    /// </summary>
    public override void Generate(Transform parent, Vector3 localPos)
    {
        m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_QQVip";

        GameObject prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
        m_go = GameObject.Instantiate(prefab);
        m_go.transform.parent = parent;
        m_go.transform.localScale = new Vector3(1, 1, 1);

        m_MainString = m_Text.Substring(7, m_Text.Length - 7 - 1);

        UISprite spriteLevel = m_go.transform.FindChild("BlueDiamond").GetComponent<UISprite>();
        UISprite spriteYear = m_go.transform.FindChild("BlueDiamondYear").GetComponent<UISprite>();

        string[] stateArr;
        stateArr = m_MainString.Split(',');
        spriteLevel.spriteName = QQPrivilegesTools.LevelIconName(QQPrivilegesTools.stringToInfo(stateArr));
        spriteYear.spriteName = QQPrivilegesTools.NormalIconName(-1);
        spriteYear.gameObject.SetActive(QQPrivilegesTools.IsYearPrivileges(QQPrivilegesTools.stringToInfo(stateArr)));
    }

    /// <summary>
    /// Re-derives the payload from m_Text instead of reading m_go, so it gives a width even before
    /// Generate: 60 when the year badge applies, 30 otherwise.
    /// </summary>
    public override float GetWidth()
    {
        m_MainString = m_Text.Substring(7, m_Text.Length - 7 - 1);


        string[] stateArr;
        stateArr = m_MainString.Split(',');
        QQPrivilegesPlayerInfo stateini = QQPrivilegesTools.stringToInfo(stateArr);
        if(QQPrivilegesTools.IsYearPrivileges(stateini))
            return 30f*2f;

        return 30f;
    }
}
