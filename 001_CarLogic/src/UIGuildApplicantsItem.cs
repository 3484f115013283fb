/*
 * A row view for one guild applicant. UIContent fills in the avatar, name, level, season icon and
 * last-login text from the applicant record, and styles the name and background differently for
 * SVIP players. The parent list calls OnSelected with the row's selection state.
 */
using UnityEngine;

public class UIGuildApplicantsItem : MonoBehaviour
{
    public GameObject RootBtns;
    public UIEventListener BtnAgree;
    public UIEventListener BtnReject;
    public UITexture TextureHead;
    public UILabel LblName;
    public UILabel LblLevel;
    public UISprite SprSeasonIntergral;
    public UISprite SprSvip;
    public UISprite SpriteBackground;
    public UILabel LblLastLogin;

    public Color ColorOnLine;
    public Color ColorOffLine;
    /// <summary>
    /// Keeps the record last passed to UIContent.
    /// </summary>
    GuildApplicantVO GuildApplicant;

    #region interface

    public void UIContent(GuildApplicantVO applicant)
    {
        AvatarUtil.GetAvatarTexture(applicant.player_id, applicant.avatar, (SexType)applicant.player_sex, TextureHead, miniPictrue: true);
        GuildApplicant = applicant;
        LblName.text = applicant.player_name;

        // Both branches set the name colour, the SVIP icon visibility and the background, so a
        // recycled row never keeps the previous applicant's styling.
        if (SvipData.isSvip(applicant.player_svipGrade,applicant.player_svipLevel))
        {
            LblName.color = SvipData.SvipNameColor();
            SprSvip.gameObject.SetActive(true);
            SprSvip.spriteName = SvipData.svipIcon(applicant.player_svipGrade, applicant.player_svipLevel);
            SpriteBackground.spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal3";
        }
        else
        {
            SprSvip.gameObject.SetActive(false);
            SpriteBackground.spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal";
            LblName.color = Color.white;
        }
        LblLevel.text = applicant.player_level.ToString();
        SprSeasonIntergral.spriteName = GuildDefine.GetChampionSeasonIconName(applicant.qualifyRank);
        LblLastLogin.text = GuildDefine.GetLastLoginInfoSeconds(applicant.last_login);
        // A negative last_login gets the online colour, and zero or above gets the offline colour.
        LblLastLogin.color = applicant.last_login < 0 ? ColorOnLine : ColorOffLine;
    }

    public void OnSelected(bool  isSelected)
    {
    }

    #endregion
}
