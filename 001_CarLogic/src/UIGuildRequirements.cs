/*
 * Lets a guild pick its join requirement: a left list of main options and, for most of them, a
 * right-side list of values. It then sends the choice to the server and writes it back into the
 * guild on success. Setting Visable to true reads the guild's current option and value, rebuilds
 * the main list and preselects the matching option. Value lists are built lazily the first time
 * their main option is turned on. dictToggles links every main toggle to its value toggles, and
 * the confirm handler searches it to build the request. Confirm turns the selection into the
 * apply_* fields, sends them, and waits for a one-shot OnUpdateGuildInfo reply that closes the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuildRequirements : UIBehaviour {
    /// <summary>
    /// Main options and values use separate toggle groups, so choosing a value does not clear the
    /// chosen main option.
    /// </summary>
    public const int c_MainToggleGroupId = 2000;
    public const int c_ValueToggleGroupId = 2001;

    UITable mainTable;
    GameObject lefSide;
    GameObject rightSide;
    GameObject mainTemplate;
    GameObject subTemplate;
    GameObject subClipTemplate;
    UIButton btnConfirm;
    UILabel lblSubValueText;

    public UIScreenPlayTween screenTw;
    public GuildVO guild;
    /// <summary>
    /// These hold the last values sent by OnConfirmButtonClick; they are copied into guild only
    /// when the server answers with 0.
    /// </summary>
    public int apply_open;
    public int apply_driving;
    public int apply_ranking;
    public int apply_role_lvl;
    public int apply_quality;

    /// <summary>
    /// Each main toggle maps to its value toggles. The list stays empty until BuildSubRequirement
    /// fills it, and it always stays empty for MainId 1 and 2.
    /// </summary>
    Dictionary<UIToggle, List<UIToggle>> dictToggles = new Dictionary<UIToggle, List<UIToggle>>();

    /// <summary>
    /// A value of -1 means no preselection is pending. Both are set from the guild when the panel
    /// is shown and cleared after first use, so later builds or clicks do not reapply the saved
    /// choice.
    /// </summary>
    int initMainId = -1;
    int initSubId = -1;

    public override void OnInit() {
        mainTable = UIHelper.FindNodeByPath<UITable>("RootTween/Content/LeftLayout/Content/ClipPanel/Table", transform);
        lefSide = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/LeftLayout/Content", transform);
        rightSide = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/RightLayout/Content", transform);

        mainTemplate = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/MainTemplate", transform);
        subTemplate = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/ValueTemplate", transform);
        subClipTemplate = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/ClipPanelTemplate", transform);
        btnConfirm = UIHelper.FindNodeByPath<UIButton>("RootTween/Content/ButtonConfirm", transform);

        lblSubValueText = UIHelper.FindNodeByPath<UILabel>("RootTween/Content/RightLayout/LabelMainFormat", transform);
        screenTw = GetComponent<UIScreenPlayTween>();
    }

    /// <summary>
    /// Moves the shared background box under this panel while it is enabled; OnDisable hides it
    /// again.
    /// </summary>
    public void OnEnable() {
        UIGuildScene.Instance.GenerateBgMsgbox(transform);
    }

    void OnDisable() {
        UIGuildScene.Instance.HideBgMsgbox();
    }

    protected override void OnRegister() {
        AddButtonClick(btnConfirm, OnConfirmButtonClick);
    }

    protected override void UnRegister() {
    }

    public override void OnRelease() {
        GuildModel.Instance.OnGetLevelConfigResult -= OnGetLevelConfigResult;
        GuildModel.Instance.OnUpdateGuildInfo -= RepsOnUpdateGuildInfo;
    }

    public override bool Visable {
        get { return base.Visable; }
        set {
            base.Visable = value;
            if (value == true) {
                // Only the first main id returned is used for preselection.
                int[] idArr = GuildDefine.GetRequirementMainIds(guild);
                initMainId = idArr[0];
                initSubId = GuildDefine.GetRequirementSubId(guild);
                BuildMainRequirements();
            }
        }
    }

    void OnGetLevelConfigResult(int count) {
        GuildModel.Instance.OnGetLevelConfigResult -= OnGetLevelConfigResult;
        if (GuildDefine.GuildRequirementList.Count > 0) {
            BuildMainRequirements();
        } else {
            Toast.Debug("服务器没有返回申请条件列表", 0);
        }
    }

    /// <summary>
    /// Rebuilds both sides from scratch: old main items and any value panels on the right are
    /// destroyed and the map is cleared, so value panels from an earlier showing are rebuilt on
    /// demand.
    /// </summary>
    void BuildMainRequirements() {
        Transform tf = mainTable.transform;
        for (int i = tf.childCount - 1; i >= 0; --i) {
            Destroy(tf.GetChild(i).gameObject);
        }
        tf = rightSide.transform;
        for (int i = tf.childCount - 1; i >= 0; --i) {
            Destroy(tf.GetChild(i).gameObject);
        }
        dictToggles.Clear();

        List<GuildRequirementVo> list = GuildDefine.GuildRequirementList;
        for (int i = 0, imax = list.Count; i < imax; ++i) {
            GameObject go = Instantiate(mainTemplate) as GameObject;
            go.SetActive(true);
            go.transform.parent = mainTable.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            UIToggle toggle = go.GetComponent<UIToggle>();
            UIDataBind bind = go.AddComponent<UIDataBind>();

            UILabel lbl = go.transform.Find("Label").GetComponent<UILabel>();

            GuildRequirementVo vo = list[i];
            go.name = vo.MainId.ToString();
            toggle.group = c_MainToggleGroupId;
            lbl.text = Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main" + vo.MainId);
            bind.parameter = vo;

            AddToggleClick(toggle, OnMainRequirementClick);
            dictToggles.Add(toggle, new List<UIToggle>());
            // Checks only the option matching the guild's current setting; when initMainId is -1,
            // none is checked.
            toggle.Set(vo.MainId == initMainId);
        }
        // Cleared so the saved option is applied only on this build.
        initMainId = -1;
        mainTable.repositionNow = true;
    }

    /// <summary>
    /// Creates one scrollable panel under the right side for this option and registers it with the
    /// main toggle's UIToggledObjects, so the panel shows while that option is on.
    /// </summary>
    void BuildSubRequirement(UIToggle mainToggle, GuildRequirementVo vo) {
        if (vo.ValueId == null || vo.ValueId.Length <= 0) {
            return;
        }
        UIToggledObjects uiTgobj = mainToggle.GetComponent<UIToggledObjects>();
        if(uiTgobj == null) {
       		uiTgobj = mainToggle.gameObject.AddComponent<UIToggledObjects>();
       		uiTgobj.activate = new List<GameObject>();
       		uiTgobj.deactivate = new List<GameObject>();
       	}

        GameObject clipGo = Instantiate(subClipTemplate) as GameObject;
        UITable subTable = clipGo.transform.Find("ClipPanel/Table").GetComponent<UITable>();
        UIScrollView scroll = clipGo.transform.Find("ClipPanel").GetComponent<UIScrollView>();
        clipGo.name = Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main" + vo.MainId);
        clipGo.transform.parent = rightSide.transform;
        clipGo.transform.localPosition = Vector3.zero;
        clipGo.transform.localScale = Vector3.one;
        uiTgobj.activate.Add(clipGo);
        for (int i = 0, imax = vo.ValueId.Length; i < imax; ++i) {
            // A value of 0 gets no entry. Items are named by index, so names can skip numbers:
            // ValueId {0, 10, 20} yields items named 1 and 2.
            if (vo.ValueId[i] == 0) {
                continue;
            }
            GameObject go = Instantiate(subTemplate) as GameObject;
            go.SetActive(true);
            go.transform.parent = subTable.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.name = i.ToString();

            UIToggle toggle = go.GetComponent<UIToggle>();
            UIDragScrollView drag = go.GetComponent<UIDragScrollView>();
            UIDataBind bind = go.AddComponent<UIDataBind>();

            UILabel lbl = go.transform.Find("Label").GetComponent<UILabel>();
            int value = vo.ValueId[i];
            toggle.group = c_ValueToggleGroupId;
            drag.scrollView = scroll;
            lbl.text = GuildDefine.GetRequirementsSubString(vo.MainId, vo.ValueId[i]);
            bind.parameter = value;

            // Preselects the value matching the guild's saved value.
            toggle.Set(value == initSubId);
            dictToggles[mainToggle].Add(toggle);
        }
        subTable.repositionNow = true;
    }

    void OnMainRequirementClick() {
        UIToggle toggle = UIToggle.current;
        List<UIToggle> subToggles = dictToggles[toggle];
        // When an option is turned off, its values are unchecked, so the confirm handler cannot
        // pick up a stale value from another option.
        if (toggle.value == false) {
            for (int i = 0, imax = subToggles.Count; i < imax; ++i) {
                subToggles[i].Set(false);
            }
            return;
        }

        UIDataBind bind = UIToggle.current.GetComponent<UIDataBind>();
        GuildRequirementVo vo = (GuildRequirementVo)bind.parameter;
        // Value lists are built only once per option, and never for MainId 1 or 2, which take no
        // value.
        if (vo.ValueId != null && vo.ValueId.Length > 0 && vo.MainId != 1 && vo.MainId != 2 && dictToggles[toggle].Count <= 0) {
            BuildSubRequirement(toggle, vo);
        }
        // 没有设置过 并且有子项列表才会设置第一项
        if (dictToggles[toggle].Count > 0 && initSubId == -1) {
            // A pending saved value means BuildSubRequirement already checked it; otherwise the
            // first value is checked as the default.
            dictToggles[toggle][0].Set(true);
        }

        // 任何人都能申请公会label文本处理
        if (vo.MainId == 1 || vo.MainId == 2) {
            lblSubValueText.gameObject.SetActive(true);
            lblSubValueText.text = Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_MainFormat" + vo.MainId);
        } else {
            lblSubValueText.gameObject.SetActive(false);
        }
        // Cleared so the saved value preselects only on the first click after the panel is shown.
        // For example, a guild saved with MainId 3 and value 30 opens with 30 checked, but
        // switching to option 4 checks that option's first value.
        initSubId = -1;
    }

    void OnConfirmButtonClick() {
        // find select id
        List<UIToggle> tgList = new List<UIToggle>(dictToggles.Keys);
        UIToggle selectMainToggle = null;
        // Takes the first checked main toggle; if none is on, the method returns and nothing is
        // sent.
        for (int i = 0, imax = tgList.Count; i < imax; ++i) {
            if (tgList[i].value) {
                selectMainToggle = tgList[i];
                break;
            }
        }
        if (selectMainToggle == null) {
            return;
        }
        UIToggle selectSubToggle = null;
        if (dictToggles.ContainsKey(selectMainToggle)) {
            tgList = dictToggles[selectMainToggle];
            for (int i = 0, imax = tgList.Count; i < imax; ++i) {
                if (tgList[i].value) {
                    selectSubToggle = tgList[i];
                    break;
                }
            }
        }
        UIDataBind mainBind = selectMainToggle.GetComponent<UIDataBind>();
        GuildRequirementVo mainVo = (GuildRequirementVo)mainBind.parameter;
        // Stays -1 when no value toggle is checked, and that -1 is then sent for options 3 to 6.
        int subValue = -1;
        if (selectSubToggle != null) {
            UIDataBind subBind = selectSubToggle.GetComponent<UIDataBind>();
            subValue = (int)subBind.parameter;
        }

        // write apply param
        apply_open = 0;
        apply_driving = 0;
        apply_ranking = 0;
        apply_role_lvl = 0;
        apply_quality = 0;
        // Every field is reset first, then MainId decides the rest: 1 sends all zeros, 2 sets only
        // apply_open to 1, and 3 to 6 also set one field to the value. For example, MainId 5 with
        // value 100 sends open 1 and ranking 100, with the rest 0.
        if (mainVo.MainId == 1) {
            // 无需申请
        } else if (mainVo.MainId == 2) {
            apply_open = 1;
        } else if (mainVo.MainId == 3) {
            apply_open = 1;
            apply_role_lvl = subValue;
        } else if (mainVo.MainId == 4) {
            apply_open = 1;
            apply_driving = subValue;
        } else if (mainVo.MainId == 5) {
            apply_open = 1;
            apply_ranking = subValue;
        } else if (mainVo.MainId == 6) {
            apply_open = 1;
            apply_quality = subValue;
        }

        // apply button click
        GuildModel.Instance.OnUpdateGuildInfo -= RepsOnUpdateGuildInfo;
        // The handler is removed before being added, so repeated clicks leave only one
        // subscription.
        GuildModel.Instance.OnUpdateGuildInfo += RepsOnUpdateGuildInfo;
        // The request uses the player's own guild id from global data, not the guild field.
        GuildVO guildData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildData;
        GuildSendData.ChangeCondition(guildData.guild_id, apply_open, apply_role_lvl, apply_driving, apply_ranking, apply_quality);
    }
    
    void RepsOnUpdateGuildInfo(int ret) {
        // One-shot: the handler unsubscribes before handling the result.
        GuildModel.Instance.OnUpdateGuildInfo -= RepsOnUpdateGuildInfo;
        // On a nonzero code the error is reported, and the panel stays open with guild unchanged.
        if (ret != 0) {
            GuildErrorKey.HandleErrorKey(ret);
            return;
        }

        guild.apply_open = apply_open;
        guild.apply_quality = apply_quality;
        guild.apply_ranking = apply_ranking;
        guild.apply_role_lvl = apply_role_lvl;
        guild.apply_driving = apply_driving;

        screenTw.PlayHideTween(null);

    }
}
