/*
 * Displays one guild row: InitUI stores a GuildVO, writes its labels, then sets visibility from
 * the rank, the applied flag and whether the row is the player's own guild. OnSelected toggles the
 * highlight, which Awake hides.
 */
using UnityEngine;
using CarRaceGlobal;

public class UIGuildRankingItem : MonoBehaviour
{
    public UISprite SprRank;
    public UILabel LblRank;
    public UIGuildLogo GuildLogo;
    public UILabel LblGuildName;
    public UILabel LblGuildId;
    public UILabel LblLevel;
    public UILabel LblMemCount;
    public UILabel LblLiveness;
    public GameObject GoHasApply;
    public UISprite SprSelected;
    public GameObject GoBgNormal;
    public GameObject GoBgMe;

    GuildVO guildVo;

    public void Awake()
    {
        SprSelected.gameObject.SetActive(false);
    }
    
    public void InitUI(GuildVO guildVo, bool hasApplied)
    {
        this.guildVo = guildVo;
        UIContent();
        UIVisable(hasApplied);
    }

	public void OnSelected(bool isSelected)
	{
		SprSelected.gameObject.SetActive(isSelected);
	}

    void UIContent()
    {
        // Ranks above 3 show as text and ranks 1 to 3 use a sprite, e.g. rank 2 gives
        // "Common_2ST_Background_Normal"; rank -2 shows neither.
        LblRank.text = guildVo.guild_rank > 3 ? guildVo.guild_rank.ToString() : string.Empty;
        SprRank.spriteName = "Common_" + guildVo.guild_rank + "ST_Background_Normal";
        GuildLogo.SetUI(guildVo.guild_logo, 0.6f);
        LblGuildName.text = guildVo.guild_name;
        LblGuildId.text = "ID:" + guildVo.guild_id.ToString();
        LblLevel.text = guildVo.guild_level.ToString();
        LblMemCount.text = guildVo.guild_member_count + "/" + guildVo.member_max;
        LblLiveness.text = guildVo.IntegralRecent.ToString();
    }

    void UIVisable(bool hasApplied)
    {
        GoHasApply.SetActive(hasApplied);
        SprRank.gameObject.SetActive(guildVo.guild_rank > 0 && guildVo.guild_rank <= 3);

		int curGuildId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildID;
		// The player's own guild gets the alternate background.
		GoBgNormal.SetActive(guildVo.guild_id != curGuildId);
		GoBgMe.SetActive(guildVo.guild_id == curGuildId);
    }
}
