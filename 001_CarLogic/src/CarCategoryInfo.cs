/*
 * Maps each row of a table keyed by carId to a car id and a category number.
 */
using System.Collections.Generic;

[TableFile(PK = "carId")]
public class CarCategoryInfo : DUniqueInfo
{
	public int carId;

	public int category;

	/// <summary>
	/// Builds one object per table row, in row order, reading carId and category as ints. An empty
	/// table gives an empty list.
	/// </summary>
	public List<CarCategoryInfo> ParseDataInfo(TableData tableData)
	{
		List<CarCategoryInfo> list = new List<CarCategoryInfo>();
		for (int i = 0; i < tableData.RowCount; i++)
		{
			CarCategoryInfo carCategoryInfo = new CarCategoryInfo();
			carCategoryInfo.carId = tableData.GetValue<int>(i, "carId");
			carCategoryInfo.category = tableData.GetValue<int>(i, "category");
			list.Add(carCategoryInfo);
		}
		return list;
	}
}
