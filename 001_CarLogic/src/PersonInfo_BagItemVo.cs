/// <summary>
/// A mutable backpack entry whose public fields carry the item's template, place, count, timing,
/// types and extra data. Each construction takes the next value of a shared static counter as its
/// ID, so a Copy gets a new ID while all public fields are duplicated. The parsed ring values are
/// not copied and are parsed again on demand. The ring getters call AnalyzeExData only while
/// IsRingDressUp is still null; it splits BagItem_exData on '|' and takes fields 1 and 2, so fewer
/// than three fields throws IndexOutOfRangeException. IsPutOn checks whether the first character is
/// '1' and throws on an empty string.
/// </summary>
public class PersonInfo_BagItemVo
{
    public int BagItem_place;
    public int BagItem_inventoryType;
    public int BagItem_itemTemplateId;
    public int BagItem_count;
    public int BagItem_startTime;
    public int BagItem_timeLeft;
    public bool BagItem_isUsed;
    public string BagItem_exData = string.Empty;
    public int BagItem_subItemType = -10000;
    public int BagItem_mainItemType = -10000;
    public string m_correlationItem;
    public int BagItem_itemId = 100;
    public int BagItem_DebrisShop;
    public string effectName;
    private static int id = 0;
    private int iid = id++;
    public int ID
    {
        get { return iid; }
    }
    public string GetRingDressUpTime()
    {
        if (IsRingDressUp == null)
            AnalyzeExData();
        return RingDressUpTime;
    }
    public string GetRingDressUpDes()
    {
        if (IsRingDressUp == null)
            AnalyzeExData();
        return RingDressUpDes;
    }
    private string RingDressUpTime = string.Empty;
    private string RingDressUpDes = string.Empty;
    private bool? IsRingDressUp;
    public void AnalyzeExData()
    {
        string[] kk = BagItem_exData.Split('|');
        RingDressUpTime = kk[1];
        RingDressUpDes = kk[2];
        IsRingDressUp = !string.IsNullOrEmpty(RingDressUpTime);
    }
    public bool IsPutOn()
    {
        return BagItem_exData[0] == '1';
    }

    public PersonInfo_BagItemVo Copy()
    {
        return new PersonInfo_BagItemVo()
        {
            BagItem_itemId = this.BagItem_itemId,
            BagItem_place = this.BagItem_place,
            BagItem_inventoryType = this.BagItem_inventoryType,
            BagItem_itemTemplateId = this.BagItem_itemTemplateId,
            BagItem_count = this.BagItem_count,
            BagItem_startTime = this.BagItem_startTime,
            BagItem_timeLeft = this.BagItem_timeLeft,
            BagItem_isUsed = this.BagItem_isUsed,
            BagItem_exData = this.BagItem_exData,
            BagItem_subItemType = this.BagItem_subItemType,
            BagItem_mainItemType = this.BagItem_mainItemType,
            m_correlationItem = this.m_correlationItem,
            BagItem_DebrisShop = BagItem_DebrisShop,
            effectName = effectName
        };
    }
}
