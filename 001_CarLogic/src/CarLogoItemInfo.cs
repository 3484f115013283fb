using System.Collections.Generic;

/// <summary>
/// One row of car_logo.bytes. makeNeedItem lists the logos a compound takes ("id,count;..."), or
/// is "-1" for a logo earned by needItem: "logoId,count" (count copies of one logo) or
/// "level,quality,count" (count kinds of logos of that level and quality). reward lists the
/// items given ("id,count;..."). CarLogoConfig parses them.
/// </summary>
[TableFile(PK = "itemId")]
public class CarLogoItemInfo : DUniqueInfo
{
    public class NeedItem
    {
        public bool isCar;
        public int logoId;
        public CarLogoLevel logoLevel;
        public CarLogoQuality logoQuality;
        public int count;
    }

    public int itemId;
    public string logoName;
    public int iconId;
    public CarLogoLevel logoLevel;
    public CarLogoQuality logoQuality;
    public int sortValue;
    public bool equip;
    public int compoundMoneyCount;
    public string makeNeedItem = string.Empty;
    public string needItem = string.Empty;
    public string reward = string.Empty;

    public List<ItemSimple> compoundList = new List<ItemSimple>();
    public List<ItemSimple> rewardList = new List<ItemSimple>();
    public NeedItem needItemSimple = new NeedItem();

    public void Parse()
    {
        if (makeNeedItem != "-1")
        {
            compoundList = ItemSimple.ParseList(makeNeedItem);
        }
        rewardList = ItemSimple.ParseList(reward);
        string[] need = needItem.Split(',');
        needItemSimple.isCar = need.Length == 2;
        if (need.Length == 2)
        {
            needItemSimple.logoId = need[0].ToInt32();
            needItemSimple.count = need[1].ToInt32();
        }
        else if (need.Length == 3)
        {
            needItemSimple.logoLevel = (CarLogoLevel)need[0].ToInt32();
            needItemSimple.logoQuality = (CarLogoQuality)need[1].ToInt32();
            needItemSimple.count = need[2].ToInt32();
        }
    }
}
