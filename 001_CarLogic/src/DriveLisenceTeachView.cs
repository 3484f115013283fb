/*
 * Loads the lesson prefab asynchronously, attaches a view under the UI camera and shows step 1
 * before handing the view to the caller. ShowStep hides every child panel, records the step and
 * its callback, and for click steps freezes the game through Time.timeScale until the panel is
 * clicked. The race finishes action steps through FinishStepN, which only hides the panel and sets
 * PreFinishStep.
 */
using System;
using UnityEngine;

/// <summary>
/// Step panels ("Step1".."Step15") of the first driving lesson. Steps 6, 8, 10 and 12 wait for the
/// race to call their FinishStep; the others pause the race and finish on a click, which then
/// runs the step's callback. Step 1 shows when the view is made.
/// </summary>
public class DriveLisenceTeachView : MonoBehaviour
{
    const string Path = "ResUIPrefabs/DriversLicence/DriveLisenceTeachView";

    private Action _onStepClick;

    public int CurrentStep { get; private set; }
    public int PreFinishStep { get; private set; }

    public static void NewView(Action<DriveLisenceTeachView> onCreate)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(Path, (obj, o) =>
        {
            DriveLisenceTeachView view = NGUITools.AddChild(Utils.GetUICamera().gameObject, obj).AddComponent<DriveLisenceTeachView>();
            view.ShowStep(1);
            if (onCreate != null)
            {
                onCreate(view);
            }
        }, null);
    }

    static bool IsActionStep(int step)
    {
        return step == 6 || step == 8 || step == 10 || step == 12;
    }

    Transform StepPanel(int step)
    {
        return transform.Find("Step" + step);
    }

    public void ShowStep(int step, Action onClick = null)
    {
        HideAll();
        CurrentStep = step;
        _onStepClick = onClick;
        // The prefab needs a child named "Step" plus the number, e.g. "Step3"; Find returns null
        // otherwise.
        GameObject panel = StepPanel(step).gameObject;
        panel.SetActive(true);
        if (!IsActionStep(step))
        {
            SetPause(true);
            // Assigned rather than added, so showing a step again leaves one handler.
            UIEventListener.Get(panel).onClick = go => OnStepClick(step);
        }
    }

    void OnStepClick(int step)
    {
        Finish(step);
        // Unpausing before the callback matters: if the callback shows another click step, that
        // step's pause stays on.
        SetPause(false);
        Action onClick = _onStepClick;
        // Cleared before invoking, so a callback that calls ShowStep keeps the new callback it
        // sets.
        _onStepClick = null;
        if (onClick != null)
        {
            onClick();
        }
    }

    void Finish(int step)
    {
        PreFinishStep = step;
        StepPanel(step).gameObject.SetActive(false);
    }

    public void FinishStep6() { Finish(6); }
    public void FinishStep8() { Finish(8); }
    public void FinishStep10() { Finish(10); }
    public void FinishStep12() { Finish(12); }

    public void HideAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetPause(bool pause)
    {
        // Unpausing always sets the scale to 1, not to any earlier value.
        Time.timeScale = pause ? 0f : 1f;
    }
}
