/*
 * Abstract base for one guide sequence identified by a FocusId, holding TipData steps addressed
 * from 1. Register attaches a target object to a step and, for dialog steps, wires the dialog
 * click to Click. Display and Click both pass through CanShowStep, which checks the global newbie
 * switch, TipManager state and the step range, before calling the subclass's OnDisplay or OnClick.
 * Progress queries and done reports go to TipManager keyed by id.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;

public abstract class Tip
{
    public FocusId id = FocusId.None;
    protected List<TipData> Steps = new List<TipData>();

    /// <summary>
    /// A CurStep value meaning the sequence is finished; Register and CanShowStep refuse every step
    /// while it is set.
    /// </summary>
    public const int StepDoneFlag = 30;
    public Tip()
    {
    }

    public RequireCondition EnableCondition;

    public int _CurStep;
    public int CurStep
    {
        get { return _CurStep; }
        set { _CurStep = value; }
    }

    /// <summary>
    /// Step currently on screen, reset to 0 by OnRelease; IsShowed compares against it.
    /// </summary>
    public int ShowingStep;
    public object userData;

    public int FlagStep
    {
        get
        {
            return Singleton<TipManager>.Instance.FlagStep(id);
        }
    }
    public int ActualStep
    {
        get
        {
            return Singleton<TipManager>.Instance.ActualStep(id);
        }
    }

    /// <summary>
    /// Steps are addressed from 1, so this[1] is Steps[0]; out-of-range indexes such as 0 or
    /// StepCount + 1 give null.
    /// </summary>
    public TipData this[int index]
    {
        get
        {
            index--;
            if (index < 0 || index >= Steps.Count)
                return null;
            return Steps[index];
        }
    }

    public int StepCount
    {
        get { return Steps.Count; }
    }

    public void AddStep(TipData step)
    {
        Steps.Add(step);
    }

    public void Register(GameObject target, int step)
    {
        // Nothing is registered once the sequence is finished or when the step lies beyond the
        // list.
        if (CurStep == StepDoneFlag || step > Steps.Count)
            return;
        TipData data = this[step];
        data.UnInit();
        data.focusTarget = target;
        AddFocusTarget(target, step);
        // Dialog steps advance normally on click unless they name a jump scene other than the
        // current one; then next is false and the following step is not displayed yet.
        if ((data.tipStyle & TipStyle.DialogTip) == TipStyle.DialogTip)
        {
            data.OnDialogClickCalls = () =>
                {
                    if (data.jumpSceneId != SceneId.None &&
                        Singleton<SceneManager>.Instance.CurrentScene.Id != data.jumpSceneId)
                    {
                        Click(step, false);
                    }
                    else
                    {
                        Click(step);
                    }
                };
        }
    }

    private void AddFocusTarget(GameObject target, int step)
    {
        // Null targets are ignored; the first registered target also becomes focusTarget if none
        // is set.
        if (target == null)
            return;
        var tip = this[step];
        tip.focusTargetList.Add(target);
        if (tip.focusTarget == null)
            tip.focusTarget = target;


    }

    public void SetStepStartCallBack(int step, Action callback)
    {
        var tip = this[step];
        // Remove-then-add keeps the same callback from being attached twice.
        tip.OnStepStart -= callback;
        tip.OnStepStart += callback;
    }

    public void ClearStepStartCallBack(int step)
    {
        var tip = this[step];
        tip.OnStepStart = null;
    }

    public void SetStepFinishCallBack(int step, Action callback)
    {
        var tip = this[step];
        tip.OnStepFinish -= callback;
        tip.OnStepFinish += callback;
    }

    public void ClearStepFinishCallBack(int step)
    {
        var tip = this[step];
        tip.OnStepFinish = null;
    }


    protected abstract void OnDisplay(int step);
    protected abstract void OnClick(int step, bool next = true, int overStep = 1);

    public void Display()
    {
        Display(CurStep);
    }

    public void Display(int step)
    {
        if (!CanShowStep(step))
            return;
        OnDisplay(step);
    }

    public void Click(int step, bool next = true, int overStep = 1)
    {
        if (!CanShowStep(step))
            return;

        TipData tip = this[step];

        // The ambush event fires only when the clicked step is the current step and has a nonzero
        // ambushId.
        if (CurStep == step && tip != null)
        {
            if (tip.ambushId != 0)
            {
                DataAmbush.OnEvent(tip.ambushId);
            }
        }

        OnClick(step, next, overStep);
    }

    public bool CanShow()
    {
        return TipManager.CanTip(id);
    }

    public bool CanShowStep(int step)
    {
        if (!GlobalConfig.IsOpenNewBeeProgress)
            return false;
        if (!Singleton<TipManager>.Instance.IsUsingTips(id))
            return false;
        if (!CanShow())
            return false;
        // Valid steps run from 1 to StepCount, and none are valid once CurStep equals
        // StepDoneFlag.
        if (CurStep == StepDoneFlag || step > Steps.Count || step < 1)
            return false;
        return true;
    }

    public void SendDone()
    {
        Singleton<TipManager>.Instance.SendDone(id);
    }

    public void SendDone(int step)
    {
        Singleton<TipManager>.Instance.SendDone(id, step);
    }

    public bool IsStepDone(int step)
    {
        return Singleton<TipManager>.Instance.IsStepDone(id, step);
    }
    public abstract bool IsAllStepDone();

    /// <summary>
    /// Out-of-range steps are never reported as showing.
    /// </summary>
    public bool IsShowed(int step)
    {
        var tip = this[step];
        if (tip == null)
            return false;
        return step == ShowingStep;
    }

    public void UIShow(int step)
    {
        if (this[step] != null)
            this[step].UIShow();
    }

    public void UIHide(int step)
    {
        if (this[step] != null)
            this[step].UIHide();
    }

    /// <summary>
    /// Restarts at step 1 with nothing showing and releases each step's data.
    /// </summary>
    public void OnRelease()
    {

        CurStep = 1;
        ShowingStep = 0;
        for (int i = 0; i < Steps.Count; i++)
        {
            Steps[i].OnRelease();
        }
    }

    public delegate Boolean RequireCondition();
}
