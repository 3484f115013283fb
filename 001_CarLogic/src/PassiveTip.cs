/// <summary>
/// 被动显示提示,只有在其他流程使用它
/// </summary>
public class PassiveTip : Tip
{
    /// <summary>
    /// Records the step as current, then shows it only if TipFlags does not mark it done;
    /// ShowingStep changes only when it is shown.
    /// </summary>
    protected override void OnDisplay(int step)
    {
        CurStep = step;
        if (Singleton<TipFlags>.Instance.GetStepDone(id, step))
        {
            D.LogWarning("PassiveTip   id: " + id + "step: " + step + " Done");
            return;
        }
        D.Log("FocusTip Display   StepId: " + id + " Step: " + step);
        UIShow(step);
        ShowingStep = step;
    }

    /// <summary>
    /// A done step is ignored; otherwise it is hidden, saved as done, and with next true the
    /// following step is displayed.
    /// </summary>
    protected override void OnClick(int step, bool next = true, int overStep = 1)
    {
        if (Singleton<TipFlags>.Instance.GetStepDone(id, step))
        {
            D.LogWarning("PassiveTip id: " + id + "step: " + step + " Done");
            return;
        }
        D.Log("FocusTip Click   FocusId: " + id + " Step: " + step);
        UIHide(step);
        if (!Singleton<TipFlags>.Instance.GetStepDone(id, step))
        {
            Singleton<TipFlags>.Instance.SaveStepDone(id, step);
        }
        if (next) Display(step + 1);
    }

    public override bool IsAllStepDone()
    {
        // Reports every step as done unconditionally.
        return true;
    }
}
