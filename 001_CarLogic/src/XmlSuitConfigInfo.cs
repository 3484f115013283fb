/*
 * One row of the suit table keyed by SuitId, with one string field per column. ParseDataInfo turns
 * every row of a TableData into a new object, fetching each column by name. The instance it is
 * called on is neither read nor changed.
 */
using System.Collections.Generic;

/// <summary>
/// 服标信息数据类
/// </summary>
[TableFile(PK = "SuitId")]
public class XmlSuitConfigInfo : DUniqueInfo
{
	public string Suitid;
	public string Suithair;
	public string Suitface;
	public string Suithand;
	public string Suitubody;
	public string Suitlbody;
	public string Suitshoes;
	public string Suiteyes;
	public string Suitmouth;
	public string Suitback;
	public string Suithold;
	public string Suitcalf;
	public string Suitheadwear;
	public string Suitarm;
	public string Suitshoulder;
	public string Suitwaist;
	public string Suittail;
	public string Suiteffect;
	public string Suitpet;
	public string Suitfly; 
	/// <summary>
	/// The field name differs from its column, so the attribute maps it to "Suitfloat", the same
	/// column ParseDataInfo reads for it.
	/// </summary>
	[TableColumn(Name = "Suitfloat")]
	public string _Float;  
	public string Suitfoot;
	
	/// <summary>
	/// Returns one object per row in row order; a table with zero rows gives an empty list.
	/// </summary>
	public List<XmlSuitConfigInfo> ParseDataInfo(TableData tableData)
	{
		List<XmlSuitConfigInfo> sList = new List<XmlSuitConfigInfo>();
		for (int i = 0; i < tableData.RowCount; i++)
		{
			XmlSuitConfigInfo tmpSuitData = new XmlSuitConfigInfo();
			// Columns are fetched by exact name: the key column is "SuitId" even though the field
			// is spelled Suitid.
			tmpSuitData.Suitid = tableData.GetValue(i, "SuitId");
			tmpSuitData.Suithair = tableData.GetValue(i, "Suithair");
			tmpSuitData.Suitface = tableData.GetValue(i, "Suitface");
			tmpSuitData.Suithand = tableData.GetValue(i, "Suithand");
			tmpSuitData.Suitubody = tableData.GetValue(i, "Suitubody");
			tmpSuitData.Suitlbody = tableData.GetValue(i, "Suitlbody");
			tmpSuitData.Suitshoes = tableData.GetValue(i, "Suitshoes");
			tmpSuitData.Suiteyes = tableData.GetValue(i, "Suiteyes");
			tmpSuitData.Suitmouth = tableData.GetValue(i, "Suitmouth");
			tmpSuitData.Suitback = tableData.GetValue(i, "Suitback");
			tmpSuitData.Suithold = tableData.GetValue(i, "Suithold");
			tmpSuitData.Suitcalf = tableData.GetValue(i, "Suitcalf");
			tmpSuitData.Suitheadwear = tableData.GetValue(i, "Suitheadwear");
			tmpSuitData.Suitarm = tableData.GetValue(i, "Suitarm");
			tmpSuitData.Suitshoulder = tableData.GetValue(i, "Suitshoulder");
			tmpSuitData.Suitwaist = tableData.GetValue(i, "Suitwaist");
			tmpSuitData.Suittail = tableData.GetValue(i, "Suittail");
			tmpSuitData.Suiteffect = tableData.GetValue(i, "Suiteffect");
			tmpSuitData.Suitpet = tableData.GetValue(i, "Suitpet");
			tmpSuitData.Suitfly = tableData.GetValue(i, "Suitfly");
			tmpSuitData._Float = tableData.GetValue(i, "Suitfloat");
			tmpSuitData.Suitfoot = tableData.GetValue(i, "Suitfoot");

			sList.Add(tmpSuitData);
		}


		return sList;
	}

}
