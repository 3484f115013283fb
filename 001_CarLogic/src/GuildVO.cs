//公会信息
public class GuildVO {
	public int guild_id = -1;
	public string guild_name = string.Empty;
	public string guild_desc = string.Empty;
	public int guild_level = -1;
	public string guild_captain = string.Empty;
	public int guild_logo = -1;
	public int guild_member_count = -1;
	public int guild_integral = -1;
	public int guild_rank = -1;
	public int IntegralRecent = -1;
	/// <summary>
	/// member_max and the apply_ fields have no initializer and start at 0, unlike the -1 defaults
	/// above.
	/// </summary>
	public int member_max;
	public int apply_open;
	public int apply_driving;
	public int apply_ranking;
	public int apply_role_lvl;
	public int apply_quality;
}
