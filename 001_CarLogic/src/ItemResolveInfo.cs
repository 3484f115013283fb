/*
 * Turns an item's resolve row into a map from output item templates to counts. Items holds entries
 * such as "1001:2|1002:5", split on '|' and then on ':'. The first part is a template id and the
 * second a count; output templates that can't be found are logged and left out.
 */
using System.Collections.Generic;

[TableFile]
public class ItemResolveInfo : DUniqueInfo
{
	private string Items;

	public static Dictionary<ItemTemplateInfo, int> GetOutputItemTemplateInfos(int templateId)
	{
		Dictionary<ItemTemplateInfo, int> outputCounts = new Dictionary<ItemTemplateInfo, int>();
		ItemResolveInfo info = TableReader.GetInfo<ItemResolveInfo>(templateId);
		if (info == null)
		{
			D.LogWarning("此物品没有配置分解表! ItemTemplateId: {0}", templateId);
			return outputCounts;
		}
		string[] itemEntries = info.Items.Split('|');
		foreach (string itemEntry in itemEntries)
		{
			string[] parts = itemEntry.Split(':');
			// Entries without a ':' are skipped, and a repeated template id overwrites the earlier
			// count.
			if (1 < parts.Length)
			{
				ItemTemplateInfo outputTemplate = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(parts[0].ToInt32());
				if (outputTemplate == null)
				{
					D.LogWarning("分解表配置产出物品不存在! ItemTemplateId: {0}", parts[0]);
				}
				else
				{
					outputCounts[outputTemplate] = parts[1].ToInt32();
				}
			}
		}
		return outputCounts;
	}

	/// <summary>
	/// Fills only Items from each row, one object per row.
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
