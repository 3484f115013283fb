/*
 * Loads zone rows from a text resource on the first Get and maps each zone id to host and ambush
 * addresses. Blank addresses are filled from the en_ASIA zone. Get turns a language into a zone id
 * and, outside the release SDK, falls back to the "default" row when that id isn't found.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZoneInfo : DUniqueInfo
{
	public string HostUrl;

	public string AmbushUrl;

	private static Dictionary<string, ZoneInfo> infos;

	private static void Init()
	{
		// Assigned first so that the Get call below sees a non-null map and doesn't run Init
		// again.
		infos = new Dictionary<string, ZoneInfo>();
		TextAsset textAsset = Resources.Load<TextAsset>("Public/Xml/ZoneList");
		TableData tableData = TableData.LoadFromContent(textAsset.text);
		for (int i = 0; i < tableData.RowCount; i++)
		{
			string zoneId = tableData.GetValue<string>(i, "Id");
			string hostUrl = tableData.GetValue<string>(i, "HostUrl");
			string ambushUrl = tableData.GetValue<string>(i, "AmbushUrl");
			// The "online" row is kept only in the release SDK. Rows with an empty Id are dropped,
			// and a repeated Id replaces the earlier row.
			if (zoneId.Equals("online") && !EnvUtil.IsReleaseSdk())
			{
				continue;
			}
			if (!string.IsNullOrEmpty(zoneId))
			{
				ZoneInfo zoneInfo = new ZoneInfo
				{
					Id = zoneId,
					HostUrl = hostUrl,
					AmbushUrl = ambushUrl
				};
				infos[zoneId] = zoneInfo;
			}
		}
		// Blank addresses fall back to the en_ASIA zone, so that row must exist and be loaded
		// first.
		ZoneInfo fallbackZone = Get(Languague.en_ASIA);
		foreach (KeyValuePair<string, ZoneInfo> info in infos)
		{
			ZoneInfo zone = info.Value;
			if (string.IsNullOrEmpty(zone.HostUrl))
			{
				zone.HostUrl = fallbackZone.HostUrl;
			}
			if (string.IsNullOrEmpty(zone.AmbushUrl))
			{
				zone.AmbushUrl = fallbackZone.AmbushUrl;
			}
		}
	}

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
		// In the release SDK, an unknown zone is reported in the log and in a message box, and
		// null is returned. Otherwise the "default" row is returned.
		if (EnvUtil.IsReleaseSdk())
		{
			string message = $"没有找到ZoneId为{key}的埋点地址配置!";
			D.LogError(message);
			MsgBox.Show(message, MsgBoxType.OK_ONLY, null);
			return null;
		}
		return infos["default"];
	}
}
