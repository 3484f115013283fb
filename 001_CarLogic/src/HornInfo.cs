/*
 * Holds horn table rows and parses the typeface column into a label's font size and hex color. A
 * typeface such as "24:#FF8800" gives size 24 and color FF8800. When the text doesn't match a
 * pattern, an error is logged and a default is returned instead.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Globalization;

[TableFile]
public class HornInfo : DBaseInfo
{
	[TableColumn(Name = "item_Id")]
	public int itemId;

	[TableColumn(Name = "hornType")]
	public int hornType;

	[TableColumn(Name = "permission")]
	public int permission;

	[TableColumn(Name = "content")]
	public int content;

	[TableColumn(Name = "minTime")]
	public float minTime;

	[TableColumn(Name = "maxTime")]
	public float maxTime;

	[TableColumn(Name = "background")]
	public string background;

	[TableColumn(Name = "typeface")]
	public string typeface;

	[TableColumn(Name = "effects")]
	public string effects;

	[TableColumn(Name = "msgBg")]
	public string msgBg;

	[TableColumn(Name = "currencyType")]
	public int currencyType;

	[TableColumn(Name = "currencyNum")]
	public int currencyNum;

	public static HornInfo GetById(int id)
	{
		// Returns the first row whose itemId equals id, searched by column rather than looked up
		// by primary key.
		return TableReader.GetInfos<HornInfo>((HornInfo info) => info.itemId == id).First();
	}

	public string GetLabelHexColor()
	{
		string pattern = ":#([0-9a-fA-F]{6})";
		if (!Regex.IsMatch(typeface, pattern))
		{
			D.LogError("喇叭表颜色字段解析错误。id : " + itemId + "   字段： " + typeface);
			return "FFFFFF";
		}
		// Group 1 is the six hex digits after the first ":#" match, without the '#'. A mismatch
		// returns "FFFFFF".
		return Regex.Match(typeface, pattern).Groups[1].Value;
	}

	public Color GetLabelColor()
	{
		string pattern = ":#([0-9a-fA-F]{6})";
		if (!Regex.IsMatch(typeface, pattern))
		{
			D.LogError("喇叭表颜色字段解析错误。id : " + itemId + "   字段： " + typeface);
			return Color.white;
		}
		string value = Regex.Match(typeface, pattern).Groups[1].Value;
		// Each pair of hex digits becomes one channel, so "FF8800" gives 255, 136, 0, with alpha
		// fixed at 255.
		byte r = byte.Parse(value.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(value.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(value.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, byte.MaxValue);
	}

	public int GetLabelSize()
	{
		// Takes only the two digits directly before ":#", so a one-digit size fails the match and
		// 20 is returned.
		string pattern = "([0-9]{2}):#";
		if (!Regex.IsMatch(typeface, pattern))
		{
			D.LogError("喇叭表字体大小字段解析错误。id : " + itemId + "   字段： " + typeface);
			return 20;
		}
		string value = Regex.Match(typeface, pattern).Groups[1].Value;
		return int.Parse(value);
	}
}
