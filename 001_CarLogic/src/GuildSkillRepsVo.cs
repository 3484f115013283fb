//公会技能等级信息
public class GuildSkillRepsVo {
	/// <summary>
	/// Both fields stay -1 until set, so -1 means no skill or level received.
	/// </summary>
	public int id = -1;//技能id
	public int lvl = -1;//技能等级
}
