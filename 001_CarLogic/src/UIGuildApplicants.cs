/*
 * A panel for reviewing players who have asked to join the guild. On each enable it animates in,
 * adds the shared backdrop, clears the list, subscribes to the applicant-list event and sends the
 * request while a loading indicator shows. OnGetApplicantsResult stores the list and, after 0.1 s,
 * ResultCallDelay sizes the wrap table, whose OnItemChange fills each row and wires agree, reject
 * and select. Agree and reject send a request with a one-shot result handler. Either outcome of
 * agree, and a successful reject, removes the entry at IndexSelected locally, redraws the list and
 * calls the change callback given to Show.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIGuildApplicants : MonoBehaviour
{
    // ===== Scene structure =====
    public UIWrapTable WrapTablelApplicants;
    public UIButton BtnClose;
    public Transform RootTween;
    public GameObject GoLblNoApplicant;
    public GameObject GoTitle;

    // ===== GameData =====
    int IndexSelected;
    /// <summary>
    /// Replaced wholesale by the list from the model in OnGetApplicantsResult, so clearing it in
    /// OnEnable only matters until that arrives.
    /// </summary>
    List<GuildApplicantVO> ListApplicantVo = new List<GuildApplicantVO>();
    System.Action OnGuildApplicantsChange;

    #region Unity Method
    public void Show(System.Action onGuildApplicantsChange)
    {
        this.gameObject.SetActive(true);
        OnGuildApplicantsChange = onGuildApplicantsChange;
    }
    void Awake()
    {
        // -1 means no row is selected. Agree, reject and row taps set it, and the result handlers
        // use it to find which applicant to drop.
        IndexSelected = -1;
        BtnClose.onClick.Add(new EventDelegate(OnClickClose));
        WrapTablelApplicants.OnItemChange = OnItemChange;
    }

    void OnItemChange(int index, Transform tran)
    {
        var item = tran.GetComponent<UIGuildApplicantsItem>();
        // Rows are recycled, so each call rebinds the content and the handlers to the row's
        // current index.
        item.UIContent(ListApplicantVo[index]);
        item.OnSelected(index == IndexSelected);

        // Assigning with = replaces the handler left from the row's previous index, so each button
        // fires once for the applicant now shown.
        item.BtnAgree.onClick = (go) =>
        {
            IndexSelected = index;
            GuildVO guildVo = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildData;
            GuildApplicantVO vo = ListApplicantVo[IndexSelected];
            // Removing before adding keeps a single subscription even after repeated taps.
            GuildModel.Instance.OnAddMemberResult -= OnAddMemberResult;
            GuildModel.Instance.OnAddMemberResult += OnAddMemberResult;
            GuildSendData.AddMember(guildVo.guild_id, vo.player_id, vo.player_name);
            Loading.ShowSimple();
        };
        item.BtnReject.onClick = (go) =>
        {
            IndexSelected = index;
            GuildVO guildVo = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildData;
            GuildModel.Instance.OnRemoveApplicantResult -= OnRemoveApplicantResult;
            GuildModel.Instance.OnRemoveApplicantResult += OnRemoveApplicantResult;
            GuildSendData.RemoveApplicant(guildVo.guild_id, ListApplicantVo[IndexSelected].player_id);
            Loading.ShowSimple();
        };
        item.GetComponent<UIEventNotify>().onClick = new EventDelegate(() =>
        { 
            item.OnSelected(true);
            // The old row's transform may be null when it has scrolled out. In that case only the
            // new row is marked.
            Transform tranOld = WrapTablelApplicants.GetItemTranByIndex(IndexSelected);
            if (tranOld != null && IndexSelected != index)
            {
                tranOld.GetComponent<UIGuildApplicantsItem>().OnSelected(false);
            }
            IndexSelected = index;
        });
    }

    void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        UIHelper.PingPongShow(RootTween, () => { });
        // The backdrop added here is removed in OnDisable, so the two calls stay paired.
        UIGuildScene.Instance.GenerateBgMsgbox(transform);

        IndexSelected = -1;
        GuildVO guildVo = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildData;
        ListApplicantVo.Clear();
        GuildModel.Instance.OnGetApplicantsResult -= OnGetApplicantsResult;
        GuildModel.Instance.OnGetApplicantsResult += OnGetApplicantsResult;
        GuildSendData.GetApplicantList(guildVo.guild_id);
        Loading.ShowSimple();
    }

    void OnDisable()
    {
        UIGuildScene.Instance.HideBgMsgbox();

        // Zeroing the count stops a reopened panel from drawing stale rows before the new list
        // arrives.
        WrapTablelApplicants.ItemCount = 0;
        GuildModel.Instance.OnGetApplicantsResult -= OnGetApplicantsResult;
        GuildModel.Instance.OnAddMemberResult -= OnAddMemberResult;
        GuildModel.Instance.OnRemoveApplicantResult -= OnRemoveApplicantResult;
    }

    #endregion

    private void OnGetApplicantsResult(int count, List<GuildApplicantVO> list)
    {
        GuildModel.Instance.OnGetApplicantsResult -= OnGetApplicantsResult;
        ListApplicantVo = list;
        // Invoke looks the method up by name, so ResultCallDelay must keep that name.
        base.Invoke("ResultCallDelay", 0.1f);
    }

    private void ResultCallDelay()
    {
        Loading.DismissSimple();

        int count = ListApplicantVo.Count;
        int stIndex = 0;

        // The start row keeps the selection in view. With no selection it is 0; past the end of
        // the list it is the last item; otherwise it is three rows above the selection, floored at
        // 0. For example, a count of 10 with a selection of 5 gives 2.
        if (IndexSelected == -1)
        {
            stIndex = 0;
        }
        else if (count <= IndexSelected)
        {
            stIndex = count - 1;
            if (stIndex < 0)
            {
                stIndex = 0;
            }
        }
        else
        {
            // After removeSelectedApplicant, IndexSelected is already -1 by the time this delayed
            // call runs, so the list restarts at 0.
            stIndex = IndexSelected - 3;
            if (stIndex < 0)
            {
                stIndex = 0;
            }
        }
        WrapTablelApplicants.startIndex = stIndex;
        WrapTablelApplicants.ItemCount = ListApplicantVo.Count;

        GoLblNoApplicant.SetActive(count == 0);
        GoTitle.SetActive(count > 0);
    }

    private void OnRemoveApplicantResult(int result)
    {
        GuildModel.Instance.OnRemoveApplicantResult -= OnRemoveApplicantResult;
        if (result == 0)
        {
            Toast.MakeKeyText("Guild_RemoveApplicantSuccess");
            removeSelectedApplicant();
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
            // Only this failure path dismisses the loading indicator here. The other paths leave
            // it to ResultCallDelay.
            Loading.DismissSimple();
        }
    }

    private void removeSelectedApplicant()
    {
        // Requires IndexSelected to be a valid index into the list.
        ListApplicantVo.RemoveAt(IndexSelected);
        // IndexSelected is reset right after scheduling the redraw, before the redraw runs.
        base.Invoke("ResultCallDelay", 0.1f);
        IndexSelected = -1;
        // Called without a null check, so Show must have supplied the callback.
        OnGuildApplicantsChange();
    }


    private void OnAddMemberResult(int result)
    {
        GuildModel.Instance.OnAddMemberResult -= OnAddMemberResult;
        if (result == 0)
        {
            // The name is read before removeSelectedApplicant drops the entry.
            Toast.MakeText(string.Format(UIText.Instance.GetTextValue("Guild_Agree_Player_Join"), ListApplicantVo[IndexSelected].player_name), 2f, ToastMark.correct);
            removeSelectedApplicant();
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
            // A failed agree also removes the applicant and redraws the list, which dismisses the
            // loading indicator.
            removeSelectedApplicant();
        }
    }
}
