/// <summary>
/// One gamble prize, with -1 marking unset numbers. CopyValFrom overwrites only values that are not
/// -1, or not 0 for isResolve and orginId, and never copies the peep fields. GetTimeLimited treats
/// Day as hours: 50 gives 2 days and 2 hours through the Days_Hours text, 48 gives 2 days through
/// the Days text, and 5 gives 5 through the Hours text. getCount gives "x3" for a Count of 3, and
/// ToString joins four fields with colons.
/// </summary>
public class GamblePrizeData
{
    public int TemplateID = -1;
    public int Count = -1;
    public int Day = -1;
    public int Effect = -1;
    public int isResolve;
    public int orginId;
    public int qualitysForPeep = -1;
    public int timeForPeep = -1;

    public GamblePrizeData(int id, int count, int day, int effect, int isResolve = 0, int orginId = 0,int quality=-1,int time=-1)
    {
        TemplateID = id;
        Count = count;
        Day = day;
        Effect = effect;
        this.isResolve = isResolve;
        this.orginId = orginId;
        qualitysForPeep = quality;
        timeForPeep = time;
    }

    public void CopyValFrom(GamblePrizeData data)
    {
        if (data.TemplateID != -1) TemplateID = data.TemplateID;
        if (data.Count != -1) Count = data.Count;
        if (data.Day != -1) Day = data.Day;
        if (data.Effect != -1) Effect = data.Effect;
        if (data.isResolve != 0) isResolve = data.isResolve;
        if (data.orginId != 0) orginId = data.orginId;
    }

    public string GetTimeLimited()
    {
        string remark = string.Empty;
        int hours = Day;
        D.Log("hours=" + hours);
        int days = hours / 24;
        int hou = hours % 24;
        if (days >= 1)
        {
            if (hou > 0)
            {
                remark = string.Format(Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_Days_Hours"), days, hou);
            }
            else
            {
                remark = string.Format(Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_Days"), days);
            }
        }
        else
        {
            remark = string.Format(Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_Hours"), hours);
        }

        return remark;
    }

    public string getCount()
    {
        return string.Format("x{0}", Count);
    }

    public override string ToString()
    {
        return TemplateID + ":" + Count + ":" + Day + ":" + Effect;
    }
}
