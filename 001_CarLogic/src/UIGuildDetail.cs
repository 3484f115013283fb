/*
 * Shows a read-only view of one guild together with a paged list of its members. Show stores the
 * record and activates the panel; OnEnable fills the labels from the record, clears the member
 * list and requests the first page of 20. Each reply adds its members to ListMemberVo, grows the
 * wrap table and sets the captain label from the list. When the table binds the last row of a full
 * page, the next page is requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGuildDetail : MonoBehaviour
{
    #region UIComponent

    public UILabel LblGuildName;
    public UILabel LblCaptainName;
    public UILabel LblGuildId;
    public UILabel LblLevel;
    public UILabel LblMemCount;
    public UILabel LblLiveness;
    public UILabel LblIntegral;
    public UILabel LblMenifesto;
    public UILabel LblCondition;
    public GameObject RootTween;
    public UIEventNotify BtnClose;
    public UIGuildLogo GuildLogo;
    public UISprite SprLogoBg;
    public UISprite SprLogoFg;
    public UIWrapTable WrapTable;

    #endregion

    /// <summary>
    /// Holds the members from every page received so far. It is recreated each time the panel is
    /// enabled, so members never carry over from an earlier guild.
    /// </summary>
    private List<GuildMemberVO> ListMemberVo;

    private GuildVO GuildVo;
    public void Show(GuildVO guildvo)
    {
        GuildVo = guildvo;
        gameObject.SetActive(true);
    }

    #region Click

    private void Awake()
    {
        // Connects the wrap table's row binding to OnItemChange once, for the whole life of the
        // panel.
        WrapTable.OnItemChange = OnItemChange;
        BtnClose.onClick = new EventDelegate(OnClickBtnClose);
    }

    void OnEnable()
    {
        UIContent();
        ListMemberVo = new List<GuildMemberVO>();
        WrapTable.ItemCount = 0;
        UIGuildScene.Instance.GenerateBgMsgbox(transform);
        UIHelper.PingPongShow(transform, () => { });
        // The first request uses the arguments 1 and 20; OnItemChange repeats this pattern with
        // ItemCount + 1 and 20 for later pages.
        GuildSendData.GetMemberList(GuildVo.guild_id, 1, 20, 0);
        GuildModel.Instance.OnGetGuildMemberListResult -= GetGuildMemberList;
        GuildModel.Instance.OnGetGuildMemberListResult += GetGuildMemberList;
        Loading.ShowSimple();
    }

    private int indexSelected = -1;
    void OnDisable()
    {
        indexSelected = -1;
        GuildModel.Instance.OnGetGuildMemberListResult -= GetGuildMemberList;
    }

    /// <summary>
    /// A reply with count 0 only dismisses the spinner. Otherwise the captain label is replaced by
    /// the first member that GuildDefine.IsCaptain accepts.
    /// </summary>
    private void GetGuildMemberList(int count, int dismissStatus, List<GuildMemberVO> listMemberVo)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnGetGuildMemberListResult -= GetGuildMemberList;
        if (count > 0)
        {
            ListMemberVo.AddRange(listMemberVo);
            if (WrapTable.ItemCount != ListMemberVo.Count)
            {
                WrapTable.ItemCount = ListMemberVo.Count;
            }
            //设置团长
            GuildMemberVO captain = Array.Find(ListMemberVo.ToArray(), GuildDefine.IsCaptain);
            if (captain != null)
            {
                LblCaptainName.text = captain.player_name;
            }
        }
    }

    #endregion

    #region UI

    private void UIContent()
    {
        GuildLogo.SetUI(GuildVo.guild_logo, 0.5f);
        SprLogoBg.MakePixelPerfect();
        SprLogoFg.MakePixelPerfect();
        LblGuildName.text = GuildVo.guild_name;
        LblCaptainName.text = GuildVo.guild_captain;
        LblGuildId.text = GuildVo.guild_id.ToString();
        LblLevel.text = GuildVo.guild_level.ToString();
        LblMemCount.text = GuildVo.guild_member_count + "/" + GuildVo.member_max;
        LblLiveness.text = GuildVo.IntegralRecent.ToString();
        LblIntegral.text = GuildVo.guild_integral.ToString();
        LblMenifesto.text = GuildVo.guild_desc;
        LblCondition.text = GuildDefine.GetRequirementString(GuildVo);
    }

    private void OnItemChange(int index, Transform t)
    {
        var ph = t.Find<UITexture>("PlayerHead");
        var lp = t.Find<UILabel>("LabelPlayerName");
        var lo = t.Find<UILabel>("LabelOfficial");
        var si = t.Find<UISprite>("SpriteSeasonIntegral");
        var ll = t.Find<UILabel>("LabelLastLogin");
        var ss = t.Find<GameObject>("SpriteSelected");
        var sv = t.Find<UISprite>("SpriteSvip");
        var bg = t.Find<UISprite>("SpriteBg");
        // Rows are looked up by index in ListMemberVo, so the table's ItemCount must never be
        // larger than the list.
        GuildMemberVO mvo = ListMemberVo[index];
        AvatarUtil.GetAvatarTexture(mvo.player_id, mvo.avatar, (SexType)mvo.player_sex, ph);
        lp.text = mvo.player_name;
        if (SvipData.isSvip(mvo.svipGrade,mvo.svipLevel))
        {
            lp.color = SvipData.SvipNameColor();
            sv.gameObject.SetActive(true);
            sv.spriteName = SvipData.svipIcon(mvo.svipGrade, mvo.svipLevel);
            bg.spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal3";
        }
        else
        {
            sv.gameObject.SetActive(false);
            bg.spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal";
            lp.color = Color.white;
        }
        lo.text = GuildDefine.GetOfficialLevel(mvo.office_level);
        si.spriteName = GuildDefine.GetChampionSeasonIconName(mvo.qualifyRank);
        ll.text = GuildDefine.GetLastLoginInfoHours(mvo.member_status);
        ll.color = mvo.LastLoginColor();
        int totalCount = WrapTable.ItemCount;
        // Example: after the first page the table holds 20 rows. Binding index 19 gives 19 + 1 ==
        // 20 and 20 % 20 == 0, so the request starts at 21. A total of 35 rows fails the modulo
        // test, so no further page is requested.
        if (index > 0 && index + 1 == totalCount && totalCount % 20 == 0)
        {
            GuildSendData.GetMemberList(GuildVo.guild_id, WrapTable.ItemCount + 1, 20, 0);
            GuildModel.Instance.OnGetGuildMemberListResult -= GetGuildMemberList;
            GuildModel.Instance.OnGetGuildMemberListResult += GetGuildMemberList;
            Loading.ShowSimple();
        }
    }

    #endregion

    #region Click

    private void OnClickBtnClose()
    {
        PlayHideTween();
    }

    public void Hide()
    {
        PlayHideTween();
    }

    /// <summary>
    /// Hiding only deactivates the object; OnDisable then removes the member-list handler.
    /// </summary>
    private void PlayHideTween()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
