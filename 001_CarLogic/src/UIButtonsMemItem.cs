/*
 * An action menu that pops up beside a guild member row. Show stores the chosen member and a
 * success callback, moves the button strip to the row's height, shifts it one row up or down
 * relative to valCritical, and then activates it. Activation runs OnEnable, which shows the remove
 * and office buttons only to a manager whose office_level is lower than the target's. The
 * delegates wired once in Awake read MemberVoSelected at click time, so they act on whichever
 * member Show last set. Removal goes through a confirm dialog and a one-shot model event; on
 * success OnRemoveMemberResult deducts the stored punishment from the guild totals and calls the
 * success callback.
 */
using UnityEngine;

public class UIButtonsMemItem : MonoBehaviour
{
    public Transform TransButtons;
    public UIEventNotify BlackBackgroud;
    private GuildMemberVO MemberVoSelected;
    public UIButton BtnDetail;
    public UIButton BtnFriend;
    public UIButton BtnTalk;
    public UIButton BtnOfficalLevel;
    public UIButton BtnRmMember;
    /// <summary>
    /// Invoked without a null check on a successful removal, so Show must supply it.
    /// </summary>
    private System.Action onRmMemberSuccess;
    /// <summary>
    /// Set when the remove dialog is built and read by OnRemoveMemberResult once the server
    /// answers, because the penalty is only applied after the removal succeeds.
    /// </summary>
    private int punishment;

    public void Show(Transform transItem, float valCritical, GuildMemberVO memberVo, System.Action onRemoveMemberSuccess)
    {
        this.MemberVoSelected = memberVo;
        this.onRmMemberSuccess = onRemoveMemberSuccess;

        // refresh XY
        Vector3 posTarget = transItem.position;
        Vector3 posBtns = TransButtons.position;
        // Only y is copied from the row, so the strip keeps its own x and z and lines up
        // vertically with the tapped member.
        TransButtons.position = new Vector3(posBtns.x, posTarget.y, posBtns.z);

        //check up or down
        Vector3 localBtns = TransButtons.localPosition;
        // The row must sit under a UIWrapTable, because the shift distance is that table's item
        // height.
        UIWrapTable wrapTable = transItem.GetComponentInParent<UIWrapTable>();
        int itemHeight = wrapTable.itemHeight;
        // In local space, a strip higher than valCritical + itemHeight moves down one row, and
        // anything else moves up one row. For example, with an itemHeight of 80, valCritical -200
        // and y -100, since -100 > -120 y becomes -180.
        if (localBtns.y > valCritical + itemHeight)
        {
            TransButtons.localPosition = new Vector3(localBtns.x, localBtns.y - itemHeight, localBtns.z);
        }
        else
        {
            TransButtons.localPosition = new Vector3(localBtns.x, localBtns.y + itemHeight, localBtns.z);
        }

        // Activation comes last because OnEnable reads MemberVoSelected, which must already hold
        // the member set above.
        gameObject.SetActive(true);
    }

    void Awake()
    {
        // Tapping the dark backdrop hides the menu.
        BlackBackgroud.onClick = new EventDelegate(() =>
        {
            this.gameObject.SetActive(false);
        });
        
        BtnDetail.onClick.Add(new EventDelegate(()=>
        {
            int playerId = MemberVoSelected.player_id;
            UIPersonInfoWindow.PlayerID = playerId;
            SceneManager.Instance.PushScene(SceneId.PersonInfo);
        }));

        BtnFriend.onClick.Add(new EventDelegate(() =>
        {
            FriendUtily.Instance.AddFriend(MemberVoSelected.player_id, null, -100);
        }));

        BtnTalk.onClick.Add(new EventDelegate(() =>
        {
            int serverid = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
            ChatMain.GetInstance().showPrivateChat(MemberVoSelected.player_id, serverid, MemberVoSelected.player_name);
        }));

        BtnOfficalLevel.onClick.Add(new EventDelegate(() =>
        {
            if (UIGuildScene.Instance != null)
            {
                GuildMemberVO myMemberVo = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildMemberData;
                // Independently of the button visibility in UIVisable, the click is refused with a
                // toast unless GuildDefine.OffceLevelGreater accepts the viewer over the target.
                if (!GuildDefine.OffceLevelGreater(myMemberVo, MemberVoSelected))
                {
                    Toast.MakeKeyText("Guild_Manager_NotEnoughPemission");
                    return;
                }
                UIGuildScene.Instance.GuildManager.TargetGuildMember = MemberVoSelected;
                UIGuildScene.Instance.GuildManager.Visable = true;
            }
        }));

        BtnRmMember.onClick.Add(new EventDelegate(() =>
        {
            string msg = null;
            // At a member_status of 72 or more, the remind text is shown and no penalty is
            // charged. Otherwise the penalty is the member's IntegralRecently, formatted into the
            // confirm text.
            if (MemberVoSelected.member_status >= 72)
            {
                msg = UIText.Instance.GetTextValue("Guild_RemoveMemberRemind");
                punishment = 0;
            }
            else
            {
                int integralNow = MemberVoSelected.member_integral;
                int integralAll = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildData.guild_integral;
                int integralMy = MemberVoSelected.IntegralRecently;
                punishment = integralMy;
                msg = string.Format(UIText.Instance.GetTextValue("Guild_Remove_Member_Punishment"), punishment);
            }
            MsgBox.Show(msg, MsgBoxType.OK_CANCEL, (msgEvent) =>
            {
                if (msgEvent == MsgBoxEvent.OK)
                {
                    // Removing before adding leaves exactly one subscription even if removal is
                    // confirmed more than once.
                    GuildModel.Instance.OnRemoveGuildMemberResult -= OnRemoveMemberResult;
                    GuildModel.Instance.OnRemoveGuildMemberResult += OnRemoveMemberResult;
                    GuildSendData.RemoveMember(CarRaceGlobal.GlobalData.Instance.PlayerInfo.GuildID, MemberVoSelected.player_id);
                    Loading.ShowSimple();
                    MsgBox.Instance.Dismiss();

                    // Hiding the menu keeps the subscription, so the result handler still runs
                    // while the menu is inactive.
                    this.gameObject.SetActive(false);
                }
                else
                {
                    MsgBox.Instance.Dismiss();
                }
            });
        }));
    }

    void OnDestroy()
    {
        // Detaches from the long-lived model event so it does not call back into a destroyed
        // component.
        GuildModel.Instance.OnRemoveGuildMemberResult -= OnRemoveMemberResult;
    }

    #region UI Logic
    private void OnEnable()
    {
        UIVisable();
    }

    private void UIVisable()
    {
        GuildMemberVO myMemberVo = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildMemberData;
        // Both buttons need the viewer to be a manager with an office_level strictly lower than
        // the target's. Equal levels hide them.
        bool isEqual = myMemberVo.office_level < MemberVoSelected.office_level;
        bool isManager = GuildDefine.IsGuildManager(myMemberVo);
        BtnRmMember.gameObject.SetActive(isManager && isEqual);
        BtnOfficalLevel.gameObject.SetActive(isManager && isEqual);
    }
    #endregion

    private void OnRemoveMemberResult(int result)
    {
        Loading.DismissSimple();
        // One-shot handler: it detaches itself as soon as a result arrives.
        GuildModel.Instance.OnRemoveGuildMemberResult -= OnRemoveMemberResult;
        if (result == 0)
        {
            GuildVO guildData = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildData;
            // On success the penalty comes off both the total and the recent guild integral, and
            // is reset to 0 before the callback runs.
            guildData.guild_integral -= punishment;
            guildData.IntegralRecent -= punishment;
            punishment = 0;
            onRmMemberSuccess();
        }
        else
        {
             // On failure the result code goes to GuildErrorKey, and the guild totals are left
             // unchanged.
             GuildErrorKey.HandleErrorKey(result);
        }
    }
}
