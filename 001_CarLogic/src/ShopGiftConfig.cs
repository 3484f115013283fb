/*
 * Loads shop gift rows from a table into records keyed by itemId, where each record holds
 * semicolon-separated strings of gift ids, counts, values, types and sexes. ShopGiftConfig.Init
 * fills the dictionary, and GetItemById parses a record the first time it is looked up, turning
 * its strings into ShopGiftItem entries in one full list and two per-sex lists. GetGiftListBySex
 * reads those per-sex lists, which stay empty until the record has been parsed.
 */
using System.Collections.Generic;

public class ShopGiftItem
{
    public int giftId;
    public int timeOrNum = 1;
    public bool showTimeOrNum;
    public int value;
    public int type = -1;
    //1男2女
    public int sex;
    /// <summary>
    /// Stores only id, type and sex, so timeOrNum stays 1, showTimeOrNum false and value 0 whatever
    /// is passed.
    /// </summary>
    public ShopGiftItem(int id, int _timeOrNum, int _showTimeOrNum, int _type, int _sex)
    {
        this.giftId = id;
        this.type = _type;
        this.sex = _sex;
    }
    public ShopGiftItem(int id, int _timeOrNum, bool _showTimeOrNum, int value, int _type, int _sex)
    {
        this.giftId = id;
        this.timeOrNum = _timeOrNum;
        this.showTimeOrNum = _showTimeOrNum;
        this.value = value;
        this.type = _type;
        this.sex = _sex;
    }
    /// <summary>
    /// Sets only m_templateId from giftId.
    /// </summary>
    public ItemTemplateInfo ConvertToItemTemplate()
    {
        ItemTemplateInfo itemInfo = new ItemTemplateInfo();
        itemInfo.m_templateId = this.giftId;

        return itemInfo;
    }

}

[TableFile(PK = "itemId")]
public class ShopGiftItemInfo : DUniqueInfo
{
    
    public int itemId;

    #region 拆分属性
    public bool hasParse = false;
    public string giftIdStr = string.Empty;
    public string timeOrNum = string.Empty;
    public string showTimeOrNum = string.Empty;
    public string value = string.Empty;
	public string typeStr = string.Empty;
	public string sexStr = string.Empty;
	#endregion
    
	#region 整体属性
	public List<ShopGiftItem> giftList = new List<ShopGiftItem>();
    public List<ShopGiftItem> giftListMale = new List<ShopGiftItem>();
    public List<ShopGiftItem> giftListFemale = new List<ShopGiftItem>();
	#endregion
    
	public ShopGiftItemInfo()
	{
        
	}

    /// <summary>
    /// Makes a new record for each row and leaves this instance unchanged; the records come back
    /// unparsed, with hasParse false and empty lists.
    /// </summary>
    public List<ShopGiftItemInfo> ParseDataInfo(TableData tableData)
    {
        List<ShopGiftItemInfo> list = new List<ShopGiftItemInfo>();

        for (int i = 0; i < tableData.RowCount; i++)
        {
            ShopGiftItemInfo info = new ShopGiftItemInfo();

            info.itemId = tableData.GetValue<int>(i, "itemId");
            info.giftIdStr = tableData.GetValue(i, "giftIdStr");
			info.sexStr = tableData.GetValue(i, "sexStr");
			info.typeStr = tableData.GetValue(i, "typeStr");
			info.showTimeOrNum = tableData.GetValue(i, "showTimeOrNum");
            info.timeOrNum = tableData.GetValue(i, "timeOrNum");
            info.value = tableData.GetValue(i, "value");

            list.Add(info);
        }

        return list;
    }

    /// <summary>
    /// Male and female get the record's own lists, so changing them changes the cached data; any
    /// other sex gets a fresh empty list.
    /// </summary>
    public List<ShopGiftItem> GetGiftListBySex(SexType sex)
    {
        if (sex == SexType.male)
        {
            return this.giftListMale;
        }
        else if (sex == SexType.female)
        {
            return this.giftListFemale;
        }
        else
        {
            return new List<ShopGiftItem>();
        }
    }
    public void Parse()
    {
        // Entries are matched by index i across these arrays, so each needs at least as many
        // entries as ids or indexing throws; extra entries are ignored, and int.Parse throws on
        // non-numeric text.
        string[] ids = this.giftIdStr.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
        string[] nums = timeOrNum.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
		string[] values = this.value.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
		string[] types = this.typeStr.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
		string[] sexs = this.sexStr.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);

		// Clearing first means a repeat call rebuilds the lists instead of appending to them.
		this.giftList.Clear();
        this.giftListMale.Clear();
        this.giftListFemale.Clear();
        for (int i = 0; i < ids.Length; i++)
        {
            var id = int.Parse(ids[i]);
            var giftTimeOrNum = int.Parse(nums[i]);
            // showTimeOrNum is never split, so the whole string is parsed as one number and the
            // same flag applies to every gift; "1" gives true.
            var needShowTimeOrNum = int.Parse(showTimeOrNum) == 1;
            var giftValue = int.Parse(values[i]);
            var giftType = int.Parse(types[i]);
            var giftSex = int.Parse(sexs[i]);
            ShopGiftItem item = new ShopGiftItem(id, giftTimeOrNum, needShowTimeOrNum, giftValue, giftType,giftSex);
            this.giftList.Add(item);

            // Sex 1 goes only to the male list, 2 only to the female list, and any other value,
            // such as 0, goes to both.
            if (giftSex != 2)
            {
                this.giftListMale.Add(item);
            }
            if (giftSex != 1)
            {
                this.giftListFemale.Add(item);
            }
        }
    }
}

public class ShopGiftConfig : Singleton<ShopGiftConfig>, IInit
{
	public Dictionary<int, ShopGiftItemInfo> allItemDic = new Dictionary<int, ShopGiftItemInfo>();
	
	public void Init()
	{
        allItemDic.Clear();
        List<ShopGiftItemInfo> itemConfig = TableReader.GetInfos<ShopGiftItemInfo>(null);
		for (int i = 0; i < itemConfig.Count; i++)
		{
            // Add throws on a duplicate itemId.
            allItemDic.Add(itemConfig[i].itemId, itemConfig[i]);
		}
	}

    public ShopGiftItemInfo GetItemById(int id)
    {
        ShopGiftItemInfo info = null;
        // An unknown id returns null.
        if (this.allItemDic.ContainsKey(id))
        {
            info = this.allItemDic[id];
            if (info.hasParse == false)
            {
                // The flag is set before Parse runs, so a record whose Parse throws stays marked
                // and is not parsed again.
                info.hasParse = true;
                info.Parse();
            }
        }
        return info;
    }
}
