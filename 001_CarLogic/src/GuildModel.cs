/*
 * Keeps the guild feature's result callbacks on one shared object that is created lazily on first
 * use. Every callback starts as an empty lambda, so whichever code raises one can invoke it
 * without a null check, even when no screen has attached a handler. Handlers are attached by
 * assigning or adding to these public fields. Clear puts most of them back to empty lambdas, which
 * drops every handler attached so far. A few members are left out of that reset and keep their
 * values.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using GuildShop;
using NetModule;
using UnityEngine;

public class GuildModel
{
    private static GuildModel _instance = null;

    /// <summary>
    /// The object is built on the first read and then reused for every later read. Nothing here
    /// sets _instance back to null, so Clear is the only way to drop handlers between uses.
    /// </summary>
    public static GuildModel Instance
    {
        get { return _instance ?? (_instance = new GuildModel()); }
    }

    /// <summary>
    /// With the empty-lambda default, a handler added with += is combined with the no-op and both
    /// run. A handler set with = replaces whatever was there before, including handlers from other
    /// listeners.
    /// </summary>
    public Action<int, GuildVO> OnGetGuildInfoByIdReceive = (result, data) => { };
    public Action<int, GuildVO> OnGetGuildInfoByNameOrIdReceive = (result, data) => { };
    public Action<int, int, string> onCreateGuildResult = (result, guildId, guildName) => { };
    public Action<int, int, GuildShopTable> OnGetGuildShopListResult = (result, count, parm) => { };
    public Action<int, int, int, GuildShop.Item> OnButGuildShopItemResult = (result, leftPoint, index, item) => { };
    public Action<int, List<GuildVO>, List<int>> OnGetGuildsListRecommendReceive = (count, list, guildIdHasApplied) => { };
    public Action<int, int, List<GuildVO>, List<int>> OnGetGuildsListReceive = (count, myRank, list, guildIdHasApplied) => { };
    public Action<List<int>> OnGetGuildLogoListResult = (list) => { };
    public Action<int> OnCheckAvailResponse = (result) => { };
    public Action<int, int, bool> OnAddApplicantResult = (result, guildId, isJoinGuild) => { };
    public Action<int> OnRemoveGuildResult = (result) => { };
    public Action<int> OnTransferGuildResult = (result) => { };
    public Action<int> OnAddMemberResult = (result) => { };
    public Action<int> OnRemoveApplicantResult = (result) => { };
    public Action<int, List<GuildApplicantVO>> OnGetApplicantsResult = (count, list) => { };
    public Action<int> OnGetLevelConfigResult = (result) => { };
    public Action<int> OnUpgradGuildResult = (result) => { };
    public Action<int, GuildVO> OnGetGuildByCaptainNameResult = (count, guildVO) => { };
    public Action<int> OnRemoveGuildMemberResult = (result) => { };
    public Action<int> OnQuitGuildResult = (result) => { };
    public Action<int, int, List<GuildMemberVO>> OnGetGuildMemberListResult = (count, dismissStatus, list) => { };
    public Action<GuildMemberVO, int> OnGetGuildMemberResult = (memberInfo, result) => { };
    public Action<int> OnChangeMemberOfficialLevelResult = (result) => { };
    public Action<int, string> OnChangeGuildNameResult = (result, guildName) => { };
    public Action<int, string> OnChangeGuildMenifestoResult = (result, newMenifesto) => { };
    /// <summary>
    /// The lambda parameter names only label the values. Callers get them by position, as given in
    /// the Action type arguments.
    /// </summary>
    public Action<int> OnUpdateGuildInfo = (ret) => { };
    public Action<int, GuildMemberVO, GuildVO> OnGetGuildAndMemberInfoByIdResult = (result, guildMemberVo, guildVo) => { };
    public Action<int, int> OnQuickJoinResponse = (result, guildId) => { };
    public Action<int> OnBeRemovedByGuild = (guildId) => { };
    public Action<int> OnNewMsgResponse = (state) => { };
    /// <summary>
    /// Clear leaves this callback out, so any handler attached here survives a reset.
    /// </summary>
    public Action<int> OnNewMsgResponseMileage = (state) => { };
    /// <summary>
    /// Both counters start at -1. Clear does not reset them, so they keep their last values across
    /// a Clear.
    /// </summary>
    public int StatePointApply = -1;
    public int StatePointApplyMileage = -1;
    public Action<int, int> OnDonateInfoByIdResult = (useTime, time) => { };
    public Action<List<GuildDonationRecordVo>> OnDonateListOk = (list) => { };
    public Action<int, int> OnDoDonateOk = (ret, point) => { };
    public Action<List<GuildSkillRepsVo>> OnSkillsOk = (temp) => { };
    public Action<int, int, int, int> OnUpSkillOk = (ret, id, lvl, intergral) => { };
    public Action<List<GuildHistoryVo>, int> OnGetOperationRecord = (vo, result) => { };
    public Action<int, int> OnRecruitOk = (result, guildId) => { };
    public Action<int, int, int, string> OnAgreeInvite = (result, cdTime, guildId, guildName) => { };
    /// <summary>
    /// The default handler shows a success toast when result is 0. Any other value is cast to
    /// GuildErrorCode and passed to GuildErrorKey.HandleErrorKey. Clear never reassigns this field,
    /// so this default behaviour, or whatever replaced it, stays in place after Clear.
    /// </summary>
    public Action<int> OnSendInviteOk = (result) =>
    {
        if (result == 0)
        {
            Toast.MakeKeyText("Guild_Invitation_Send_Success");
        }
        else
        {
            GuildErrorKey.HandleErrorKey((GuildErrorCode)result);
        }
    };
    /// <summary>
    /// Like OnSendInviteOk, this callback is not part of Clear and keeps any handler attached to
    /// it.
    /// </summary>
    public Action<int> CaptainDismissBegin = (result) => { };
    /// <summary>
    /// These two callbacks take the raw NetPacket rather than parsed values, so every handler must
    /// read the packet itself.
    /// </summary>
    public Action<NetPacket> OnGetWeekTargetStatus = (pack) => { };
    public Action<NetPacket> SetWeekMilePointInfo = (pack) => { };
    public Action UpdateWeekMilePointInfo = () => { };
    /// <summary>
    /// This starts with an empty body. Nothing happens on invocation until a handler is assigned.
    /// </summary>
    public Action<int, int, int> ShowMakeSure = (flag, point, curPoint) =>
    {

    };

    /// <summary>
    /// Each listed callback gets a fresh empty lambda, which discards all handlers added with = or
    /// += in one step. OnNewMsgResponseMileage, OnSendInviteOk, CaptainDismissBegin,
    /// StatePointApply and StatePointApplyMileage are not touched. A screen that subscribed before
    /// Clear must subscribe again afterwards to keep getting results.
    /// </summary>
    public void Clear()
    {
        OnGetGuildInfoByIdReceive = (result, data) => { };
        OnGetGuildInfoByNameOrIdReceive = (result, data) => { };
        onCreateGuildResult = (result, guildId, guildName) => { };
        OnGetGuildShopListResult = (result, count, parm) => { };
        OnButGuildShopItemResult = (result, leftPoint, index, item) => { };
        OnGetGuildsListRecommendReceive = (count, list, guildIdHasApplied) => { };
        OnGetGuildsListReceive = (count, myRank, list, guildIdHasApplied) => { };
        OnGetGuildLogoListResult = (list) => { };
        OnCheckAvailResponse = (result) => { };
        OnAddApplicantResult = (result, guildId, isJoinGuild) => { };
        OnRemoveGuildResult = (result) => { };
        OnTransferGuildResult = (result) => { };
        OnAddMemberResult = (result) => { };
        OnRemoveApplicantResult = (result) => { };
        OnGetApplicantsResult = (count, list) => { };
        OnGetLevelConfigResult = (result) => { };
        OnUpgradGuildResult = (result) => { };
        OnGetGuildByCaptainNameResult = (count, guildVO) => { };
        OnRemoveGuildMemberResult = (result) => { };
        OnQuitGuildResult = (result) => { };
        OnGetGuildMemberListResult = (count, dismissCaptainStatus, list) => { };
        OnGetGuildMemberResult = (memberInfo, result) => { };
        OnChangeMemberOfficialLevelResult = (result) => { };
        OnChangeGuildNameResult = (result, guildName) => { };
        OnChangeGuildMenifestoResult = (result, newMenifesto) => { };
        OnUpdateGuildInfo = (ret) => { };
        OnGetGuildAndMemberInfoByIdResult = (result, guildMemberVo, guildVo) => { };
        OnQuickJoinResponse = (result, guildId) => { };
        OnBeRemovedByGuild = (guildId) => { };
        OnNewMsgResponse = (state) => { };
        OnDonateInfoByIdResult = (useTime, time) => { };
        OnDonateListOk = (list) => { };
        OnDoDonateOk = (ret, point) => { };
        OnSkillsOk = (temp) => { };
        OnUpSkillOk = (ret, id, lvl, intergral) => { };
        OnGetOperationRecord = (vo, result) => { };
        OnRecruitOk = (result, guildId) => { };
        OnAgreeInvite = (result, cdTime, guildId, guildName) => { };
        OnGetWeekTargetStatus = (pack) => { };
        SetWeekMilePointInfo = (pack) => { };
        UpdateWeekMilePointInfo = () => { };
        // After this line, invoking any reset callback does nothing until a new handler is
        // attached.
        ShowMakeSure = (flag, point, curPoint) => { };
    }
}
