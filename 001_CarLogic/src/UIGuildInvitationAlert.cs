/*
 * Shows a guild invitation alert only when the player has no guild, TipManager.IsRuningFocus() is
 * false, the guild system is open, the phone keyboard is hidden and the parent scene is not Cops.
 * After that, the base class runs its own checks and builds the alert. Accepting sends the agree
 * request, listens for its result and closes the alert at once. GuildInvitationAlertData supplies
 * the inviter name, the description formatted with the guild name, and the object name the alert
 * is found by.
 */
using System;
using UnityEngine;

/// <summary>
/// 车队邀请弹窗
/// </summary>
public class UIGuildInvitationAlert : UIInvitationAlert
{
    // 弹窗
    public static void PopUp(GuildInvitationAlertData data, FriendListType source)
    {
        if (!CanPopUp()) return;

        PopUp<UIGuildInvitationAlert>(data, source, "车队");
    }

    // 能否弹出
    protected static bool CanPopUp()
    {
        return !GuildDefine.HadGuild() &&
            !TipManager.IsRuningFocus() &&
            TipManager.IsSystemOpen(SystemLimitType.Guild) &&
            ! PhoneKeyBoardEvent.Instance.KeyBoardShow &&
            !(Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.Cops);
    }
    
    // 点击“同意”请求加入车队
    protected override void OnOkClick(GameObject go)
    {
        GuildSendData.AgreeGuildInvitation((invitationData as GuildInvitationAlertData).GuildId);
        // Removing the handler before adding it keeps repeated clicks from stacking handlers. The
        // handler uses no fields of this component, so it can still run after Close has destroyed
        // the alert.
        GuildModel.Instance.OnAgreeInvite -= OnAgreeGuildInvitationOk;
        GuildModel.Instance.OnAgreeInvite += OnAgreeGuildInvitationOk;

        UIInvitationAlert.Close();
    }

    protected void OnAgreeGuildInvitationOk(int result, int cdTime, int guildId, String guildName)
    {
        // 取消监听
        GuildModel.Instance.OnAgreeInvite -= OnAgreeGuildInvitationOk;

        // A result of 0 shows the success toast with the guild name; any other code goes to the
        // shared guild error handler.
        if (result == 0)
        {
            Toast.MakeText(UIText.Str("Agree_Guild_Invitation_Join_Guild_Success", guildName), 2f, ToastMark.correct);
        }
        else
        {
            // 统一处理车队错误码
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    // 点击“拒绝”中止
    protected override void OnCancelClick(GameObject go)
    {
        UIInvitationAlert.Close();
    }
}

public class GuildInvitationAlertData : IInvitationAlertData
{
    public string GuildName;
    public int GuildId;
    public string InviterName;

    public override string InviterNameText
    {
        get
        {
            return InviterName;
        }
    }

    public override string InvitionDescText
    {
        get
        {
            return ColorPresets.FormatColorKey(Singleton<UIText>.Instance.GetTextValue("Guild_Invite_Alert_Notice_Format"), GuildName);
        }
    }

    public override string GO_NAME
    {
        get
        {
            return "GuildInvitationAlert";
        }
    }
}
