/*
 * Shows a step-by-step tutorial overlay, attached to the race camera, for a QTE, Angel or UFO
 * guide. Show stores the type and a close callback, and both activation and prefab build reset
 * step to 0 and advance. Each advance hides all three containers, increments step and shows the
 * active type's '#Step' child. A tap on the transparent box advances unless IsLock is set; the
 * item guides lock at step 2 until NextStep is called. After the last step the guider dismisses
 * itself, reverses its changes to the other UI and runs the close callback.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using CarRaceLogic;
using Assets.Scripts.Custom.Utils;
using AdditionalMethod;

public class PVEGuider : GlobalUI<PVEGuider>, IInit
{
    public enum GuideType
    {
        None,
        QTE,
        Angel,
        UFO
    }

    public Action onCloseEvent;
    public GuideType guideType;
    protected int step;
    protected GameObject QTEContainer;
    protected GameObject AngelContainer;
    protected GameObject UFOContainer;
    protected UIPanel BGPanel;
    protected override UIPopZ.Depth Depth
    {
        get
        {
            return UIPopZ.Depth.Level2;
        }
    }

    protected override bool AllowMultiTouch
    {
        get
        {
            return true;
        }
    }

    public bool IsLock { get; set; }

    public void Init()
    {
    }

    public void Show(GuideType type, Action onCloseEvent)
    {
        this.guideType = type;
        this.onCloseEvent = onCloseEvent;
        Show();
    }

    /// <summary>
    /// Each activation restarts at step 1, since nextStep increments from 0.
    /// </summary>
    protected override void setActive(bool active)
    {
        if (active)
        {
            step = 0;
            nextStep();
        }
        base.setActive(active);
    }

    /// <summary>
    /// The containers are looked up before nextStep runs because it switches all three off.
    /// </summary>
    protected override void onBuildFinish()
    {
        base.onBuildFinish();
        AttachToRaceCamera();
        bfg.AddListener(onMsg);
        QTEContainer = bfg.GetScriptByName<UIMessageSender>("#QTE_GameObj").gameObject;
        AngelContainer = bfg.GetScriptByName<UIMessageSender>("#Angel_GameObj").gameObject;
        UFOContainer = bfg.GetScriptByName<UIMessageSender>("#UFO_GameObj").gameObject;
        BGPanel = bfg.GetScriptByName<UIMessageSender>("#BlackGB").GetComponent<UIPanel>();
        step = 0;
        nextStep();
    }

    protected void AttachToRaceCamera()
    {
        RaceManager.CurRaceMgr.UIManager.RaceCamera.transform.AddChild(target.transform);
    }

    public override void Dismiss()
    {
        base.Dismiss();
        if (onCloseEvent != null)
        {
            onCloseEvent();
        }
    }
    public int CurrentStep
    {
        get
        {
            return step;
        }
    }
    /// <summary>
    /// Clears IsLock first, so it advances even where a tap would be ignored.
    /// </summary>
    public void NextStep()
    {
        IsLock = false;
        nextStep();
    }
    private void nextStep()
    {
        if (IsLock)
        {
            return;
        }
        QTEContainer.SetActive(false);
        AngelContainer.SetActive(false);
        UFOContainer.SetActive(false);
        step++;

        switch (guideType)
        {
            case PVEGuider.GuideType.QTE:
                QTEContainer.SetActive(true);
                NextStep_QTE();
                break;
            case PVEGuider.GuideType.Angel:
                AngelContainer.SetActive(true);
                NextStep_UseItem(AngelContainer);
                break;
            case PVEGuider.GuideType.UFO:
                UFOContainer.SetActive(true);
                NextStep_UseItem(UFOContainer);
                break;
        }
    }

    public void NextStep_QTE()
    {
        UIPanel qtePanel = RaceManager.CurRaceMgr.UIManager.QTETipPanel.BaseObject.GetComponent<UIPanel>();
        // The QTE guide has one step; the second advance dismisses and removes the RenderQueueUtil
        // added in step 1.
        if (step > 1)
        {
            Dismiss();
            RenderQueueUtil renderQueue = qtePanel.gameObject.GetComponent<RenderQueueUtil>();
            Object.DestroyImmediate(renderQueue);
        }
        else
        {
            // open qte UI and show 1 step
            RenderQueueUtil renderQueue = qtePanel.gameObject.AddComponent<RenderQueueUtil>();
            renderQueue.RenderQueue = 4000;
            renderQueue.RunOnce = true;
            // A depth one above the guider's panel draws the QTE panel over the overlay.
            qtePanel.depth = target.GetComponent<UIPanel>().depth + 1;
            NGUITools.SetActiveChildren(QTEContainer, false);
            Transform child = QTEContainer.transform.FindChild("#Step" + step);
            child.gameObject.SetActive(true);
            BGPanel.clipping = UIDrawCall.Clipping.None;
        }
    }

    public void NextStep_UseItem(GameObject stepContainer)
    {
        UIPanel propsPanel = GameObject.Find("#PropsOffset").GetComponent<UIPanel>();
        Transform propsBtn = GameObject.Find("#Propt1").transform;
        // Item guides show steps 1 and 2; the third advance dismisses and moves the props button
        // back under the '#PropsOffset' panel.
        if (step > 2)
        {
            Dismiss();
            propsBtn.parent = propsPanel.transform;
        }
        else
        {
            NGUITools.SetActiveChildren(stepContainer, false);
            Transform child = stepContainer.transform.FindChild("#Step" + step);
            child.gameObject.SetActive(true);
            // At step 2 the props button is moved under the step child at the same position, so it
            // shows inside the guide; IsLock then blocks tap advancing until NextStep is called.
            if (step == 2)
            {
                child.position = propsBtn.position;
                propsBtn.parent = child;
                target.GetComponent<UIPanel>().DirtyWidget();
                IsLock = true;
            }
        }
    }

    protected override string PrefabPath
    {
        get
        {
            return "Custom/ThroughCheckPoint/Prefab/PVEGuider";
        }
    }


    /// <summary>
    /// Calls nextStep directly, so a tap on '#TransparentBox_UITexture' does nothing while IsLock
    /// is set.
    /// </summary>
    protected void onMsg(UIMessage msg)
    {
        FunctionType type = msg.Type;
        if (type == FunctionType.COMMON_CLICK)
        {
            switch (msg.Script.name)
            {
                case "#TransparentBox_UITexture":
                    nextStep();
                    break;
            }
        }
    }
}
