/*
 * Holds one row of the guild skill config table; ParseDataInfo turns every row of a TableData into
 * a new list of these objects. The instance it is called on is not modified, so any instance can
 * serve as the parser.
 */
using System.Collections.Generic;


//公会技能配置表属性
[TableFile]
public class GuildSkillVo : DBaseInfo {
	public int skill_id = -1;
	public string skill_name = string.Empty;
	public string skill_describe = string.Empty;
	public int skill_level = -1;
	public float show_add = -1f;
	public int score_needed = -1;
	public int guild_level_needed = -1;
	public string skill_icon = string.Empty;

	/// <summary>
	/// 解析表数据.
	/// </summary>
	/// <returns>The data info.</returns>
	/// <param name="tableData">Table data.</param>
	public List<GuildSkillVo> ParseDataInfo(TableData tableData){
		List<GuildSkillVo> list = new List<GuildSkillVo> ();
		// Each row gets a fresh object, with columns read by name: numeric ones through typed
		// GetValue and strings through the untyped overload.
		for (int row = 0; row < tableData.RowCount; row++) {
			GuildSkillVo vo = new GuildSkillVo ();
			vo.skill_id = tableData.GetValue<int> (row, "skill_id");
			vo.skill_name = tableData.GetValue (row, "skill_name");
			vo.skill_describe = tableData.GetValue (row, "skill_describe");
			vo.skill_level = tableData.GetValue<int> (row, "skill_level");
			vo.show_add = tableData.GetValue<float> (row, "show_add");
			vo.score_needed = tableData.GetValue<int> (row, "score_needed");
			vo.guild_level_needed = tableData.GetValue<int> (row, "guild_level_needed");
			vo.skill_icon = tableData.GetValue (row, "skill_icon");
			list.Add (vo);
		}
		return list;
	}
}
