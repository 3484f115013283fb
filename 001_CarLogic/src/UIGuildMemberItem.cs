/*
 * Renders one row of the guild member list from a GuildMemberVO: avatar, name with SVIP styling,
 * office, level, integral totals, season rank icon, last login and VIP badge. UIVisable then picks
 * the own-row or normal background and decides whether the dismiss-captain button shows. The
 * button's label flips when the dismissal dialog reports back.
 */
using UnityEngine;
using CarRaceGlobal;
using DG.Tweening;

public class UIGuildMemberItem : MonoBehaviour
{
	public UITexture TextureHead;
	public UILabel LblName;
	public UILabel LblOfficial;
	public UILabel LblLevel;
	public UILabel LblIntegralAll;
	public UILabel LblIntegralRecently;
	public UISprite SprSeasonIntegral;
	public UISprite SprSvip;
	public UILabel LblLastLogin;
	public UILabel LblVIP;
	public GameObject VIP;
	public GameObject GoSprSelected;
	public GameObject GoLblSeasonNotOpen;
	public UIEventNotify Notify;
	public GameObject GoBgNormal;
	public GameObject GoBgMe;
	public GameObject BtnDismissCaptain;
	public UILabel LblDismissCaptain;

	private GuildMemberVO memberInfo;
	bool isPlayerSelf = false;

	public void Awake()
	{
		GoSprSelected.SetActive(false);
		// VIP is replaced with the VIP label's parent, the same object that the VIP icon helper
		// receives.
		VIP = LblVIP.parent.gameObject;
	}

	public void UIContent(GuildMemberVO memberVo, int dismissCaptainStatus)
	{
		this.memberInfo = memberVo;
		AvatarUtil.GetAvatarTexture(memberInfo.player_id, memberInfo.avatar, (SexType)memberInfo.player_sex, TextureHead);
		LblName.text = memberVo.player_name;

		// SVIP members get a different row background, name color and icon. The else branch
		// restores all three, so a reused row drops earlier SVIP styling.
		if (SvipData.isSvip(memberVo.svipGrade, memberVo.svipLevel))
		{
			LblName.color = SvipData.SvipNameColor();
			GoBgNormal.GetComponent<UISprite>().spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal3";
			SprSvip.gameObject.SetActive(true);
			SprSvip.spriteName = SvipData.svipIcon(memberVo.svipGrade, memberVo.svipLevel);
		}
		else
		{
			GoBgNormal.GetComponent<UISprite>().spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal";
			SprSvip.gameObject.SetActive(false);
			LblName.color = Color.white;
		}

		LblOfficial.text = "(" + GuildDefine.GetOfficialLevel(memberVo.office_level) + ")";
		LblLevel.text = "LV." + memberVo.player_level;
		LblIntegralAll.text = memberInfo.member_integral.ToString();
		LblIntegralRecently.text = memberInfo.IntegralRecently.ToString();
		SprSeasonIntegral.spriteName = GuildDefine.GetChampionSeasonIconName(memberInfo.qualifyRank);
		LblLastLogin.color = memberVo.LastLoginColor();
		LblLastLogin.text = GuildDefine.GetLastLoginInfoHours(memberVo.member_status);
		VIP.SetActive(memberInfo.vipLevel > 0);
		Vip_Util.SetVipICon(LblVIP.transform.parent.gameObject, LblVIP, memberInfo.vipLevel);

		// A status of exactly 1 shows one text and any other status shows the other. The callback
		// below uses the same pair and gives the status-1 text when isApplied is false.
		LblDismissCaptain.text = dismissCaptainStatus == 1 ? UIText.Str("罢免") : UIText.Str("查看");
	}

	public void UIVisable(int dismissCaptainStatus)
	{
		var memberId = memberInfo.player_id;
		var playerId = GlobalData.Instance.PlayerInfo.PlayerId;
		GoBgNormal.SetActive(memberId != playerId);
		GoBgMe.SetActive(memberId == playerId);

		// The button needs a positive status and a captain in this row.
		BtnDismissCaptain.SetActive(dismissCaptainStatus > 0 && GuildDefine.IsCaptain(memberInfo));
	}

	public void OnSelected(bool isSelected)
	{
		GoSprSelected.SetActive(isSelected);
	}

	public void OnClickDismissCaptain()
	{
		UIGuildScene.Instance.OpenGuildDismissCaptain((isApplied) => {
			LblDismissCaptain.text = isApplied ? UIText.Str("查看") : UIText.Str("罢免");
		});
	}
}
