/*
 * Shows a guild's info panel, either for the player's own guild or for another guild, then loads
 * and pages that guild's member list from the server. Show stores the mode, the guild and a close
 * callback before activating the object, and OnEnable then uses them to ask GuildModel for the
 * guild data. Each reply handler unsubscribes itself, fills the header through UIContent, sets
 * button visibility through UIVisable and starts the member list chain. Member pages arrive in
 * OnGetGuildMemberListResult, are appended to ListMemberVo and drive the wrap table, whose
 * OnItemChange draws rows and requests the next page. Name and manifesto edits go through local
 * checks, a server request and a result handler that updates the global player data.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;

public class UIGuildInfo : MonoBehaviour
{
    /// <summary>
    /// Mode of the panel. NOT_SET is the start value and makes OnEnable stop with an error, so Show
    /// has to run first.
    /// </summary>
    public enum Type
    {
        MY_GUILD,
        OTHERS_GUILD,
        NOT_SET
    }

    //Base domain
    public UIInput IptGuildName;
    public UIGuildLogo GuildLogo;
    public UILabel LblCaptainName;
    public UILabel LblGuildId;
    public UILabel LblLevel;
    public UILabel LblMemCount;
    public UILabel LblIntergral;
    public UILabel LblIntegralRecently;
    public UIInput IptMenifesto;
    public UILabel LblCondition;

    public UIGrid GridBtns;
    public GameObject GoButtons;
    public UISprite SprBtnsBg;
    public UIEventNotify BtnBgBtns;
    public UISprite SprAproveJoin;
    public UISprite SprMail;
    public UISprite SprInvite;
    public UISprite SprRecruit;

    public UIEventNotify BtnAproveJoin;
    public UIEventNotify BtnQuit;
    public UIEventNotify BtnMail;
    public UIEventNotify BtnHistory;
    public UIEventNotify BtnInvite;
    public UIEventNotify BtnRecruit;

    public UIEventNotify BtnClose;
    public UIEventNotify BtnHelp;
    public UIEventNotify BtnNameChange;
    public UIEventNotify BtnManifestChange;
    public UIEventNotify BtnConditionChange;

    public UIGuildApplicants GuildApplicants;
    public UIGuildRequirements GuildRequirements;
    public Transform RootTween;
    public GameObject GoBlackBG;
    public GameObject GoRedPoint;

    //Member list domain
    public GuildVO GuildVo;
    /// <summary>
    /// Optional callback from Show, run by OnClickClose before the scene is popped.
    /// </summary>
    Action OnCloseClick;
    public UIWrapTable WrapTable;

    public UIButtonsMemItem ButtonsMemItem;
    public UIPanel PanelMemberList;
    public UIToggle TglManage;
    public GameObject GoManageRedPint;

    Type CurrentType = Type.NOT_SET;
    /// <summary>
    /// Index in ListMemberVo of the highlighted row, or -1 for none; reset to -1 whenever the list
    /// reloads or a row is removed.
    /// </summary>
    int indexSelected = -1;

    /// <summary>
    /// Rows loaded so far, in the order the server sent them; the wrap table's ItemCount follows
    /// its count and each row index points into it.
    /// </summary>
    List<GuildMemberVO> ListMemberVo;

    /// <summary>
    /// Set when a rename passed the local checks and the availability check was sent, so only that
    /// check's reply goes on to the rename confirmation.
    /// </summary>
    bool isModifyGuildName;
    /// <summary>
    /// X offset handed to ButtonsMemItem.Show, set once in Awake from the member panel's clip
    /// region.
    /// </summary>
    float criticalVal;
    /// <summary>
    /// Status from the last member list reply, passed to every row in OnItemChange.
    /// </summary>
    private int _dismissCaptainStatus;

    /// <summary>
    /// Item template id offered for purchase when a rename reply returns code 21.
    /// </summary>
    private const int TPID_CARD_NAME_MODIFY_GUILD = 50006;

    /// <summary>
    /// Fields are set before SetActive(true) because OnEnable reads CurrentType and, for another
    /// guild, GuildVo.guild_id right away. If the object is already active, OnEnable does not run
    /// again and nothing is reloaded.
    /// </summary>
    public void Show(Type currentType, GuildVO guildInfo, Action onCloseClick = null)
    {
        this.CurrentType = currentType;
        this.GuildVo = guildInfo;
        this.OnCloseClick = onCloseClick;
        gameObject.SetActive(true);
    }

    #region Unity lifecycle
    /// <summary>
    /// Wires the buttons and the input deselect events once; an edit to the name or the manifesto
    /// is committed when its input loses focus.
    /// </summary>
    void Awake()
    {
        BtnNameChange.onClick = new EventDelegate(OnClickNameChange);
        IptGuildName.GetComponent<UIEventTrigger>().onDeselect.Add(new EventDelegate(OnSubmitGuildName));

        BtnManifestChange.onClick = new EventDelegate(OnClickManifestChange);
        IptMenifesto.GetComponent<UIEventTrigger>().onDeselect.Add(new EventDelegate(OnSubmitManifest));

        BtnConditionChange.onClick = new EventDelegate(OnClickConditionChange);
        BtnBgBtns.onClick = new EventDelegate(() => TglManage.value = false);
        BtnAproveJoin.onClick = new EventDelegate(OnClickAproveJoin);
        BtnQuit.onClick = new EventDelegate(OnClickQuick);
        BtnMail.onClick = new EventDelegate(OnClickMail);
        BtnHistory.onClick = new EventDelegate(OnClickHistory);
        BtnInvite.onClick = new EventDelegate(OnClickInvite);
        BtnRecruit.onClick = new EventDelegate(OnClickRecruit);

        BtnClose.onClick = new EventDelegate(OnClickClose);
        BtnHelp.onClick = new EventDelegate(OnClickHelp);
        TglManage.onChange.Add(new EventDelegate(OnChangeManage));
        // Removing before adding keeps a single subscription even if this runs again; the same
        // pattern is used for every GuildModel event below.
        GuildModel.Instance.OnNewMsgResponse -= ApplyRedPoint;
        GuildModel.Instance.OnNewMsgResponse += ApplyRedPoint;

        ListMemberVo = new List<GuildMemberVO>();
        var halfWidth = PanelMemberList.baseClipRegion.w;
        // For a clip region w of 600, criticalVal is -300 + 105 = -195.
        criticalVal = (-halfWidth / 2) + 105;
        WrapTable.OnItemChange = OnItemChange;
    }

    /// <summary>
    /// Drops every GuildModel handler this panel may still have subscribed, so a late reply does
    /// not reach the destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        GuildModel.Instance.OnNewMsgResponse -= ApplyRedPoint;
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponse;
        GuildModel.Instance.OnChangeGuildNameResult -= ChangeGuildNameResponse;
        GuildModel.Instance.OnChangeGuildMenifestoResult -= onChangeManifestoResult;
        GuildModel.Instance.OnQuitGuildResult -= ReceiveQuitGuild;
        GuildModel.Instance.OnRecruitOk -= RecruitOk;
        GuildModel.Instance.OnGetGuildAndMemberInfoByIdResult -= GetGuildAndMemberVoResult;
        GuildModel.Instance.OnGetGuildInfoByIdReceive -= ReceiveGetGuildByIdResult;
        GuildModel.Instance.OnGetGuildMemberListResult -= OnGetGuildMemberListResult;
    }

    /// <summary>
    /// Called by the wrap table whenever a row is bound to ListMemberVo[index]. It redraws the row,
    /// may fetch the next page, and rebinds the row click each time.
    /// </summary>
    void OnItemChange(int index, Transform trans)
    {
        var uiItem = trans.GetComponent<UIGuildMemberItem>();
        uiItem.UIContent(ListMemberVo[index], _dismissCaptainStatus);
        uiItem.OnSelected(indexSelected == index);
        uiItem.UIVisable(_dismissCaptainStatus);

        // Pages hold 20 rows, and binding the last row while the count is a nonzero multiple of 20
        // asks for more. With 20 rows, index 19 requests (21, 40); a following page of 13 makes
        // 33, which is not a multiple of 20, so loading stops there.
        int total = WrapTable.ItemCount;
        //Lazy require member list
        if (index > 0 && index + 1 == total && total % 20 == 0)
        {
            GetMemberListRequest(total + 1, total + 20);
            Loading.ShowSimple(-1);
        }

        // The click handler is replaced on each bind so that it captures the current index. Only
        // rows in the own guild that are not the player's own open the action buttons.
        trans.GetComponent<UIEventNotify>().onClick = new EventDelegate(() =>
        {
            var player = Singleton<GlobalData>.Instance.PlayerInfo;
            var playerMemberVo = player.guildMemberData;
            var guildInfoGlobal = player.guildData;
            bool isMyself = playerMemberVo.player_id == ListMemberVo[index].player_id;
            if (CurrentType == Type.MY_GUILD && !isMyself)
            {
                // Runs after a member is removed through ButtonsMemItem. The row leaves both the
                // list and the table and the selection is cleared. The header then takes the
                // member count from the list and the integral values from the global guild data.
                ButtonsMemItem.Show(trans, criticalVal, ListMemberVo[index], () =>
                {
                    ListMemberVo.RemoveAt(index);
                    indexSelected = -1;
                    WrapTable.RemoveItemByIndex(index);
                    GuildVo.guild_member_count = ListMemberVo.Count;
                    GuildVo.guild_integral = guildInfoGlobal.guild_integral;
                    GuildVo.IntegralRecent = guildInfoGlobal.IntegralRecent;
                    UIContent();
                });

                // Highlights the clicked row, and clears the highlight of the previous one if that
                // row is still bound to a transform.
                uiItem.OnSelected(true);
                Transform tran = WrapTable.GetItemTranByIndex(indexSelected);
                if (tran != null && indexSelected != index)
                {
                    tran.GetComponent<UIGuildMemberItem>().OnSelected(false);
                }
                indexSelected = index;
            }
        });
    }

    /// <summary>
    /// Handler for GuildModel.OnNewMsgResponse; the red points show only for the own guild and a
    /// positive state.
    /// </summary>
    void ApplyRedPoint(int state)
    {
        bool hasRedPoint = CurrentType == Type.MY_GUILD && state > 0;
        GoRedPoint.SetActive(hasRedPoint);
        GoManageRedPint.SetActive(hasRedPoint);
    }

    void OnClickNameChange()
    {
        IptGuildName.isSelected = true;
    }

    /// <summary>
    /// Turning the manage toggle on shows the button group and refreshes which buttons it holds;
    /// turning it off only hides the group. Clicking the group's background turns the toggle off.
    /// </summary>
    void OnChangeManage()
    {
        GoButtons.gameObject.SetActive(UIToggle.current.value);
        if (UIToggle.current.value)
        {
            UIVisable();
        }
    }

    /// <summary>
    /// Runs when the name input loses focus. The too-long check (7) and illegal-word masking stop
    /// early, and an unchanged name only gives a toast. Otherwise CheckGuildName must pass before
    /// the server availability check is sent.
    /// </summary>
    void OnSubmitGuildName()
    {
        if (IptGuildName.IsInputTooLong(7, "Guild_ErrorCode_GuildNameLong"))
        {
            return;
        }
        if (GuildDefine.MaskingIllegal(IptGuildName, GuildDefine.ERR_KEY_GUILDNAME_ILLEGAL))
        {
            return;
        }
        IptGuildName.isSelected = false;

        var guildName = IptGuildName.value;
        var canChange = CheckGuildName(guildName);
        if (IptGuildName.value.Equals(Singleton<GlobalData>.Instance.PlayerInfo.GuildName))
        {
            Toast.MakeKeyText("Guild_Failed_Modify");
        }
        else if (canChange)
        {
            isModifyGuildName = true;
            CheckGuildNameByServer(guildName);
        }
    }

    void CheckGuildNameByServer(string guildName)
    {
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponse;
        GuildModel.Instance.OnCheckAvailResponse += OnCheckAvailResponse;
        GuildSendData.CheckGuildName(guildName);
    }

    /// <summary>
    /// Result 0 only means the name is free; the rename itself waits for confirmation in
    /// ModifyGuildName. Any nonzero code goes to GuildErrorKey.
    /// </summary>
    void OnCheckAvailResponse(int result)
    {
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponse;

        if (result == 0)
        {
            if (isModifyGuildName && CurrentType == Type.MY_GUILD)
            {
                isModifyGuildName = false;
                ModifyGuildName();
            }
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    /// <summary>
    /// On OK, sends the rename for the player's own guild id with the current input text. On
    /// cancel, puts the stored name back.
    /// </summary>
    void ModifyGuildName()
    {
        MsgBox.Show(UIText.Str("Guild_Rename_Confirm_Notice"), MsgBoxType.OK_CANCEL, e =>
        {
            if (e == MsgBoxEvent.OK)
            {
                GuildModel.Instance.OnChangeGuildNameResult -= ChangeGuildNameResponse;
                GuildModel.Instance.OnChangeGuildNameResult += ChangeGuildNameResponse;
                GuildSendData.ChangeGuildName(Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_id, IptGuildName.value);
            }
            else
            {
                IptGuildName.value = Singleton<GlobalData>.Instance.PlayerInfo.GuildName;
            }
        });
    }

    /// <summary>
    /// Code 21 offers to buy the item in TPID_CARD_NAME_MODIFY_GUILD and returns without restoring
    /// the input. The first purchase callback restores the stored name and the second reopens the
    /// rename confirmation. Other nonzero codes show the error and restore the name.
    /// </summary>
    void ChangeGuildNameResponse(int result, string name)
    {
        GuildModel.Instance.OnChangeGuildNameResult -= ChangeGuildNameResponse;

        if (result == 0)
        {
            Toast.MakeKeyText("Guild_ModifySuccess");
            Singleton<GlobalData>.Instance.PlayerInfo.GuildName = name;
            IptGuildName.value = name;
        }
        else
        {
            if (result == 21) //未装备改名卡
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Guild_ErrorCode_" + result), MsgBoxType.OK_CANCEL, msgBoxEvent =>
                {
                    if (msgBoxEvent == MsgBoxEvent.OK)
                    {
                        MsgBoxPurchase.CreateGlobalPurchasePropWindow(TPID_CARD_NAME_MODIFY_GUILD, null, () =>
                        {
                            IptGuildName.value = Singleton<GlobalData>.Instance.PlayerInfo.GuildName;
                        }, () =>
                        {
                            ModifyGuildName();
                        });
                    }
                });
                return;
            }
            GuildErrorKey.HandleErrorKey(result);
            IptGuildName.value = Singleton<GlobalData>.Instance.PlayerInfo.GuildName;
        }
    }

    /// <summary>
    /// Hides the loading shown by OnSubmitManifest. On failure the input falls back to the stored
    /// description.
    /// </summary>
    void onChangeManifestoResult(int result, string newDesc)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnChangeGuildMenifestoResult -= onChangeManifestoResult;

        if (result == 0)
        {
            Toast.MakeKeyText("Guild_Success_To_Change_Manifest");
            Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_desc = newDesc; //MUST update for getting into info view next time.
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
            IptMenifesto.value = Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_desc;
        }
    }

    /// <summary>
    /// Checks run in order, and the first failure shows its toast and returns false. The order is:
    /// empty, illegal words, equal to the input's placeholder text, longer than
    /// GuildDefine.NAME_LENGTH, then unsupported characters or emoji.
    /// </summary>
    bool CheckGuildName(string guildName)
    {
        if (string.IsNullOrEmpty(guildName))
        {
            Toast.MakeKeyText("Guild_ErrorCode_GuildName_Empty");
            return false;
        }

        if (GuildDefine.MaskingIllegal(IptGuildName, GuildDefine.ERR_KEY_GUILDNAME_ILLEGAL))
        {
            return false;
        }

        if (guildName.Equals(IptGuildName.defaultText))
        {
            Toast.MakeKeyText("Guild_ErrorCode_26");
            return false;
        }

        if (guildName.Length > GuildDefine.NAME_LENGTH)
        {
            Toast.MakeKeyText("Guild_ErrorCode_GuildNameLong");
            return false;
        }

        if (CharacterFilter.IsNotSupported(guildName) || CharacterFilter.IsContainsEmoji(guildName))
        {
            Toast.MakeKeyText(GuildDefine.ERR_KEY_GUILDNAME_ILLEGAL);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Hands GuildVo to the requirements panel and, once that panel's hide tween ends, refreshes
    /// the header and the buttons.
    /// </summary>
    void OnClickConditionChange()
    {
        GuildRequirements.guild = GuildVo;
        GuildRequirements.Visable = true;
        GuildRequirements.screenTw.onHideTweenFinish = () =>
        {
            UIContent();
            UIVisable();
        };
    }

    void OnClickManifestChange()
    {
        IptMenifesto.isSelected = true;
    }

    /// <summary>
    /// Runs when the manifesto input loses focus. Text over 40 or masked words stop early, and an
    /// unchanged text only gives a toast. Otherwise the change is sent for the player's own guild
    /// id, with a loading indicator until the reply.
    /// </summary>
    void OnSubmitManifest()
    {
        if (IptMenifesto.IsInputTooLong(40, "Guild_ErrorCode_DescLong"))
        {
            return;
        }

        if (GuildDefine.MaskingIllegal(IptMenifesto, GuildDefine.ERR_KEY_MENIFEST_ILLEGAL))
        {
            return;
        }

        var player = Singleton<GlobalData>.Instance.PlayerInfo;
        int guildId = player.GuildID;
        IptMenifesto.isSelected = false;

        if (player.guildData.guild_desc.Equals(IptMenifesto.value))
        {
            Toast.MakeKeyText("Guild_Failed_Modify");
        }
        else
        {
            GuildSendData.ChangeGuildDesc(guildId, IptMenifesto.value);
            GuildModel.Instance.OnChangeGuildMenifestoResult -= onChangeManifestoResult;
            GuildModel.Instance.OnChangeGuildMenifestoResult += onChangeManifestoResult;
            Loading.ShowSimple(-1);
        }
    }

    void OnClickAproveJoin()
    {
        // After the applicants window calls back, the member list reloads from the first page.
        GuildApplicants.Show(() => GetMemberListRequest(1, 20));
    }

    /// <summary>
    /// A captain may quit only when ListMemberVo holds exactly one row; with more rows a message
    /// box explains this and the method returns. Other members get a warning text instead. Only OK
    /// sends the quit request, and the box is dismissed either way.
    /// </summary>
    void OnClickQuick()
    {
        GuildMemberVO member = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
        String str;
        if (GuildDefine.IsCaptain(member))
        {
            if (ListMemberVo.Count == 1)
            {
                str = Singleton<UIText>.Instance.GetTextValue("Guild_Captain_Quit_Notice");
            }
            else
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Guild_Captain_Quit_Error_Have_Others"));
                return;
            }
        }
        else
        {
            str = Singleton<UIText>.Instance.GetTextValue("Guild_Quit_Cant_Join_One_Hour");
        }
        MsgBox.Show(str, MsgBoxType.OK_CANCEL, msgEvent =>
        {
            if (msgEvent == MsgBoxEvent.OK)
            {
                GuildModel.Instance.OnQuitGuildResult -= ReceiveQuitGuild;
                GuildModel.Instance.OnQuitGuildResult += ReceiveQuitGuild;
                GuildSendData.QuitGuild();
                Loading.ShowSimple(-1);
            }
            Singleton<MsgBox>.Instance.Dismiss();
        });
    }

    void OnClickRecruit()
    {
        // Sends the recruit request. RecruitOk hides the loading and, on success, opens the guild
        // invite speaker window for GuildVo's guild.
        GuildSendData.SendRecruit();
        GuildModel.Instance.OnRecruitOk -= RecruitOk;
        GuildModel.Instance.OnRecruitOk += RecruitOk;

        Loading.ShowSimple(-1);
    }

    void RecruitOk(int result, int guildId)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnRecruitOk -= RecruitOk;

        if (result == 0)
        {
            UISpeakerWindow.ShowGuildInvite(GuildVo.guild_id, null);
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    void OnClickInvite()
    {
        // Opens a friend picker; each picked friend gets an invitation to GuildVo's guild, using
        // the list type the picker reports.
        UISimpleFriendWindow.CreateGuild(UIText.Str("车队邀请"), (listType, vo) =>
        {
            D.Log("player id " + vo.id);
            GuildSendData.SendGuildInvitation(vo.id, GuildVo.guild_id, listType);
        });
    }

    void OnClickHistory()
    {
        UIGuildScene.Instance.OpenGuildHistory();
    }

    void OnClickMail()
    {
        SceneMailEx.createWindowForGuild();
    }

    void OnClickHelp()
    {
        UIGuildScene.Instance.OpenGuildHelp();
    }

    void OnClickClose()
    {
        // The callback from Show runs first; the scene is popped only for the own guild.
        if (OnCloseClick != null)
        {
            OnCloseClick();
        }
        if (CurrentType == Type.MY_GUILD)
        {
            Singleton<SceneManager>.Instance.PopScene();
        }
    }

    void RemoveGuildResponse(int result)
    {
        // On success, resets the player's guild data and switches the scene to its no-guild state.
        GuildModel.Instance.OnRemoveGuildResult -= RemoveGuildResponse;
        if (result == 0)
        {
            PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;
            player.guildData = new GuildVO();
            player.guildMemberData = new GuildMemberVO();
            UIGuildScene.Instance.ResetSceneNoGuild();
        }
    }

    void ReceiveQuitGuild(int result)
    {
        // The message key is chosen from office_level before guildMemberData is replaced, since
        // the replacement would no longer hold the old value. The scene switches to its no-guild
        // state once the box is confirmed.
        Loading.DismissSimple();
        GuildModel.Instance.OnQuitGuildResult -= ReceiveQuitGuild;

        if (result == 0)
        {
            PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;
            player.guildData = new GuildVO();
            string str = Singleton<UIText>.Instance.GetTextValue(player.guildMemberData.office_level > 0 ? "Guild_Quit_Done" : "Guild_Remove_Guild_Success");
            player.guildMemberData = new GuildMemberVO();
            MsgBox.Show(str, MsgBoxType.OK_ONLY, mbEvent => UIGuildScene.Instance.ResetSceneNoGuild());
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    void OnEnable()
    {
        // Asks the server for fresh data each time the panel is enabled. The own guild is fetched
        // by the player's guild and player ids, and the tween root is reset to the origin; another
        // guild is fetched by GuildVo.guild_id. Replies arrive in GetGuildAndMemberVoResult or
        // ReceiveGetGuildByIdResult.
        if (CurrentType == Type.NOT_SET)
        {
            D.LogError("UIGuildInfo this.CurrentType == Type.NOT_SET");
            return;
        }
        if (CurrentType == Type.MY_GUILD)
        {
            var player = Singleton<GlobalData>.Instance.PlayerInfo;
            GuildModel.Instance.OnGetGuildAndMemberInfoByIdResult -= GetGuildAndMemberVoResult;
            GuildModel.Instance.OnGetGuildAndMemberInfoByIdResult += GetGuildAndMemberVoResult;
            GuildSendData.getGuildAndMemberInfoById(player.GuildID, player.PlayerId);
            RootTween.localPosition = Vector3.zero;
            Loading.ShowSimple(-1);
        }
        else if (CurrentType == Type.OTHERS_GUILD)
        {
            GuildModel.Instance.OnGetGuildInfoByIdReceive -= ReceiveGetGuildByIdResult;
            GuildModel.Instance.OnGetGuildInfoByIdReceive += ReceiveGetGuildByIdResult;
            GuildSendData.GetGuildInfoById(GuildVo.guild_id);
            Loading.ShowSimple(-1);
        }
    }

    void OnDisable()
    {
        // Empties the list and the table so the next opening starts without old rows.
        ListMemberVo.Clear();
        WrapTable.UpdateWrapTable(0, 0);
    }

    void OnEnableMemberList()
    {
        // Runs three chained steps: load the first page with the selection cleared, ask for the
        // dismiss-captain status, then load the first page again. The last step runs only when the
        // second step calls next. That happens only for a nonempty status message whose box is
        // answered with the go button and whose dismiss-captain window then calls back.
        Async.Start()
            .Then(next =>
            {
                ListMemberVo.Clear();
                GetMemberListRequest(1, 20);
                ButtonsMemItem.gameObject.SetActive(false);
                indexSelected = -1;
                Loading.ShowSimple(-1);
                next();
            })
            .Then(next =>
            {
                GuildSendData.GetDismissCaptainStatus(msg =>
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        // Literal backslash-n pairs in the message become real line breaks.
                        MsgBoxGo.Show(msg.Replace("\\n", "\n"), UIText.Str("前往查看"),
                            @event =>
                            {
                                if (@event == MsgBoxEvent.OTHER_CLICK)
                                {
                                    UIGuildScene.Instance.OpenGuildDismissCaptain(isApplied => next());
                                }
                                MsgBoxGo.Dissmiss();
                            });
                    }
                });
            })
            .Then(() =>
            {
                ListMemberVo.Clear();
                GetMemberListRequest(1, 20);
                ButtonsMemItem.gameObject.SetActive(false);
                indexSelected = -1;
                Loading.ShowSimple(-1);
            });
    }
    #endregion

    public void GetMemberListRequest(int startIndex, int count)
    {
        // A start index of 1 means a fresh load, so the list is cleared first; later pages keep
        // the existing rows and are appended on reply.
        GuildModel.Instance.OnGetGuildMemberListResult -= OnGetGuildMemberListResult;
        GuildModel.Instance.OnGetGuildMemberListResult += OnGetGuildMemberListResult;

        if (startIndex == 1)
        {
            ListMemberVo.Clear();
        }
        GuildSendData.GetMemberList(GuildVo.guild_id, startIndex, count, 0);
    }

    void OnGetGuildMemberListResult(int count, int dismissStatus, List<GuildMemberVO> list)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnGetGuildMemberListResult -= OnGetGuildMemberListResult;

        // When no row is selected, the player's own row in the received page becomes the
        // selection; FindIndex gives -1 when the player is absent.
        if (indexSelected == -1)
        {
            indexSelected = list.FindIndex(memberVo => memberVo.player_id == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        }
        _dismissCaptainStatus = dismissStatus;
        UIContentMemberList(list);
        // The header count keeps the team's member count and never drops below the rows loaded.
        GuildVo.guild_member_count = Mathf.Max(GuildVo.guild_member_count, ListMemberVo.Count);
        UIContent();
    }

    void GetGuildAndMemberVoResult(int result, GuildMemberVO memberVo, GuildVO guild)
    {
        // The global player data is written before UIVisable, because UIVisable reads the captain
        // and manager rights from it.
        GuildModel.Instance.OnGetGuildAndMemberInfoByIdResult -= GetGuildAndMemberVoResult;
        Loading.DismissSimple();

        if (result == 0)
        {
            Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData = memberVo;
            Singleton<GlobalData>.Instance.PlayerInfo.guildData = guild;
            GuildVo = guild;
            UIVisable();
            UIContent();
            OnEnableMemberList();
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    void ReceiveGetGuildByIdResult(int result, GuildVO guildVo)
    {
        // Only the displayed guild is replaced; the global player data stays as it is.
        Loading.DismissSimple();
        GuildModel.Instance.OnGetGuildInfoByIdReceive -= ReceiveGetGuildByIdResult;
        if (result == 0)
        {
            GuildVo = guildVo;

            UIContent();
            UIVisable();
            OnEnableMemberList();
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    void UIVisable()
    {
        // Button visibility comes from the mode and from the player's rank in the global data, not
        // from GuildVo. Rename is for captains; manifesto, conditions and mail are for vice
        // captains. Approve, invite and recruit are for managers, with approve shown only while
        // apply_open is 0. Quit, help and the manage toggle are for any own-guild member.
        bool isMyGuild = CurrentType == Type.MY_GUILD;
        GuildVO guildVo_ = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
        bool isCaptain = GuildDefine.IsCaptain(Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData);

        BtnNameChange.gameObject.SetActive(isMyGuild && isCaptain);

        GuildMemberVO memberVo = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
        bool isViceCaptain = GuildDefine.IsViceCaptain(Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData);
        BtnManifestChange.gameObject.SetActive(isMyGuild && isViceCaptain);

        BtnConditionChange.gameObject.SetActive(isMyGuild && isViceCaptain);

        bool isOpen = guildVo_.apply_open == 0;
        BtnAproveJoin.gameObject.SetActive(isMyGuild && GuildDefine.IsGuildManager(memberVo) && isOpen);

        BtnQuit.gameObject.SetActive(isMyGuild);
        BtnMail.gameObject.SetActive(isMyGuild && GuildDefine.IsViceCaptain(memberVo));
        BtnHelp.gameObject.SetActive(isMyGuild);

        BtnInvite.gameObject.SetActive(isMyGuild && GuildDefine.IsGuildManager(memberVo));
        BtnRecruit.gameObject.SetActive(isMyGuild && GuildDefine.IsGuildManager(memberVo));
        TglManage.gameObject.SetActive(isMyGuild);

        GoBlackBG.SetActive(!isMyGuild);
        bool showRedPoint = isMyGuild && GuildModel.Instance.StatePointApply > 0;
        GoRedPoint.SetActive(showRedPoint);
        GoManageRedPint.SetActive(showRedPoint);

        GridBtns.Reposition();
        // Fits the background height to the grid: a cell height of 60.5 rounds up to 61, and five
        // children give 61 * 5 + 14 = 319.
        SprBtnsBg.height = Mathf.CeilToInt(GridBtns.cellHeight) * GridBtns.GetChildList().Count + 14;
    }

    public void UIContent()
    {
        // Copies GuildVo into the header labels and inputs; the member label reads as
        // count/maximum, for example 18/30.
        IptGuildName.value = GuildVo.guild_name;
        LblCaptainName.text = GuildVo.guild_captain;
        LblGuildId.text = GuildVo.guild_id.ToString();
        LblLevel.text = GuildVo.guild_level.ToString();
        LblMemCount.text = GuildVo.guild_member_count + "/" + GuildVo.member_max;
        LblIntergral.text = GuildVo.guild_integral.ToString();
        LblIntegralRecently.text = GuildVo.IntegralRecent.ToString();
        IptMenifesto.value = GuildVo.guild_desc;
        LblCondition.text = GuildDefine.GetRequirementString(GuildVo);

        GuildLogo.SetUI(GuildVo.guild_logo);
    }

    void UIContentMemberList(List<GuildMemberVO> list)
    {
        // Appends the received page to ListMemberVo.
        ListMemberVo.AddRange(list);

        // The item count follows the accumulated ListMemberVo.Count, so a lazy page extends the
        // table.
        if (WrapTable.ItemCount != ListMemberVo.Count)
        {
            WrapTable.ItemCount = ListMemberVo.Count;
        }
    }
}
