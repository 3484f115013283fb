/*
 * Runs the chat horn broadcast window, where the player picks a horn kind (big or super), picks
 * one horn from the matching list, types a message with a live styled preview, and sends it after
 * permission, resource and confirmation checks. The static Show methods first ask ChatSystem to
 * refresh the horn list, then load and instantiate the prefab asynchronously and hand the
 * component to a callback; the invite variants set guild or PVP invite data, whose setters rebuild
 * the preview. _showSpeakerListData and _curSpeakerIdx are the shared selection that the list,
 * preview, send and description code all read. The static last-used id and type outlive the
 * window, so the next opening preselects the horn last sent with.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;
using Assets.Scripts.Custom.Utils;

public class UISpeakerWindow : UIBehaviour
{
    /// <summary>
    /// Prefab path that Show loads asynchronously before instantiating the window.
    /// </summary>
    private const string SpeakerWindowPath = "ResUIPrefabs/ChatWindow/ChatSpeakerWindow";

    [SerializeField]
    protected UIEventListener _closeBtnEvent;
    [SerializeField]
    protected UIEventListener _backScreenEvent;
    [SerializeField]
    protected UIEventListener _speakerDescEvent;
    [SerializeField]
    protected UIEventListener _bigSpeakerBtnEvent;
    [SerializeField]
    protected UIEventListener _superSpeakerBtnEvent;
    [SerializeField]
    protected UIEventListener _sendBtnEvent;
    [SerializeField]
    protected UIEventListener _faceBtnEvent;
    [SerializeField]
    protected UIEventListener _faceBgEvent;
    [SerializeField]
    protected UIEventListener _faceCloseBtnEvent;
    [SerializeField]
    protected UIWrapTable _speakerListTable;
    [SerializeField]
    protected UILabel _speakerNameLabel;
    [SerializeField]
    protected UILabel _speakerNumLabel;
    [SerializeField]
    protected UILabel _speakerMaxTimeLabel;
    [SerializeField]
    protected UILabel _speakerCostNumLabel;
    [SerializeField]
    protected TextureTemplateViewCtrl _speakerCostTypeIcon;
    [SerializeField]
    protected UISprite _speakerBgSprite;
    [SerializeField]
    protected UIInput _msgInput;
    [SerializeField]
    protected GameObject _faceContainer;
    [SerializeField]
    protected UIWrapTable _faceTable;
    [SerializeField]
    protected UIToggle _bigSpeakerToggle;
    [SerializeField]
    protected UIToggle _superBigSpeakerToggle;
    [SerializeField]
    protected Transform _msgPreviewTsf;
    /// <summary>
    /// Holds the preview background effect built for the selected horn, so the next selection can
    /// destroy it before loading a replacement.
    /// </summary>
    private GameObject _msgBgEffect;
    /// <summary>
    /// Text put back into the input when the trimmed input is empty and after each send; only
    /// ShowPvpInvite sets it to something non-empty.
    /// </summary>
    private string _defualtValue = string.Empty;
    /// <summary>
    /// Static, so it survives window destruction; set when a send starts and read by
    /// BuildSpeakerList to preselect the same horn next time; -1 matches no item.
    /// </summary>
    static int _lastUseSpeakerId = -1;
    /// <summary>
    /// Static; while it still holds default(ChatSpeakerType), no send has happened yet and OnInit
    /// opens on the big horn tab.
    /// </summary>
    static ChatSpeakerType _lastUseSpeakerType;
    /// <summary>
    /// Reference taken from ChatMain in OnInit; when it is null, BuildSpeakerList returns early and
    /// leaves the shown list empty.
    /// </summary>
    private List<ChatSpeakerDefine> _speakerListData;
    /// <summary>
    /// Entries of _speakerListData whose Type matches the current tab, in source order; wrap table
    /// cell indices and _curSpeakerIdx both index into this list.
    /// </summary>
    private List<ChatSpeakerDefine> _showSpeakerListData = new List<ChatSpeakerDefine>();
    private ChatSpeakerType _curSpeakerType;
    /// <summary>
    /// Index into _showSpeakerListData, not into the full _speakerListData.
    /// </summary>
    private int _curSpeakerIdx = 0;
    /// <summary>
    /// -1 means no guild invite; the preview adds the guild prefix only when this is greater than
    /// 0, while sends pass it on unchanged.
    /// </summary>
    private int _guildId = -1;
    /// <summary>
    /// The setter rebuilds the preview at once, so the guild invite prefix shows as soon as the id
    /// is assigned.
    /// </summary>
    public int GuildID
    {
        set
        {
            _guildId = value;
            onInputCommit();
        }
        get { return _guildId; }
    }

    private PvpInviteData _pvpInviteData;
    /// <summary>
    /// The setter rebuilds the preview with the PVP invite prefix; when a guild id above 0 is also
    /// set, the guild prefix wins in the preview.
    /// </summary>
    public PvpInviteData InviteData
    {
        set
        {
            _pvpInviteData = value;
            onInputCommit();
        }
        get { return _pvpInviteData; }
    }

    #region 生命周期
    /// <summary>
    /// Wires every button and input handler, hides the face panel, builds the horn list for the
    /// last-used tab, builds the first preview and listens for scene changes. The list is built
    /// before onInputCommit because the preview reads the selected entry of _showSpeakerListData.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        _speakerDescEvent.onClick = onSpeakerDescClick;
        _closeBtnEvent.onClick = onCloseBtnClick;

        _bigSpeakerBtnEvent.onClick = onBigSpeakerBtnClick;
        _superSpeakerBtnEvent.onClick = onSuperSpeakerBtnClick;
        _sendBtnEvent.onClick = onSendBtnClick;

        _faceBtnEvent.onClick = onFaceBtnClick;
        _faceBgEvent.onClick = onFaceBgClick;
        _faceCloseBtnEvent.onClick = onFaceBgClick;
        _faceContainer.gameObject.SetActive(false);

        _speakerListData = ChatMain.GetInstance().SpeakerList;

        _msgInput.onSubmit.Add(new EventDelegate(onInputCommit));
        _msgInput.onChange.Add(new EventDelegate(onInputChange));

        // startsActive is assigned so the toggles come up on the matching tab; the two flags are
        // set as opposites so exactly one tab starts on.
        if (_lastUseSpeakerType != default(ChatSpeakerType))
        { 
            _bigSpeakerToggle.startsActive = _lastUseSpeakerType == ChatSpeakerType.BigSpeaker;
            _superBigSpeakerToggle.startsActive = _lastUseSpeakerType == ChatSpeakerType.SuperSpeaker;
            BuildSpeakerList(_lastUseSpeakerType);
        }
        else
        {
            _bigSpeakerToggle.startsActive = true;
            _superBigSpeakerToggle.startsActive = false;
            BuildSpeakerList(ChatSpeakerType.BigSpeaker);
        }
        
        onInputCommit();

        // Removed again in OnSceneChange and OnDestroy; removing a handler that is no longer
        // subscribed is a no-op for C# events, so both paths can run.
        SceneManager.OnChangeToScene += OnSceneChange;
    }

    /// <summary>
    /// Closing plays the hide tween first, and the window object is destroyed only once that tween
    /// ends.
    /// </summary>
    public override void OnHideTweenFinish()
    {
        base.OnHideTweenFinish();
        OnClose();
    }
    
    /// <summary>
    /// Unsubscribes before destroying, so the handler cannot fire for this window again.
    /// </summary>
    public void OnSceneChange(SceneGame scene)
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
        OnClose();
    }
    
    void OnDestroy()
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
    }

    public void OnClose()
    {
        Destroy(gameObject);
    }
 

    /// <summary>
    /// Sets the default invite text into the input before assigning InviteData, because the
    /// InviteData setter rebuilds the preview from the input value.
    /// </summary>
    public static void ShowPvpInvite(PvpInviteData data, Action<UISpeakerWindow> showCallback = null)
    {
        Show(delegate(UISpeakerWindow window)
        {
            window._defualtValue = Singleton<UIText>.Instance.GetTextValue("一起来飞车~");

            window._msgInput.value = window._defualtValue;
            window.InviteData = data;

            if (showCallback != null)
            {
                showCallback(window);
            }
        });
    }

    /// <summary>
    /// Assigning GuildID inside the callback rebuilds the preview with the guild prefix before the
    /// caller's callback runs.
    /// </summary>
    public static void ShowGuildInvite(int guildId, Action<UISpeakerWindow> showCallback = null)
    {
        Show(delegate(UISpeakerWindow window)
        {
            window.GuildID = guildId;
            if (showCallback != null)
            {
                showCallback(window);
            }
        });
    }

    /// <summary>
    /// Shows a blocking loading overlay, waits for the refreshed horn list, removes the overlay,
    /// then loads and instantiates the prefab and passes its UISpeakerWindow component to
    /// showCallback, which may be null.
    /// </summary>
    public static void Show(Action<UISpeakerWindow> showCallback = null)
    {
        Loading.ShowSimple(-1f, true, null);

        ChatSystem.GetInstance().RequestUpdateSpeakerList(delegate()
        {
            Loading.DismissImmediate(LoadingKey.Global);

            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(SpeakerWindowPath, delegate (GameObject objInt, object data)
            {
                GameObject obj = Instantiate(objInt);
                UISpeakerWindow window = obj.GetComponent<UISpeakerWindow>();

                if (showCallback != null)
                {
                    showCallback(window);
                }
            }, null);
        });
    }
    #endregion 生命周期

    #region UI初始化.刷声列表
    /// <summary>
    /// Filters the full list to the requested kind, mapping SuperSpeaker to Type 2 and any other
    /// kind to 1, and selects the last-used horn if present. Example: Types [1,2,1] with the
    /// last-used id on the third entry and BigSpeaker give a shown list of entries 0 and 2, and
    /// _curSpeakerIdx becomes 1.
    /// </summary>
    protected void BuildSpeakerList(ChatSpeakerType type)
    {
        if (_speakerListData == null)
        {
            return;
        }

        _curSpeakerType = type;

        // Reset to 0 so the first entry is selected when the last-used id is not among the shown
        // entries.
        _curSpeakerIdx = 0;
        int speakerType = type == ChatSpeakerType.SuperSpeaker ? 2 : 1;
        //找到需要的喇叭类型
        _showSpeakerListData.Clear();
        for (int i = 0; i < _speakerListData.Count; i++)
        {
            ChatSpeakerDefine info = _speakerListData[i];
            if (info.Type != speakerType)
            {
                continue;
            }
            _showSpeakerListData.Add(info);
            if (_lastUseSpeakerId == _speakerListData[i].ItemId)
            {
                _curSpeakerIdx = _showSpeakerListData.Count - 1;
            }
        }

        // The cell callback is set before ResetWrapTable so the cells it lays out are filled by
        // onSpeakerChange.
        _speakerListTable.OnItemChange = this.onSpeakerChange;
        _speakerListTable.ResetWrapTable(_showSpeakerListData.Count, 0);
        // needTips is false so opening a tab does not pop a permission message for a locked horn.
        onSpeakerCellClick(_curSpeakerIdx, false);
    }
    #endregion UI初始化.刷声列表

    #region input操作
    /// <summary>
    /// Rejects a click when the selection index is out of range or the entry is null, explains a
    /// locked horn with its permission text, and rejects an empty trimmed message with a toast.
    /// Otherwise the resource check runs, and the guards are repeated in its callback because a
    /// dialog may sit between the click and the send.
    /// </summary>
    protected void onSendBtnClick(GameObject obj)
    {
        if (_showSpeakerListData == null)
        {
            return;
        }
        if (_showSpeakerListData.Count <= _curSpeakerIdx)
        {
            return;
        }
        if (_showSpeakerListData[_curSpeakerIdx] == null)
        {
            return;
        }
        if (_showSpeakerListData[_curSpeakerIdx].HaveAutority() == false)
        {
            HornInfo info = HornInfo.GetById(_showSpeakerListData[_curSpeakerIdx].ItemId);
            MsgBox.Show(getSpeakerLimitStr(info), MsgBoxType.OK_ONLY);
            return;
        }

        // The message is captured here, so text typed while the confirm dialog is open is not what
        // gets sent.
        string msg = _msgInput.value.TrimEx();
        if (string.IsNullOrEmpty(msg))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_MsgIsNotNull"), 2f, ToastMark.correct);
            return;
        }
        CheckSpeakerResourcesEnough(delegate()
        {
            if (_showSpeakerListData == null)
            {
                return;
            }
            if (_showSpeakerListData.Count <= _curSpeakerIdx)
            {
                return;
            }
            if (_showSpeakerListData[_curSpeakerIdx] == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            sendSpeakerMsgProtocol(msg);
        });
    }

    /// <summary>
    /// Records the horn id and tab as last used before the request, then sends with the player's
    /// server id. The two calls differ only in invite fields: without PVP invite data they carry
    /// zero, an empty password, RoomMode.None, GameMode.None and RoomChannel.NewBee.
    /// </summary>
    protected void sendSpeakerMsgProtocol(string msg)
    {
        _lastUseSpeakerId = _showSpeakerListData[_curSpeakerIdx].ItemId;
        _lastUseSpeakerType = _curSpeakerType;

        int servIdx = (int)Singleton<GlobalData>.Instance.PlayerInfo.ServerId;

        // The overlay is dismissed only inside the response callbacks below.
        Loading.ShowSimple(-1f, true, null);
        if (_pvpInviteData != null)
        {
            ChatSystem.GetInstance().SendSpeakerMsg(_showSpeakerListData[_curSpeakerIdx].ItemId, _guildId, msg, servIdx
                , _pvpInviteData.RoomId, _pvpInviteData.Password, _pvpInviteData.RoomMode
                , _pvpInviteData.GameMode, _pvpInviteData.RoomChannel, _pvpInviteData.RoomLevel, delegate()
            {
                // After the response, the selected cell is refreshed without tips so the owned
                // count and cost update, and the input returns to the default text.
                Loading.DismissImmediate(LoadingKey.Global);
                onSpeakerCellClick(_curSpeakerIdx, false);
                clearInput();
            });
        }
        else
        {
            ChatSystem.GetInstance().SendSpeakerMsg(_showSpeakerListData[_curSpeakerIdx].ItemId, _guildId, msg, servIdx, 0, string.Empty
                , RoomMode.None, GameMode.None, RoomChannel.NewBee, 0, delegate()
            {
                Loading.DismissImmediate(LoadingKey.Global);
                onSpeakerCellClick(_curSpeakerIdx, false);
                clearInput();
            });
        }
    }

    /// <summary>
    /// Treats the horn as affordable when at least one horn item is owned, otherwise when the
    /// player's money in the horn's currency reaches currencyNum. An affordable horn asks for
    /// confirmation first. A shortfall in one of the three listed currency codes is handed to
    /// UtilsEx.HasEnoughMoney, which gets the callback; any other currency only shows a message and
    /// never calls back.
    /// </summary>
    protected void CheckSpeakerResourcesEnough(Action callback)
    {
        bool haveResources = false;
        // 检查道具
        int itemId = _showSpeakerListData[_curSpeakerIdx].ItemId;
        HornInfo hornData = HornInfo.GetById(itemId);
        // An owned item is spent before currency, so currency is not checked then. Example: 0
        // owned, currencyNum 100 and a balance of 150 pass the currency branch.
        if (BackPackModel.Instance.GetItemCountById(itemId) > 0)
        {
            haveResources = true;
        }
        //检查货币
        else if ((int)Singleton<GlobalData>.Instance.PlayerInfo.GetMoney(hornData.currencyType) >= hornData.currencyNum)
        {
            haveResources = true;
        }
        else
        {
            haveResources = false;
        }

        if (haveResources)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Chat_Confirm_Send_Speaker"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
            {
                // The send runs only when the dialog result equals default(MsgBoxEvent); any other
                // result drops it.
                if (e == default(MsgBoxEvent))
                {
                    callback();
                }
            });
        }
        else
        {
            if (hornData.currencyType == -1 || hornData.currencyType == -2 || hornData.currencyType == -12)
            {
                UtilsEx.HasEnoughMoney((MoneyType)hornData.currencyType, hornData.currencyNum, true, delegate()
                {
                    callback();
                }, null, null, true);
            }
            else
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Public_Txt_No_Enough_Resources"), MsgBoxType.OK_ONLY);
            }
        }
    }
    #endregion input操作

    #region 发言预览
    /// <summary>
    /// Iterates from the last child down so removal does not shift the indices still to visit.
    /// </summary>
    protected void deleteMsgPreview()
    {
        //预览类发信息禁止直接destroy.
        int count = _msgPreviewTsf.childCount;
        for (int i = count - 1; i >= 0; i--)
        {
            Transform child = _msgPreviewTsf.GetChild(i);
            DestroyImmediate(child.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the preview from the input: clear old children, restore the default text if the
    /// trimmed input is empty, decode and strip illegal text, fall back to a placeholder if nothing
    /// remains, then apply the horn's color, an invite prefix and the horn's font size. The preview
    /// is then generated into _msgPreviewTsf and moved vertically by its line count.
    /// </summary>
    protected void onInputCommit()
    {
        deleteMsgPreview();

        // Reads the selected entry, so _showSpeakerListData must already hold it; OnInit, the tab
        // switch and the cell click all build or select before calling here.
        HornInfo info = HornInfo.GetById(_showSpeakerListData[_curSpeakerIdx].ItemId);

        string prevStr = _msgInput.value.TrimEx();
        if (string.IsNullOrEmpty(prevStr))
        {
            prevStr = _defualtValue;
            // Writing the default back keeps the input and the preview showing the same text.
            _msgInput.value = _defualtValue;
        }

        //优先反编码.反编码会保留#cRRGGBB
        prevStr = Chat_NetSender.NoEncoding(prevStr);
        //替换非法字符
        prevStr = Singleton<GlobalManager>.Instance.DeleteIllegal(prevStr);

        if (string.IsNullOrEmpty(prevStr))
        {
            // Used when decoding and stripping leave nothing, so the horn's styling still shows on
            // placeholder text.
            prevStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_EffectPreview");
        }
        //套用喇叭方案
        prevStr = ChatHelpfulUtil.AddColorStr(prevStr, info.GetLabelHexColor());
        //喇叭公会邀请,喇叭PVP邀请
        if (_guildId > 0)
        {
            prevStr = ChatHelpfulUtil.AddPreGuildInvitation(prevStr);
        }
        else if (_pvpInviteData != null)
        {
            prevStr = ChatHelpfulUtil.AddPrePvpInvitation(prevStr, _pvpInviteData.RoomMode, _pvpInviteData.GameMode, _pvpInviteData.RoomChannel);
        }
        prevStr = ChatHelpfulUtil.AddFontSizeStr(prevStr, info.GetLabelSize());

        UIWidget prevWidget = _msgPreviewTsf.GetComponent<UIWidget>();
        // Height is the label size with a floor of 20: size 18 gives 20, and size 26 gives 26.
        int previewHeight = info.GetLabelSize() > 20 ? info.GetLabelSize() : 20;

        Chat_MsgItem_Info prevInfo = Chat_MsgItemGenerator.Generate(true, false, prevStr, _msgPreviewTsf, new Vector2(prevWidget.width, previewHeight), 2);

        Vector3 pos = _msgPreviewTsf.localPosition;
        // A single line is moved up by half the height, 13 for height 26; more lines move by the
        // full height, 26.
        if (prevInfo.m_LineCount <= 1)
        {
            pos.y = previewHeight * 0.5f;
        }
        else
        {
            pos.y = previewHeight;
        }
        _msgPreviewTsf.localPosition = pos;
    }

    /// <summary>
    /// Caps the input at 50 characters on the super horn tab and 30 otherwise; also called on a tab
    /// switch, so 40 characters typed on the super tab drop to 30 when switching to the big tab.
    /// </summary>
    protected void onInputChange()
    {
        int charLimit = _curSpeakerType == ChatSpeakerType.SuperSpeaker ? 50 : 30;
        _msgInput.value = ChatHelpfulUtil.GetInputLimitStr(_msgInput.value, charLimit);
    }
    #endregion 发言预览

    #region 喇叭列,说明,权限等静态界面的构造.
    /// <summary>
    /// Fills one wrap table cell; indices beyond the shown list are ignored. A horn missing from
    /// the item template table hides the cell and shows a box whose closing closes the window. The
    /// cell's listener parameter stores the index, which onSpeakerCellClick(GameObject) reads back.
    /// </summary>
    protected void onSpeakerChange(int index, Transform tsf)
    {
        if (index >= _showSpeakerListData.Count)
        {
            return;
        }

        ChatSpeakerDefine data = _showSpeakerListData[index];

        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(data.ItemId);
        if (itemInfo == null)
        {
            D.LogError("物品模板表没找到喇叭   id : " + data.ItemId);
            tsf.gameObject.SetActive(false);
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Template_table_not_found ") + data.ItemId, MsgBoxType.OK_ONLY, (msgEvent) =>
            {
                OnClose();
            });
            return;
        }

        UIEventListener eventLsr = tsf.GetComponent<UIEventListener>();
        eventLsr.parameter = index;
        eventLsr.onClick = onSpeakerCellClick;

        TextureTemplateViewCtrl icon = tsf.FindChild("Icon").GetComponent<TextureTemplateViewCtrl>();
        UILabel nameLabel = tsf.FindChild("Name").GetComponent<UILabel>();
        GameObject lockIcon = tsf.FindChild("LockIcon").gameObject;

        icon.SetTextureById(data.ItemId);
        nameLabel.text = itemInfo.m_itemName;

        // The lock icon shows for horns the player lacks permission for; such horns can still be
        // selected.
        lockIcon.SetActive(!data.HaveAutority());

        // Re-checks the toggle on the selected cell when the table refills it.
        if (_curSpeakerIdx == index)
        {
            UIToggle toggle = tsf.GetComponent<UIToggle>();
            toggle.value = true;
        }
    }

    /// <summary>
    /// The template id is read when the description prefab finishes loading, so it follows the
    /// selection at that moment, not at click time.
    /// </summary>
    protected void onSpeakerDescClick(GameObject objClick)
    {
        string windowPath = "ResUIPrefabs/ChatWindow/ChatSpeakerDesc";
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(windowPath, delegate(GameObject obj, object data)
        {
            GameObject chatSpeakerObj = GameObject.Instantiate(obj) as GameObject;
            UISpeakerDesc window = chatSpeakerObj.GetComponent<UISpeakerDesc>();
            //提示信息
            window.TemplateID = _showSpeakerListData[_curSpeakerIdx].ItemId;
        });
    }

    protected void onCloseBtnClick(GameObject obj)
    {
        OnClose();
    }

    #region 权限说明
    /// <summary>
    /// The underlying ints are compared against HornInfo.permission in getSpeakerLimitStr.
    /// </summary>
    public enum PermissionType
    {
        None = 0,
        Level = 1,//等级限制
        VipLevel = 2,//Vip等级限制
        Member = 3,//会员限制
        Rank = 4,//段位限制
        Team = 5,//战队等级限制
        Tuhao = 6,//土豪等级限制
        SVip = 7,//SVIP限制    
    }
    #endregion 权限说明

    /// <summary>
    /// Does nothing when the tab is already current, so the selection is not reset. Otherwise it
    /// rebuilds the list, applies the new character cap, then rebuilds the preview with the newly
    /// selected horn.
    /// </summary>
    protected void onSpeakerBtnClick(ChatSpeakerType type)
    {
        if (_curSpeakerType != type)
        {
            BuildSpeakerList(type);
            onInputChange();
            onInputCommit();
        }
    }

    protected void onBigSpeakerBtnClick(GameObject obj)
    {
        onSpeakerBtnClick(ChatSpeakerType.BigSpeaker);
    }

    protected void onSuperSpeakerBtnClick(GameObject obj)
    {
        onSpeakerBtnClick(ChatSpeakerType.SuperSpeaker);
    }

    /// <summary>
    /// Starts from generic no-permission text and replaces it per permission kind. Level, VipLevel,
    /// Tuhao and SVip format the number in content directly, while Member, Rank and Team map
    /// content to a localized tier name. A content value with no branch leaves the template
    /// unformatted, and an unlisted permission keeps the generic text. Example: Rank with content 2
    /// formats the rank text with the gold tier name.
    /// </summary>
    protected string getSpeakerLimitStr(HornInfo speakerInfo)
    {
        string noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_NO_Authority");
        if (speakerInfo.permission == (int)PermissionType.Level)
        {
            noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Enable_Level");
            noAuthorityStr = string.Format(noAuthorityStr, speakerInfo.content);
        }
        else if (speakerInfo.permission == (int)PermissionType.VipLevel)
        {
            noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Enable_VIP");
            noAuthorityStr = string.Format(noAuthorityStr, speakerInfo.content);
        }
        else if (speakerInfo.permission == (int)PermissionType.Member)
        {
            noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Enable_Member");
            //获取会员限制:普通或是高级
            if (speakerInfo.content == 0)
            {
                noAuthorityStr = string.Format(noAuthorityStr, string.Empty);
            }
            else if (speakerInfo.content == 1)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Simple_Member"));
            }
            else if (speakerInfo.content == 2)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_High_Member"));
            }
        }
        else if (speakerInfo.permission == (int)PermissionType.Rank)
        {
            noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Enable_Rank");
            if (speakerInfo.content == 0)
            {
                noAuthorityStr = string.Format(noAuthorityStr, string.Empty);
            }
            else if (speakerInfo.content == 1)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Rank_Silver"));
            }
            else if (speakerInfo.content == 2)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Rank_Gold"));
            }
            else if (speakerInfo.content == 3)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Rank_Platinum"));
            }
            else if (speakerInfo.content == 4)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Rank_Diamond"));
            }
            else if (speakerInfo.content == 5)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Rank_Master"));
            }
        }
        else if (speakerInfo.permission == (int)PermissionType.Team)
        {
            noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Enable_Team");
            // 战队红名 （成员或以上）
            if (speakerInfo.content == 0)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Team_Member"));
            }
            // 战队金名（管理员或以上用户）
            else if (speakerInfo.content == 1)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Team_Manager"));
            }
            // 战队绿名（副队长或者队长）
            else if (speakerInfo.content == 2)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Team_ViceAndMainLeader"));
            }
            // 战队队长
            else if (speakerInfo.content == 3)
            {
                noAuthorityStr = string.Format(noAuthorityStr, Singleton<UIText>.Instance.GetTextValue("Public_Txt_Team_Leader"));
            }
        }
        else if (speakerInfo.permission == (int)PermissionType.Tuhao)
        {
            //土豪等级
            noAuthorityStr = Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Enable_Tuhao");
            noAuthorityStr = string.Format(noAuthorityStr, speakerInfo.content);
        }
        else if (speakerInfo.permission == (int)PermissionType.SVip)
        {
            //SVIP 等级
            noAuthorityStr = UIText.Str("王爵等级{0}级以上才能使用此喇叭", speakerInfo.content);
        }
        return noAuthorityStr;
    }

    /// <summary>
    /// Selects a horn by index and fills the name, owned count, duration, cost icon, cost and
    /// background from the item template and horn config; a missing horn config shows a box whose
    /// closing closes the window. The previous effect is destroyed at once, and the new one is
    /// loaded asynchronously. Its callback stores the effect, sets the send button's look by
    /// permission, and shows the permission text only when needTips is true.
    /// </summary>
    protected void onSpeakerCellClick(int index, bool needTips = true)
    {
        _curSpeakerIdx = index;

        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(_showSpeakerListData[index].ItemId);
        HornInfo speakerInfo = HornInfo.GetById(itemInfo.m_templateId);
        if (speakerInfo == null)
        {
            D.LogError("喇叭配置表没有找到对应的喇叭  id : " + itemInfo.m_templateId);
            MsgBox.Show("喇叭配置表没有找到对应的喇叭   id : " + itemInfo.m_templateId, MsgBoxType.OK_ONLY, (msgEvent) =>
             {
                 OnClose();
             });
            return;
        }
        int itemCount = BackPackModel.Instance.GetItemCountById(itemInfo.m_templateId);
        string speakerName = itemInfo.m_itemName;
        float maxTime = speakerInfo.maxTime;
        int speakerCost = speakerInfo.currencyNum;
        string bgName = speakerInfo.background;
        int labelSize = speakerInfo.GetLabelSize();
        Color labelColor = speakerInfo.GetLabelColor();
        string effectPath = speakerInfo.effects;
        //根据数据表数据设置喇叭界面
        _speakerNameLabel.text = speakerName;
        // The owned-count label is visible only when at least one horn item is owned.
        _speakerNumLabel.gameObject.SetActive(itemCount > 0);
        _speakerNumLabel.text = " " + Singleton<UIText>.Instance.GetTextValue("Public_Txt_Own") + itemCount + " ";
        _speakerMaxTimeLabel.text = maxTime + Singleton<UIText>.Instance.GetTextValue("Public_Txt_Second");

        _speakerCostTypeIcon.SetTextureById(speakerInfo.currencyType);
        // Shows "0" when an item is owned because CheckSpeakerResourcesEnough spends the item
        // before any currency; with 0 owned and currencyNum 100 it shows 100.
        _speakerCostNumLabel.text = itemCount > 0 ? "0" : speakerCost.ToString();

        _speakerBgSprite.spriteName = bgName;

        if (_msgBgEffect != null)
        {
            DestroyImmediate(_msgBgEffect);
        }
        buildBgEffect("ResEffects/UI/" + speakerInfo.effects + "_preview", _speakerBgSprite, delegate(GameObject _Effect)
        {
            _msgBgEffect = _Effect;
            UIToggledObjects toggleSprite = _sendBtnEvent.GetComponent<UIToggledObjects>();

            toggleSprite.FlToggle(_showSpeakerListData[index].HaveAutority());

            if (_showSpeakerListData[index].HaveAutority() == false && needTips == true)
            {
                MsgBox.Show(getSpeakerLimitStr(speakerInfo), MsgBoxType.OK_ONLY);
            }
        });
    }

    /// <summary>
    /// An empty path calls back with null at once; otherwise the prefab loads asynchronously, is
    /// instantiated under the widget with local transform values kept, and gets a RenderQueueUtilEx
    /// tied to that widget with offset 1. A failed load also calls back with null.
    /// </summary>
    protected void buildBgEffect(string effectPath, UIWidget basic, Action<GameObject> callback)
    {
        if (string.IsNullOrEmpty(effectPath))
        {
            callback(null);
            return;
        }

        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(effectPath, delegate(GameObject effect, object data)
        {
            if (effect != null)
            {
                GameObject effectClone = GameObject.Instantiate(effect) as GameObject;
                effectClone.transform.SetParent(basic.transform, false);

                RenderQueueUtilEx render = effectClone.GetComponent<RenderQueueUtilEx>();

                if (render == null)
                {
                    render = effectClone.AddComponent<RenderQueueUtilEx>();
                }

                render.basicWidget = basic;
                render.offsetQueue = 1;

                callback(effectClone);
            }
            else
            {
                callback(null);
            }
        });
    }

    /// <summary>
    /// Click handler for cells: reads the index stored by onSpeakerChange and selects with tips on,
    /// so a locked horn explains its requirement. The preview is then rebuilt in the new horn's
    /// color and size.
    /// </summary>
    protected void onSpeakerCellClick(GameObject obj)
    {
        int cellIndex = (int)obj.GetComponent<UIEventListener>().parameter;
        onSpeakerCellClick(cellIndex);
        onInputCommit();
    }
    #endregion 喇叭列,说明,权限等静态界面的构造.

    #region 表情
    protected void onFaceBtnClick(GameObject obj)
    {
        _faceContainer.gameObject.SetActive(true);
        showFaceTable(true);
    }

    protected void onFaceBgClick(GameObject obj)
    {
        showFaceTable(false);
    }

    /// <summary>
    /// The face table is filled once, on its first show, when its item count is still 0; later
    /// shows only toggle the panel.
    /// </summary>
    void showFaceTable(bool isShow)
    {
        if (isShow && _faceTable.ItemCount <= 0)
        {
            _faceTable.OnItemChange = updateCellFace;
            _faceTable.ItemCount = ChatFaceInfos.GetFaceNumbers();
        }
        _faceContainer.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Each face cell reports its selection to addFaceString.
    /// </summary>
    public void updateCellFace(int index, Transform tran)
    {
        UICellChatFace uiChatFaceCell = tran.GetComponentInChildren<UICellChatFace>();
        uiChatFaceCell.selectFace = addFaceString;
        uiChatFaceCell.Info = ChatFaceInfos.GetById(index);
    }

    /// <summary>
    /// Appends the face's display string to the input, closes the face panel and rebuilds the
    /// preview.
    /// </summary>
    public void addFaceString(string faceShowString)
    {
        _msgInput.value = _msgInput.value + faceShowString;
        showFaceTable(false);
        onInputCommit();
    }
    #endregion 表情

    /// <summary>
    /// Returns quietly when the input reference is gone; otherwise resets to the default text and
    /// rebuilds the preview.
    /// </summary>
    protected void clearInput()
    {
        if (_msgInput == null)
        {
            return;
        }
        _msgInput.value = _defualtValue;
        onInputCommit();
    }
}
