/*
 * Answers when a system unlocks, from rows giving a required player level and opened driver level.
 * It also walks the rows in table order to find the next unlock.
 */
using System.Collections.Generic;

[TableFile]
public class UnlockLimitInfo : DUniqueInfo
{
	public int PlayerLevel;

	public DriverLevelType OpenedDriverLevel;

	public string Title;

	public string PreTitle;

	public string SpriteName;

	public static int GetEnablePlayerLevel(SystemLimitType type)
	{
		// Looks up by the enum value itself, and a row that isn't found means level 1.
		UnlockLimitInfo info = TableReader.GetInfo<UnlockLimitInfo>(type);
		return (info != null) ? info.PlayerLevel : 1;
	}

	public static bool IsSystemEnable(SystemLimitType type)
	{
		// This lookup keys by the enum's name. If no row is found, or IsOpenNewFeature is off, the
		// system stays enabled.
		UnlockLimitInfo info = TableReader.GetInfo<UnlockLimitInfo>(type.ToString());
		if (info == null)
		{
			return true;
		}
		if (!GlobalConfig.IsOpenNewFeature)
		{
			return true;
		}
		if ((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level < info.PlayerLevel)
		{
			return false;
		}
		if ((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel < (int)info.OpenedDriverLevel)
		{
			return false;
		}
		return true;
	}

	public static UnlockLimitInfo FindByPlayerLevel(int playerLevel)
	{
		List<UnlockLimitInfo> infos = TableReader.GetInfos<UnlockLimitInfo>((UnlockLimitInfo info) => info.PlayerLevel == playerLevel);
		if (infos == null || infos.Count == 0)
		{
			return null;
		}
		return infos[0];
	}

	public static UnlockLimitInfo FindNextByPlayerLevel(int playerLevel)
	{
		List<UnlockLimitInfo> infos = TableReader.GetInfos<UnlockLimitInfo>(null);
		foreach (UnlockLimitInfo info in infos)
		{
			// Returns the first row in table order whose level is above playerLevel. That is the
			// nearest one only if the table is sorted by level.
			if (info.PlayerLevel > playerLevel)
			{
				return info;
			}
		}
		return null;
	}

	public UnlockLimitInfo Next()
	{
		List<UnlockLimitInfo> infos = TableReader.GetInfos<UnlockLimitInfo>(null);
		UnlockLimitInfo prev = null;
		foreach (UnlockLimitInfo info in infos)
		{
			// Matches this object by reference, returning the row after it in table order. Returns
			// null when this row is last or not in the table.
			if (prev == this)
			{
				return info;
			}
			prev = info;
		}
		return null;
	}
}
