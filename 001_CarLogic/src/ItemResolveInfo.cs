using System.Collections.Generic;

[TableFile]
public class ItemResolveInfo : DUniqueInfo
{
	private string Items;

	/// <summary>
	/// Items is "templateId:count|templateId:count"; entries without a colon are skipped.
	/// </summary>
	public static Dictionary<ItemTemplateInfo, int> GetOutputItemTemplateInfos(int templateId)
	{
		Dictionary<ItemTemplateInfo, int> dictionary = new Dictionary<ItemTemplateInfo, int>();
		ItemResolveInfo info = TableReader.GetInfo<ItemResolveInfo>(templateId);
		if (info == null)
		{
			D.LogWarning("此物品没有配置分解表! ItemTemplateId: {0}", templateId);
			return dictionary;
		}
		string[] array = info.Items.Split('|');
		foreach (string text in array)
		{
			string[] array2 = text.Split(':');
			if (1 < array2.Length)
			{
				ItemTemplateInfo templateItemInfoByTemplateId = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(array2[0].ToInt32());
				// Unknown output templates are logged and left out rather than failing the whole
				// list.
				if (templateItemInfoByTemplateId == null)
				{
					D.LogWarning("分解表配置产出物品不存在! ItemTemplateId: {0}", array2[0]);
				}
				else
				{
					// A repeated template keeps the last count instead of summing.
					dictionary[templateItemInfoByTemplateId] = array2[1].ToInt32();
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Only Items is read here; other inherited fields stay unset.
	/// </summary>
	public List<ItemResolveInfo> ParseDataInfo(TableData tableData)
	{
		List<ItemResolveInfo> list = new List<ItemResolveInfo>();
		for (int i = 0; i < tableData.RowCount; i++)
		{
			ItemResolveInfo itemResolveInfo = new ItemResolveInfo();
			itemResolveInfo.Items = tableData.GetValue(i, "Items");
			list.Add(itemResolveInfo);
		}
		return list;
	}
}
