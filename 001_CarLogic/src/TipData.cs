/*
 * Holds one step of a tutorial tip, built from table rows by ParseDataInfo, and drives a set of
 * static overlay widgets that every instance shares. UIShow reads the tipStyle flags, configures
 * and shows each matching widget from this step's fields, and then fires OnStepStart. UIHide hides
 * the same flagged widgets, fires OnStepFinish, may push a scene, and ends with UnInit, which
 * drops the callbacks and focus targets. Because the widgets are static, one step's setup is on
 * them at a time, and OnRelease on any instance releases them for all.
 */
using com.ootii.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipData : DBaseInfo
{
    /// <summary>
    /// Index of this step within its tip; several rows share one focusId.
    /// </summary>
    public int step;

    public FocusId focusId = FocusId.None;

    /// <summary>
    /// Bit flags: UIShow and UIHide test each style with a mask, so one step can combine several
    /// widgets.
    /// </summary>
    public TipStyle tipStyle;

    public GameObject focusTarget;

    /// <summary>
    /// Objects the black panel highlights. This list is filled at runtime rather than by
    /// ParseDataInfo, and UnInit empties it.
    /// </summary>
    public List<GameObject> focusTargetList = new List<GameObject>();

    /// <summary>
    /// ParseDataInfo adds exactly one path per row.
    /// </summary>
    public List<string> focusTargetPath = new List<string>();

    public Vector3 focusTargetOffset = Vector3.zero;

    public Vector3 focusTargetRotation = Vector3.zero;

    public bool saveToServer;

    public AmbushEvent ambushId;

    public string text = string.Empty;

    public bool dialogTouchEnable = true;

    public bool dialogBlackScreenVisable = true;

    public string soundPath = string.Empty;

    /// <summary>
    /// UIHide writes this to the black panel's visibility, so true keeps the panel on after the
    /// step ends.
    /// </summary>
    public bool backPaneHalfBoardVisable;

    public bool backPanelShadowEnable = true;

    public static Vector2 OffsetBorderSize = new Vector2(32f, 32f);

    public Vector2 focusTargetBorderSize = Vector2.zero;

    public Vector3 focusTargetBorderOffset = Vector3.zero;

    public Vector3 floatPosition = Vector3.zero;

    /// <summary>
    /// This default only lasts on instances not built by ParseDataInfo, which sets the field for
    /// every row.
    /// </summary>
    public Vector3 mouseRotation = new Vector3(0f, 180f, 0f);

    public System.Action CustomActionCallBack;

    public SceneId jumpSceneId = SceneId.None;

    public System.Action OnStepStart;

    public System.Action OnStepFinish;

    public System.Action OnDialogClickCalls;

    public override string ToString()
    {
        return string.Empty;
    }

    /// <summary>
    /// UnInit first clears this step's callbacks. Each shared widget is then released, which
    /// affects every TipData.
    /// </summary>
    public void OnRelease()
    {
        UnInit();
        newbeeDialog.OnRelease();
        newbeeMouse.OnRelease();
        newbeeArrow.OnRelease();
        newbeeBlackPanel.OnRelease();
        newbeeFloat.OnRelease();
        newbeeTweenMouse.OnRelease();
        newbieRedPoint.OnRelease();
    }

    public void UnInit()
    {
        CustomActionCallBack = null;
        OnStepStart = null;
        OnStepFinish = null;
        OnDialogClickCalls = null;
        focusTarget = null;
        focusTargetList.Clear();
    }

    /// <summary>
    /// One widget instance is shared across all steps, so values set here carry over into the next
    /// UIShow unless that call overwrites them.
    /// </summary>
    public static CommonDialog newbeeDialog = new CommonDialog();

    public static NewbeeMouse newbeeMouse = new NewbeeMouse();

    public static NewbeeArrow newbeeArrow = new NewbeeArrow();

    public static NewbeeFloat newbeeFloat = new NewbeeFloat();

    public static NewbeeBlackPanel newbeeBlackPanel = new NewbeeBlackPanel();

    public static NewbeeTweenMouse newbeeTweenMouse = new NewbeeTweenMouse();

    public static NewbieRedPoint newbieRedPoint = new NewbieRedPoint();

    public void UIShow()
    {
        UICamera uiCamera = Utils.GetUICamera("UIRoot");
        // The black panel is configured first so the arrow and tween-mouse blocks below can see it
        // as visible and use its Target for depth.
        if ((tipStyle & TipStyle.BackPanelTip) == TipStyle.BackPanelTip)
        {
            newbeeBlackPanel.FocusGameObjects = focusTargetList;
            newbeeBlackPanel.ShadowEnable = backPanelShadowEnable;
            newbeeBlackPanel.BorderSize = focusTargetBorderSize;
            newbeeBlackPanel.Visbale = true;
        }
        if ((tipStyle & TipStyle.MouseTip) == TipStyle.MouseTip)
        {
            // MouseTip, ArrowTip, FloatTip, TweenMouse and RedPoint all dereference focusTarget,
            // so it must be set before UIShow whenever any of them is flagged.
            newbeeMouse.parent = focusTarget.transform;
            newbeeMouse.pos = focusTargetOffset;
            newbeeMouse.Visable = true;
        }
        if ((tipStyle & TipStyle.DialogTip) == TipStyle.DialogTip)
        {
            // The step's click callback is handed to the dialog as its hide-tween-finish callback;
            // UIHide clears it again.
            newbeeDialog.OnHideTweenFinish = OnDialogClickCalls;
            newbeeDialog.Content = text;
            newbeeDialog.SoundPath = soundPath;
            newbeeDialog.TouchEnable = dialogTouchEnable;
            newbeeDialog.IsShadowEnable = dialogBlackScreenVisable;
            newbeeDialog.Visable = true;
        }
        if ((tipStyle & TipStyle.ArrowTip) == TipStyle.ArrowTip)
        {
            // The depth reference is the focus target unless the black panel reports visible, in
            // which case the arrow is layered against the panel's own Target.
            GameObject depthFoucus = focusTarget;
            if (newbeeBlackPanel.Visbale)
            {
                depthFoucus = newbeeBlackPanel.Target;
            }
            newbeeArrow.depthFocue = depthFoucus;
            newbeeArrow.fouce = focusTarget.transform;
            newbeeArrow.pos = focusTargetOffset;
            newbeeArrow.rot = focusTargetRotation;
            newbeeArrow.size = focusTargetBorderSize;
            newbeeArrow.borderPos = focusTargetBorderOffset;
            newbeeArrow.Visable = true;
        }
        if ((tipStyle & TipStyle.FloatTip) == TipStyle.FloatTip)
        {
            newbeeFloat.focus = focusTarget.transform;
            newbeeFloat.pos = floatPosition;
            newbeeFloat.context = text;
            newbeeFloat.soundPath = soundPath;
            newbeeFloat.Visable = true;
        }
        // When CustomAction is flagged but the callback is null, the step skips it without error.
        if (((tipStyle & TipStyle.CustomAction) == TipStyle.CustomAction) && (CustomActionCallBack != null))
        {
            CustomActionCallBack();
        }
        if ((tipStyle & TipStyle.TweenMouse) == TipStyle.TweenMouse)
        {
            GameObject depthTarget = focusTarget;
            if (newbeeBlackPanel.Visbale)
            {
                depthTarget = newbeeBlackPanel.Target;
            }
            newbeeTweenMouse.depthFocue = depthTarget;
            newbeeTweenMouse.focus = focusTarget.transform;
            newbeeTweenMouse.pos = focusTargetOffset;
            newbeeTweenMouse.Visable = true;
        }
        if ((tipStyle & TipStyle.RedPoint) == TipStyle.RedPoint)
        {
            newbieRedPoint.focus = focusTarget.transform;
            newbieRedPoint.pos = focusTargetOffset;
            newbieRedPoint.Visable = true;
        }
        // This fires only after every flagged widget has been configured and shown.
        if (OnStepStart != null)
        {
            OnStepStart();
        }
    }

    public void UIHide()
    {
        // Only widgets flagged in this step's tipStyle are hidden; a widget shown by another step
        // keeps its state.
        if ((newbeeDialog != null) && ((tipStyle & TipStyle.DialogTip) == TipStyle.DialogTip))
        {
            // The callback is detached before hiding so the step's click callback does not stay on
            // the shared dialog.
            newbeeDialog.OnHideTweenFinish = null;
            newbeeDialog.Visable = false;
        }
        if ((newbeeMouse != null) && ((tipStyle & TipStyle.MouseTip) == TipStyle.MouseTip))
        {
            newbeeMouse.Visable = false;
        }
        if ((newbeeArrow != null) && ((tipStyle & TipStyle.ArrowTip) == TipStyle.ArrowTip))
        {
            newbeeArrow.Visable = false;
        }
        if ((newbeeFloat != null) && ((tipStyle & TipStyle.FloatTip) == TipStyle.FloatTip))
        {
            newbeeFloat.Visable = false;
        }
        if ((newbeeTweenMouse != null) && ((tipStyle & TipStyle.TweenMouse) == TipStyle.TweenMouse))
        {
            newbeeTweenMouse.Visable = false;
        }

        if ((newbieRedPoint != null) && ((tipStyle & TipStyle.RedPoint) == TipStyle.RedPoint))
        {
            newbieRedPoint.Visable = false;
        }

        if ((newbeeBlackPanel != null) && ((tipStyle & TipStyle.BackPanelTip) == TipStyle.BackPanelTip))
        {
            // The panel is not forced off: backPaneHalfBoardVisable decides whether it stays
            // shown.
            newbeeBlackPanel.Visbale = backPaneHalfBoardVisable;
        }
        // OnStepFinish and the scene push run before UnInit, which nulls the callbacks; calling
        // UnInit earlier would skip both.
        if (OnStepFinish != null)
        {
            OnStepFinish();
        }
        if (jumpSceneId != SceneId.None)
        {
            Singleton<SceneManager>.Instance.AutoPush(jumpSceneId);
        }
        UnInit();
    }

    /// <summary>
    /// Builds one TipData per table row, in row order. Enum.Parse throws on any focusId, tipStyle,
    /// ambushId or jumpSceneId text that names no member. For tipStyle, a comma-separated list of
    /// flag names is combined into one value.
    /// </summary>
    public List<TipData> ParseDataInfo(TableData tableData)
    {
        List<TipData> list = new List<TipData>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            TipData item = new TipData();
            item.step = tableData.GetValue<int>(i, "step");
            item.focusId = (FocusId)((Enum.Parse(typeof(FocusId), tableData.GetValue(i, "focusId"))));
            item.tipStyle = (TipStyle)((Enum.Parse(typeof(TipStyle), tableData.GetValue(i, "tipStyle"))));
            item.focusTargetPath.Add(tableData.GetValue(i, "focusTargetPath"));
            item.focusTargetOffset = StringToVector(tableData.GetValue(i, "focusTargetOffset"));
            item.focusTargetRotation = StringToVector(tableData.GetValue(i, "focusTargetRotation"));
            item.saveToServer = StringToBool(tableData.GetValue(i, "saveToServer"));
            item.ambushId = (AmbushEvent)((Enum.Parse(typeof(AmbushEvent), tableData.GetValue(i, "ambushId"))));
            item.text = tableData.GetValue(i, "text");
            item.dialogTouchEnable = StringToBool(tableData.GetValue(i, "dialogTouchEnable"));
            item.dialogBlackScreenVisable = StringToBool(tableData.GetValue(i, "dialogBlackScreenVisable"));
            item.soundPath = tableData.GetValue(i, "soundPath");
            item.backPaneHalfBoardVisable = StringToBool(tableData.GetValue(i, "backPaneHalfBoardVisable"));
            item.floatPosition = StringToVector(tableData.GetValue(i, "floatPosition"));
            item.mouseRotation = StringToVector(tableData.GetValue(i, "mouseRotation"));
            item.focusTargetBorderSize = StringToVector(tableData.GetValue(i, "focusTargetBorderSize"));
            item.focusTargetBorderOffset = StringToVector(tableData.GetValue(i, "focusTargetBorderOffset"));
            item.jumpSceneId = (SceneId)((Enum.Parse(typeof(SceneId), tableData.GetValue(i, "jumpSceneId"))));
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// The comparison is case-sensitive: only "TRUE" or "true" give true, so "True", "1" or an
    /// empty cell give false.
    /// </summary>
    public bool StringToBool(string num)
    {
        if (((num == "TRUE") || (num == "true")))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Strips parentheses and splits on commas: "(1,2,3)" gives (1, 2, 3) and "(4,5)" gives (4, 5,
    /// 0). Any part count other than three uses only the first two parts, so a single value throws.
    /// float.Parse follows the current culture's decimal separator.
    /// </summary>
    public Vector3 StringToVector(string name)
    {
        name = name.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] list = name.Split(',');
        if (list.Length == 3)
        {
            return new Vector3((float.Parse(list[0])), (float.Parse(list[1])), (float.Parse(list[2])));
        }
        return new Vector3((float.Parse(list[0])), (float.Parse(list[1])), 0);
    }
}
