/*
 * Pet skill rows keyed by skill id and level together, joined by PKFormat "{0},{1}". Skill 5 at
 * level 2 has key "5,2".
 */
using System.Collections.Generic;

[TableFile(PK = "skillId,skillLevel", PKFormat = "{0},{1}")]
public class PetSkillCfgVo : DUniqueInfo
{
	public int skillId;

	public string skillName;

	public int skill_type;

	public string skill_icon;

	public string system_scope;

	public int skillLevel;

	public int pro;

	public int value;

	public string description;

	/// <summary>
	/// Reads nine columns per row, in row order. Int columns use the typed GetValue and text
	/// columns the untyped form.
	/// </summary>
	public List<PetSkillCfgVo> ParseDataInfo(TableData tableData)
	{
		List<PetSkillCfgVo> list = new List<PetSkillCfgVo>();
		for (int i = 0; i < tableData.RowCount; i++)
		{
			PetSkillCfgVo petSkillCfgVo = new PetSkillCfgVo();
			petSkillCfgVo.skillId = tableData.GetValue<int>(i, "skillId");
			petSkillCfgVo.skillName = tableData.GetValue(i, "skillName");
			petSkillCfgVo.skill_type = tableData.GetValue<int>(i, "skill_type");
			petSkillCfgVo.skill_icon = tableData.GetValue(i, "skill_icon");
			petSkillCfgVo.system_scope = tableData.GetValue(i, "system_scope");
			petSkillCfgVo.skillLevel = tableData.GetValue<int>(i, "skillLevel");
			petSkillCfgVo.pro = tableData.GetValue<int>(i, "pro");
			petSkillCfgVo.value = tableData.GetValue<int>(i, "value");
			petSkillCfgVo.description = tableData.GetValue(i, "description");
			list.Add(petSkillCfgVo);
		}
		return list;
	}
}
