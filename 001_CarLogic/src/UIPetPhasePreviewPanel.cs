/*
 * Shows the growth phases of the selected pet as a row of toggles and previews the chosen phase.
 * Init finds the widgets by path. Each time the panel is shown, UpdateUI runs one frame later and
 * rebuilds the toggle list from PetData.GetPetPhases. It then switches back on the toggle that was
 * on before, or the first one. Turning a toggle on updates the name and phase labels and asks the
 * parent UIPetInfoWindow to load that phase's pet.
 */
using CarRaceGlobal;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPetPhasePreviewPanel : BaseView
{
    private UITexture texturePhase;
    private UILabel labelPhase;
    private UILabel labelName;
    private UIRepeat repeatPhase;

    public PetData ThePeteData;
    public PetNetVo SelectedPet;

    public UIPetPhasePreviewPanel()
    { }

    public UITexture PreviewTexture { get { return texturePhase; } }

    public override void Init()
    {
        texturePhase = transform.Find("LeftSide/Sprite/_TexturePhase").gameObject.GetComponent<UITexture>();
        labelPhase = transform.Find("LeftSide/Sprite/_LabelPhase").gameObject.GetComponent<UILabel>();
        labelName = transform.Find("LeftSide/Sprite/_LabelName").gameObject.GetComponent<UILabel>();
        repeatPhase = transform.Find("RightSide/_RepeatPhase").gameObject.GetComponent<UIRepeat>();
    }

    public override void Release()
    { }

    Coroutine co;
    /// <summary>
    /// Any running UpdateUI is stopped before a new one starts, so showing the panel twice in quick
    /// succession rebuilds the list once.
    /// </summary>
    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            if (co != null) StopCoroutine(co);
            co = StartCoroutine(UpdateUI());
        }
    }

    public void ResetToggle()
    {
        for (int i = 0, imax = repeatPhase.Count; i < imax; i++)
        {
            GameObject obj = repeatPhase.GetChild(i);
            UIToggle toggle = obj.GetComponent<UIToggle>();
            if (toggle != null)
            {
                toggle.Set(false);
            }
        }
    }

    /// <summary>
    /// Switches every toggle off and returns the last one that was on, or the first item when none
    /// was on. It returns null when the list is empty or the first item has no UIToggle and none
    /// was on.
    /// </summary>
    private UIToggle RestoreToggle()
    {
        UIToggle firstTog = null;
        int count = repeatPhase.Count;
        if (count > 0) firstTog = repeatPhase.GetChild(0).GetComponent<UIToggle>();
        for (int i = 0, imax = repeatPhase.Count; i < imax; i++)
        {
            GameObject obj = repeatPhase.GetChild(i);
            UIToggle toggle = obj.GetComponent<UIToggle>();
            if (toggle != null)
            {
                if (toggle.value) firstTog = toggle;
                toggle.Set(false);
            }
        }
        return firstTog;
    }

    IEnumerator UpdateUI()
    {
        yield return null;
        UIToggle targetTog = RestoreToggle();
        List<PetCfgVo> list = PetData.GetPetPhases(SelectedPet.petId);
        // Called for each item as the repeat lays it out; an index past the phase list only shows
        // a debug message.
        repeatPhase.OnReachCallBack = (obj, index) =>
        {
            if (index >= list.Count)
            {
                MsgBox.ShowDebug("越界");
                return;
            }

            PetCfgVo cfg = list[index];
            UIToggle toggle = obj.GetComponent<UIToggle>();
            UILabel label = obj.transform.Find("Label").GetComponent<UILabel>();
            // The UIDataBind carries the phase config and is passed as the toggle event's user
            // data. The handler is removed before it is added, so it is registered only once.
            UIDataBind stageBind = toggle.gameObject.AddComponent<UIDataBind>();

            label.text = cfg.PetStageName;
            stageBind.parameter = cfg;
            NGUIEvent.RemoveToggle(toggle, OnPetPhaseToggleClick);
            NGUIEvent.AddToggle(toggle, OnPetPhaseToggleClick, stageBind);
        };
        repeatPhase.Count = list.Count;
        // With no earlier selection, the first child is switched on, which needs at least one
        // phase in the list.
        if (targetTog != null)
        {
            targetTog.Set(true);
        }
        else
        {
            repeatPhase.GetChild(0).GetComponent<UIToggle>().Set(true);
        }
    }

    void OnPetPhaseToggleClick(object userData)
    {
        UIDataBind ub = userData as UIDataBind;
        UIToggle toggle = ub.GetComponent<UIToggle>();
        // Ignores events where the toggle is now off, so only the newly selected phase updates the
        // labels and preview.
        if (!toggle.value) return;
        PetCfgVo cfg = ub.parameter as PetCfgVo;
        labelName.text = cfg.petName.ToString();
        labelPhase.text = cfg.PetStageName;


        BaseView parentView = GetParentView();
        // The parent view must be a UIPetInfoWindow, because LoadPreview is called on the cast
        // result.
        UIPetInfoWindow wind = GetParentView() as UIPetInfoWindow;
        wind.LoadPreview(cfg.petId);
    }
}
