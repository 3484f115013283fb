//入会限制配置表属性
public class GuildRequirementVo {
	/// <summary>
	/// Config row for guild joining requirements; ValueId and Desc are read side by side.
	/// </summary>
	public int MainId;//Vip
	public int[] ValueId;//限制值
	public string[] Desc;//限制描述
}
