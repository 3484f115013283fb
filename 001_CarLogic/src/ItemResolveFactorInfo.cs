/*
 * Looks up a resolve factor by an end-time id. If there is no exact row, it falls back to the row
 * with the largest nonzero id not above that end time, and to 0 when no row fits.
 */
using System;
using System.Collections.Generic;

[TableFile]
public class ItemResolveFactorInfo : DUniqueInfo
{
	public float Factor;

	public static float GetFactorByEndTime(int endTime)
	{
		ItemResolveFactorInfo info = TableReader.GetInfo<ItemResolveFactorInfo>(endTime);
		if (info == null)
		{
			if (endTime != 0)
			{
				// The fallback runs only for a nonzero endTime. With ids 1, 7 and 30 and endTime
				// 10, row 7's factor is returned and an error is still logged.
				info = TryGetFactorInfoNearly(endTime);
				if (info != null)
				{
					D.LogError("没有找到ItemResolveFactor表Id为{0}的记录, 返回最接近的配置: {1}", endTime, info.Id);
					return info.Factor;
				}
			}
			D.LogError("没有找到ItemResolveFactor表Id为{0}的记录, 返回0", endTime);
			return 0f;
		}
		return info.Factor;
	}

	private static ItemResolveFactorInfo TryGetFactorInfoNearly(int endTime)
	{
		D.Log("非永久物品智能搜索最接近的ItemResolveFactor.Id, endTime: {0}", endTime);
		ItemResolveFactorInfo prev = null;
		List<ItemResolveFactorInfo> infos = TableReader.GetInfos<ItemResolveFactorInfo>(null);
		// Sorting ascending lets the loop stop at the first id above endTime. Zero ids are
		// skipped, so an endTime below every nonzero id yields null.
		infos.Sort(SortByIdAscending);
		foreach (ItemResolveFactorInfo info in infos)
		{
			if (info.IdInt == 0)
			{
				continue;
			}
			if (info.IdInt <= endTime)
			{
				prev = info;
			}
			if (info.IdInt > endTime)
			{
				break;
			}
		}
		return prev;
	}

	private static int SortByIdAscending(ItemResolveFactorInfo x, ItemResolveFactorInfo y)
	{
		return x.IdInt.CompareTo(y.IdInt);
	}
}
