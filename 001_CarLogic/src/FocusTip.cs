/// <summary>
/// Runs a stepped focus tutorial. OnDisplay shows a step only when it is the current one. OnClick
/// on the current step moves CurStep forward by overStep, hides that step and can display the next.
/// The value 30 marks completion, and IsAllStepDone reads it back from TipFlags.
/// </summary>
public class FocusTip : Tip
{
    protected override void OnDisplay(int step)
    {
		D.Log("FocusTip Display   StepId: "+id +" CurStep: " + CurStep + " Step: "+ step);
        if (CurStep == step)
        {
            UIShow(step);
            ShowingStep = step;
        }

    }

    protected override void OnClick(int step, bool next=true, int overStep = 1)
    {
		D.Log("FocusTip Click   FocusId: "+id +" CurStep: " + CurStep + " Step: "+ step);
        if (CurStep == step)
        {
            CurStep += overStep;
            
            UIHide(step);
            if (next)
                Display(CurStep);
            // Step data is read here, before step may be replaced by 30 below.
            TipData data = this[step];

            if (step >= Steps.Count)
            {
                step = 30;
                CurStep = 30;
            }
            if (data.saveToServer||step == 30)//教程结束
            {
                
                Singleton<TipFlags>.Instance.SaveStepDone(this.id, step);
            }
                
            
        }

    }

    public override bool IsAllStepDone()
    {
        return Singleton<TipFlags>.Instance.GetStep(id) >= 30;
    }
}
