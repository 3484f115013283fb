
/// <summary>
/// Describes one prize slot of a roulette, built from the server's per-award values. The
/// constructor stores the raw numbers, then SetExInfo looks up the item template to fill the name,
/// description and icon path. It also builds strTimeOrCount, a display string that is a duration, a
/// localized "forever" text or a count, and nameEx, the name with the count appended for count
/// awards.
/// </summary>
public class RouletteAwardItem
{
    public int id =-1;
    public int time;
    public int timeAdd;
    public int count;
    public int countAdd;
    public RouletteAwardType awardType;
    public string name;
    public string iconStr;
    public string des;
    public string strTimeOrCount;
    public string nameEx;
    public bool isSpecialBg;

    public RouletteAwardItem(int _id, int _time, int _timeAdd, int _count, int _countAdd, int _type,bool _isSpecialBg)
    {
        id = _id;
        time = _time;
        timeAdd = _timeAdd;
        count = _count;
        countAdd = _countAdd;
        awardType = (RouletteAwardType)_type;
        this.isSpecialBg = _isSpecialBg;

        // Values other than 0 and 1 are only logged; the cast value is still stored and
        // construction continues.
        if (_type != 0 && _type != 1)
        {
            D.LogError("awardType is illegal ! 0 means count and 1 means time, but now type = " + _type);
        }
        SetExInfo();
    }

    void SetExInfo()
    {
        ItemTemplateInfo itemTem = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(id);
        // With no template, name, des, iconStr, nameEx and strTimeOrCount all stay null.
        if (itemTem == null)
        {
            D.LogError("============ itemTemplate id 有误   id = "+id);
            return;
        }
        name = itemTem.m_itemName;
        des = itemTem.m_description;
        iconStr = Utils.GetIconPath((itemTem.m_pic).ToLower());

        nameEx = name;
        if (awardType == RouletteAwardType.Type_Time)
        {
            string plusSuffix = timeAdd > 0 ? "+" : string.Empty;
            // A time of zero shows the localized "forever" text instead of a duration.
            if (time != 0)
            {
                strTimeOrCount = UtilsEx.GetTimeStrOfHourOrDay((time));
            }
            else
            {
                strTimeOrCount = Singleton<UIText>.Instance.GetTextValue("MailExView_ForEver");
            }
        }
        else if (awardType == RouletteAwardType.Type_Count)
        {
            string plusSuffix = countAdd > 0 ? "+" : string.Empty;
            // Adds "+" when countAdd is positive: count 5 with countAdd 2 gives "5+" and nameEx
            // "Name x5+".
            strTimeOrCount = string.Empty + count + plusSuffix;
            nameEx = name + " x" + strTimeOrCount;
        }
    }
}
