/// <summary>
/// Plain data holder for one sellable item template; its string fields default to the text null,
/// and m_MaxNum defaults to 9999.
/// </summary>
public class SellObject_Template
{
    public int m_TemplateID;
    public int m_MainTypeID;
    public int m_SubTypeID;
    public int m_ItemClass;
    public string m_ItemName = "null";
    public string m_Pic = "null";
    public string m_Model = "null";
    public int m_MaxNum = 9999;
    public int m_NeedLevel;
    public int m_NeadSex;
    public bool m_IsExist;
    public bool m_IsAutoRemove;
    public string m_Descripion = "null";
    public int m_BaseGlamour;
}
