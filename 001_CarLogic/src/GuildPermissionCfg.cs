using UnityEngine;

/// <summary>
/// Shows the rank name for OfficeLevel each time the object is enabled; needs a UILabel on the same
/// GameObject.
/// </summary>
public class GuildPermissionCfg : MonoBehaviour {
	public int OfficeLevel;

	public void OnEnable()
	{
		UILabel lbl = GetComponent<UILabel>();
		lbl.text = GetOfficialName(OfficeLevel);
	}

	/// <summary>
	/// 获取职位对象.
	/// </summary>
	/// <returns>The Official.</returns>
	/// <param name="level">Level.</param>
	public static GuildOfficialCfgVo GetCfgVo(int level){
		return TableReader.GetInfo<GuildOfficialCfgVo> (level);
	}

	/// <summary>
	/// 获取职位名.
	/// </summary>
	/// <returns>The official name.</returns>
	/// <param name="level">Level.</param>
	public static string GetOfficialName(int level){
		// A level with no row gives an empty string instead of a null, so labels can be assigned
		// directly.
		GuildOfficialCfgVo vo = GetCfgVo (level);
		if (vo == null) {
			return string.Empty;
		}
		return vo.Name;
	}

	/// <summary>
	/// 获取职位的权限描述.
	/// </summary>
	/// <returns>The official permission desc.</returns>
	/// <param name="level">Level.</param>
	public static string GetOfficialPermissionDesc(int level){
		var vo = GetCfgVo (level);
		if (vo == null) {
			return string.Empty;
		}

		// The table stores line breaks as a literal backslash followed by n; this turns them into
		// real newlines.
		return vo.Permission.Replace ("\\n", "\n");
	}

	/// <summary>
	/// 获取职位管理上限.
	/// </summary>
	/// <returns>The official count manage.</returns>
	/// <param name="level">Level.</param>
	public static int GetOfficialCountManage(int level){
		var vo = GetCfgVo (level);
		if (vo == null) {
			// A missing level yields a limit of 0, the same as a rank that may manage nobody.
			return 0;
		}
		return vo.CountManage;
	}
}
