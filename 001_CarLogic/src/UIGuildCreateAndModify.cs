/*
 * Drives one guild panel in two modes, creating a new guild or editing an existing one. Show
 * stores the mode, the guild record and a close callback, then activates the object so OnEnable
 * can fill the fields for that mode and choose which roots and buttons appear; the edit buttons
 * also depend on the player's office. Each server request goes through GuildSendData and
 * subscribes a handler on GuildModel, which removes itself when the reply arrives, and OnDisable
 * drops any handler still waiting. Creating a guild runs as a chain: local name checks, a server
 * availability check, a currency check, a confirmation box, the create request, and finally
 * updating player data and joining a chat channel.
 */
using System;
using UnityEngine;

public class UIGuildCreateAndModify : MonoBehaviour
{
    #region Nest Class

    /// <summary>
    /// NOSET is the state before Show runs; in that state UIContent fills nothing and UIVisable
    /// hides both roots and every mode button.
    /// </summary>
    public enum Type
    {
        CREATE,
        MODIFY,
        NOSET
    }

    #endregion

    #region UIComponent

    public UIButton BtnSetLogo;
    public UIGuildLogo GuildLogo;
    public UIInput IptGuildName;
    public UIButton BtnCheckAvail;
    public UIButton BtnModifyName;
    public UIButton BtnModifyMenifesto;
    public UIInput IptMenifesto;
    public UIButton BtnClose;
    public UIButton BtnConfirm;
    public UILabel LblCondition;
    public UIButton BtnSetCondition;
    public UILabel LblPriceCreate;
    public UISprite SprPriceCreateCurrency;
    public UIGuildChooseLogo GuildChooseLogo;
    public UIGuildRequirements GuildRequirements;
    public GameObject RootCreate;
    public GameObject RootModify;
    public GameObject RootTween;

    #endregion

    /// <summary>
    /// OnEnable reads this value, so it must be set through Show before the object becomes active.
    /// </summary>
    private Type CurrentType = Type.NOSET;
    private GuildVO GuildVoToModify;

    /// <summary>
    /// -1 means no logo is chosen; OnConfirmClick refuses to create a guild in that state, and
    /// SetLogoSprite ignores it.
    /// </summary>
    private int logoIdSelected = -1;

    /// <summary>
    /// The setter also redraws the logo and shows GuildLogo. Writing to the backing field directly,
    /// as the create branch and UIClean do, skips that refresh.
    /// </summary>
    private int LogoIdSelected
    {
        get { return logoIdSelected; }
        set
        {
            logoIdSelected = value;
            OnSelectLogoFinish(value);
        }
    }

    public Action<GuildVO> OnModifyClose;

    #region Show

    /// <summary>
    /// The mode and record are stored before SetActive(true) because activation runs OnEnable,
    /// which reads them immediately. MODIFY needs a non-null record, since UIContent dereferences
    /// it.
    /// </summary>
    public void Show(Type currentType, GuildVO guildVoToModify = null, Action<GuildVO> onModifyCallback = null)
    {
        CurrentType = currentType;
        GuildVoToModify = guildVoToModify;
        gameObject.SetActive(true);
        OnModifyClose = onModifyCallback;
    }

    #endregion

    #region Click

    /// <summary>
    /// Runs once, so each button and input gets exactly one handler however often the panel is
    /// shown.
    /// </summary>
    private void Awake()
    {
        BtnSetLogo.onClick.Add(new EventDelegate(OnSelectLogoClick));
        IptGuildName.onSubmit.Add(new EventDelegate(OnIptGuildNameSubmit));
        BtnCheckAvail.onClick.Add(new EventDelegate(OnCheckAvailableClick));
        BtnModifyName.onClick.Add(new EventDelegate(OnModifyNameClick));
        IptMenifesto.onSubmit.Add(new EventDelegate(OnIptManifestSubmit));
        BtnClose.onClick.Add(new EventDelegate(OnCloseClick));
        BtnConfirm.onClick.Add(new EventDelegate(OnConfirmClick));
        BtnSetCondition.onClick.Add(new EventDelegate(OnSetConditinClick));
        BtnModifyMenifesto.onClick.Add(new EventDelegate(OnModifyMenifestoClick));
    }

    /// <summary>
    /// The content is filled before visibility is set, and then the shared background mask is
    /// placed for this panel.
    /// </summary>
    void OnEnable()
    {
        UIContent();
        UIVisable();
        UIGuildScene.Instance.GenerateBgMsgbox(transform);
    }

    /// <summary>
    /// Removes every GuildModel handler this panel may still have registered, so a reply that
    /// arrives after closing does not update a hidden panel.
    /// </summary>
    void OnDisable()
    {
        UIGuildScene.Instance.HideBgMsgbox();
        GuildModel.Instance.OnChangeGuildMenifestoResult -= onChangeManifestoResult;
        GuildModel.Instance.onCreateGuildResult -= OnCreateGuildResult;
        GuildModel.Instance.OnChangeGuildNameResult -= ChangeGuildNameResponse;
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponse;
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponseForCreate;
    }

    private void UIContent()
    {
        if (CurrentType == Type.MODIFY)
        {
            SetLogoSprite(GuildVoToModify.guild_logo);
            IptGuildName.value = GuildVoToModify.guild_name;
            IptMenifesto.value = GuildVoToModify.guild_desc;
            LblCondition.text   = GuildDefine.GetRequirementString(GuildVoToModify);
            // This goes through the property, so the logo is drawn a second time and GuildLogo is
            // made active.
            LogoIdSelected = GuildVoToModify.guild_logo;
        }
        else if (CurrentType == Type.CREATE)
        {
            // The random id is written to the field rather than the property, so GuildLogo's
            // active state is left unchanged. The sprite is drawn two lines below.
            logoIdSelected = GetRandomLogoId();
            int bgId = GuildDefine.GetLogoBgIdByID(logoIdSelected);
            int phId = GuildDefine.GetLogoPhIdByID(logoIdSelected);
            LblPriceCreate.text = GuildDefine.CreateGuildPrice.ToString();
            SprPriceCreateCurrency.spriteName = GuildDefine.CreateGuildPriceCurrencySprteName;
            SetLogoSprite(LogoIdSelected);
            IptMenifesto.value = Singleton<UIText>.Instance.GetTextValue("Guild_Desc_Default");
        }
    }

    private int GetRandomLogoId()
    {
        // The int overload of Random.Range excludes its upper bound, so each part is drawn from 0
        // to 18.
        int bgRandom = UnityEngine.Random.Range(0, 19);
        int phRandom = UnityEngine.Random.Range(0, 19);
        int logoId = GuildDefine.GetLogoId(bgRandom, phRandom);
        return logoId;
    }

    #region UIVisable

    /// <summary>
    /// For example, a vice-captain in MODIFY sees the manifesto and condition buttons, but the
    /// rename button needs captain rank. In CREATE, only the confirm and availability buttons are
    /// shown.
    /// </summary>
    private void UIVisable()
    {
        RootCreate.SetActive(CurrentType == Type.CREATE);
        RootModify.SetActive(CurrentType == Type.MODIFY);
        BtnCheckAvail.gameObject.SetActive(CurrentType == Type.CREATE);
        bool isCaptain = GuildDefine.IsCaptain(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildMemberData);
        BtnModifyName.gameObject.SetActive(CurrentType == Type.MODIFY && isCaptain);
        BtnConfirm.gameObject.SetActive(CurrentType == Type.CREATE);
        bool isViceCaptain = GuildDefine.IsViceCaptain(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildMemberData);
        BtnModifyMenifesto.gameObject.SetActive(CurrentType == Type.MODIFY && isViceCaptain);
        BtnSetCondition.gameObject.SetActive(CurrentType == Type.MODIFY && isViceCaptain);
    }

    #endregion

    #region Click

    private void OnIptGuildNameSubmit()
    {
        // Submitting only validates the text: it passes a 7-character limit and its error key,
        // then masks illegal content. Both return values are ignored here.
        GuildDefine.IsInputTooLong(IptGuildName, 7, "Guild_ErrorCode_GuildNameLong");
        GuildDefine.MaskingIllegal(IptGuildName, GuildDefine.ERR_KEY_GUILDNAME_ILLEGAL);
    }

    private void OnIptManifestSubmit()
    {
        GuildDefine.IsInputTooLong(IptMenifesto, 40, "Guild_ErrorCode_DescLong");
        GuildDefine.MaskingIllegal(IptMenifesto, GuildDefine.ERR_KEY_MENIFEST_ILLEGAL);
    }

    /// <summary>
    /// In MODIFY, the callback receives the record that the change handlers updated, so the caller
    /// can refresh from the new name and description.
    /// </summary>
    private void OnCloseClick()
    {
        UIClean();
        UIGuildScene.Instance.CloseGuildCreate();
        if (CurrentType == Type.MODIFY)
        {
            if (OnModifyClose != null) OnModifyClose(GuildVoToModify);
        }
    }

    private void UIClean()
    {
        IptGuildName.value = string.Empty;
        IptMenifesto.value = string.Empty;
        logoIdSelected = -1;
    }

    /// <summary>
    /// This only acts in CREATE. The name must pass CheckGuildName, and MaskingIllegal must return
    /// false for the manifesto (a true result means illegal content, as CheckGuildName also treats
    /// it). A logo must be chosen before the server name check starts.
    /// </summary>
    private void OnConfirmClick()
    {
        if (CurrentType == Type.CREATE)
        {
            bool check = CheckGuildName(IptGuildName.value)
                         && !GuildDefine.MaskingIllegal(IptMenifesto, GuildDefine.ERR_KEY_MENIFEST_ILLEGAL);
            if (check)
            {
                if (LogoIdSelected == -1)
                {
                    Toast.MakeKeyText("Guild_InfoNoComplete_logo");
                    return;
                }
                CheckGuildNameByServerForCreate(IptGuildName.value);
            }
        }

    }

    /// <summary>
    /// Result 0 is success. The new description is written to both the global guild data and the
    /// edited record, so the close callback carries it. On any other result only the spinner is
    /// dismissed.
    /// </summary>
    private void onChangeManifestoResult(int result, string newDesc)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnChangeGuildMenifestoResult -= onChangeManifestoResult;
        if (result == 0)
        {
            Toast.MakeKeyText("Guild_Success_To_Change_Manifest");
            Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildData.guild_desc = newDesc;
            GuildVoToModify.guild_desc = newDesc;
        }
    }

    /// <summary>
    /// When the requirements panel finishes its hide tween, UIContent re-reads the record to
    /// refresh the condition label. This also resets the name and manifesto inputs to the record's
    /// values. Each click replaces the earlier tween callback.
    /// </summary>
    private void OnSetConditinClick()
    {
        GuildRequirements.guild = GuildVoToModify;
        GuildRequirements.Visable = true;
        GuildRequirements.screenTw.onHideTweenFinish = () =>
        {
            UIContent();
        };
    }

    private void OnModifyMenifestoClick()
    {
        PlayerData pData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        int guildId = pData.GuildID;
        // The text is compared with the player's global guild description, not with the edited
        // record; unchanged text shows a toast and sends nothing.
        if (pData.guildData.guild_desc.Equals(IptMenifesto.value))
        {
            Toast.MakeKeyText("Guild_Failed_Modify");
            return;
        }
        GuildSendData.ChangeGuildDesc(guildId, IptMenifesto.value);
        // Removing the handler before adding it keeps exactly one subscription, however many times
        // the button is pressed.
        GuildModel.Instance.OnChangeGuildMenifestoResult -= onChangeManifestoResult;
        GuildModel.Instance.OnChangeGuildMenifestoResult += onChangeManifestoResult;
        Loading.ShowSimple();
    }

    private void OnSelectLogoClick()
    {
        // RootTween is hidden while the chooser is open. If the chooser closes with isSetLogo
        // false, the previous logo stays.
        RootTween.SetActive(false);
        GuildChooseLogo.Show((logoId, isSetLogo) =>
        {
            if (isSetLogo)
            {
                LogoIdSelected = logoId;
            }
            UIGuildScene.Instance.GenerateBgMsgbox(transform);   //遮罩放到顶层
            RootTween.SetActive(true);
        });
    }

    /// <summary>
    /// Set only by OnModifyNameClick, so that the shared availability reply goes on to rename the
    /// guild; the reply clears it.
    /// </summary>
    private bool isModifyGuildName = false;
    private void OnCheckAvailableClick()
    {
        string guildName = IptGuildName.value;
        bool check = CheckGuildName(guildName);
        if (check)
        {
            CheckGuildNameByServer(guildName);
        }
    }

    private void OnModifyNameClick()
    {
        string guildName = IptGuildName.value;
        bool check = CheckGuildName(guildName);
        // An unchanged name, compared with PlayerInfo.GuildName, shows a toast and stops before
        // any server call.
        if (IptGuildName.value.Equals(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildName))
        {
            Toast.MakeKeyText("Guild_Failed_Modify");
            return;
        }
        if (check)
        {
            isModifyGuildName = true;
            CheckGuildNameByServer(guildName);
        }
    }

    #endregion

    #region Create Modify

    private void CreateGuild()
    {
        // Only the OK choice subscribes and sends the request. The manifesto is trimmed with
        // TrimEx, but the name is sent as typed. The callback given to the spinner shows a
        // network-failure toast.
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Determine_team"),
            MsgBoxType.OK_CANCEL, (msgEvent) =>
            {
                if (msgEvent == MsgBoxEvent.OK)
                {
                    GuildModel.Instance.onCreateGuildResult -= OnCreateGuildResult;
                    GuildModel.Instance.onCreateGuildResult += OnCreateGuildResult;
                    GuildSendData.CreateGuild(IptGuildName.value, StringValidEx.TrimEx(IptMenifesto.value), LogoIdSelected);
                    Loading.ShowSimple(15f, true, () =>
                    {
                        Toast.MakeKeyText("CAR_GENERALERROR_NETFAILD");
                    });
                }
            });
    }

    private void ModifyGuildName()
    {
        GuildModel.Instance.OnChangeGuildNameResult -= ChangeGuildNameResponse;
        GuildModel.Instance.OnChangeGuildNameResult += ChangeGuildNameResponse;
        // The rename uses the edited record's guild id; the reply arrives in
        // ChangeGuildNameResponse.
        GuildSendData.ChangeGuildName(GuildVoToModify.guild_id, IptGuildName.value);
    }

    /// <summary>
    /// On success the new name is copied to the global player data, the input and the record; any
    /// other result goes to the shared error-key handler.
    /// </summary>
    private void ChangeGuildNameResponse(int result, string name)
    {
        GuildModel.Instance.OnChangeGuildNameResult -= ChangeGuildNameResponse;
        if (result == 0)
        {
            Toast.MakeKeyText("Guild_ModifySuccess");
            Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildName = name;
            IptGuildName.value = name;
            GuildVoToModify.guild_name = name;
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    /// <summary>
    /// On success the new id and name are stored in the player's guild data, the scene is reset,
    /// and the player joins the chat channel for the guild. For example, id 1024 gives the channel
    /// "guild_1024".
    /// </summary>
    private void OnCreateGuildResult(int result, int guildId, string guildName)
    {
        Loading.DismissSimple();
        GuildModel.Instance.onCreateGuildResult -= OnCreateGuildResult;
        if (result == 0)
        {
            Toast.MakeKeyText("Guild_ErrorCode_CreateSuccess");
            PlayerData pData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
            pData.guildData.guild_id = guildId;
            pData.guildData.guild_name = guildName;
            UIGuildScene.Instance.ResetSceneGuild();

            JoinChannelDefine joinChannelDefine = new JoinChannelDefine
            {
                m_PlayerID = pData.PlayerId,
                m_PlayerName = pData.PlayerName,
                m_ChannelStr = "guild_" + guildId
            };
            Chat_NetSender.JoinChannel(joinChannelDefine);
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    private void OnGetGuildAndMemberInfoByIdResult(int result, GuildMemberVO guildMemberVo, GuildVO guildVo)
    {
        GuildModel.Instance.OnGetGuildAndMemberInfoByIdResult -= OnGetGuildAndMemberInfoByIdResult;
        if (result == 0)
        {
            if (CurrentType == Type.CREATE)
            {
                PlayerData pData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
                pData.guildMemberData = guildMemberVo;
                pData.guildData = guildVo;
                UIGuildScene.Instance.ResetSceneGuild();
            }
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }

    /// <summary>
    /// This shares the OnCheckAvailResponse event with the create path, but uses a separate
    /// handler, which is why OnDisable removes both.
    /// </summary>
    private void CheckGuildNameByServer(string guildName)
    {
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponse;
        GuildModel.Instance.OnCheckAvailResponse += OnCheckAvailResponse;
        GuildSendData.CheckGuildName(guildName);
    }

    /// <summary>
    /// Result 0 means the name is free. In CREATE that only shows a toast; in MODIFY it continues
    /// to the rename, but only when the rename button started the check.
    /// </summary>
    private void OnCheckAvailResponse(int result)
    {
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponse;
        if (result == 0)
        {
            if (CurrentType == Type.CREATE)
            {
                Toast.MakeKeyText( "Guild_notHaveThisName" );
            }
            if (isModifyGuildName && CurrentType == Type.MODIFY)
            {
                isModifyGuildName = false;
                ModifyGuildName();
            }
        }
        else                            //确认存在错误码
        {
            GuildErrorKey.HandleErrorKey( result );
        }
    }

    private void CheckGuildNameByServerForCreate(string guildName)
    {
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponseForCreate;
        GuildModel.Instance.OnCheckAvailResponse += OnCheckAvailResponseForCreate;
        GuildSendData.CheckGuildName(guildName);
    }

    /// <summary>
    /// HasEnoughMoney receives CreateGuild as a callback; when it returns true, the confirmation
    /// box is opened here directly.
    /// </summary>
    private void OnCheckAvailResponseForCreate(int result)
    {
        GuildModel.Instance.OnCheckAvailResponse -= OnCheckAvailResponseForCreate;
        if (result == 0)
        {
            bool enough = UtilsEx.HasEnoughMoney((MoneyType)GuildDefine.CreateGuildPriceCurrency,
                            GuildDefine.CreateGuildPrice,
                            true, CreateGuild);
            if (enough)
            {
                CreateGuild();
            }
        }                           //确认存在错误码
        else
        {
            GuildErrorKey.HandleErrorKey( result );
        }
    }

    #endregion

    #region Check & UI

    /// <summary>
    /// The checks run in order, and the first failure shows its toast and returns false: empty,
    /// illegal content in the name input, the input's placeholder text, longer than
    /// GuildDefine.NAME_LENGTH, then unsupported characters or emoji.
    /// </summary>
    private bool CheckGuildName(string guildName)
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
        if (CharacterFilter.IsNotSupported(guildName)
            || CharacterFilter.IsContainsEmoji(guildName))
        {
            Toast.MakeKeyText(GuildDefine.ERR_KEY_GUILDNAME_ILLEGAL);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reached only through the LogoIdSelected setter. It draws the logo and makes sure the logo
    /// object is visible.
    /// </summary>
    private void OnSelectLogoFinish(int logoId)
    {
        SetLogoSprite(logoId);
        GuildLogo.gameObject.SetActive(true);
    }

    private void SetLogoSprite(int logoId)
    {
        // Negative ids, such as the -1 "none" value, leave the current sprite as it is.
        if (logoId >= 0)
        {
            GuildLogo.SetUI(logoId,1f);
        }
    }

    #endregion

    #endregion
}
