using System.Collections.Generic;
using UnityEngine;

public class ZoneInfo : DUniqueInfo
{
	public string HostUrl;

	public string AmbushUrl;

	private static Dictionary<string, ZoneInfo> infos;

	/// <summary>
	/// Loads the zone list once; the "online" row is skipped unless in a release SDK build.
	/// </summary>
	private static void Init()
	{
		infos = new Dictionary<string, ZoneInfo>();
		TextAsset textAsset = Resources.Load<TextAsset>("Public/Xml/ZoneList");
		TableData tableData = TableData.LoadFromContent(textAsset.text);
		for (int i = 0; i < tableData.RowCount; i++)
		{
			string value = tableData.GetValue<string>(i, "Id");
			string value2 = tableData.GetValue<string>(i, "HostUrl");
			string value3 = tableData.GetValue<string>(i, "AmbushUrl");
			if (value.Equals("online") && !EnvUtil.IsReleaseSdk())
			{
				continue;
			}
			if (!string.IsNullOrEmpty(value))
			{
				ZoneInfo zoneInfo = new ZoneInfo
				{
					Id = value,
					HostUrl = value2,
					AmbushUrl = value3
				};
				infos[value] = zoneInfo;
			}
		}
		// Blank addresses fall back to the en_ASIA zone, so that row must exist and be loaded
		// first.
		ZoneInfo zoneInfo2 = Get(Languague.en_ASIA);
		foreach (KeyValuePair<string, ZoneInfo> info in infos)
		{
			ZoneInfo value4 = info.Value;
			if (string.IsNullOrEmpty(value4.HostUrl))
			{
				value4.HostUrl = zoneInfo2.HostUrl;
			}
			if (string.IsNullOrEmpty(value4.AmbushUrl))
			{
				value4.AmbushUrl = zoneInfo2.AmbushUrl;
			}
		}
	}

	/// <summary>
	/// Unknown zones show an error box and return null in release builds; other builds fall back to
	/// "default".
	/// </summary>
	public static ZoneInfo Get(Languague lang)
	{
		string key = lang.ToString();
		if (infos == null)
		{
			Init();
		}
		if (infos.ContainsKey(key))
		{
			return infos[key];
		}
		if (EnvUtil.IsReleaseSdk())
		{
			string text = $"没有找到ZoneId为{key}的埋点地址配置!";
			D.LogError(text);
			MsgBox.Show(text, MsgBoxType.OK_ONLY, null);
			return null;
		}
		return infos["default"];
	}
}
