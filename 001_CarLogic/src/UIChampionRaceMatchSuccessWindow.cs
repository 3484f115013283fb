/*
 * Shows a short match-found popup. Showing it starts a 2-second delay, after which it deactivates
 * itself and then, if MatchState is still 0, runs OnEffectFinish; otherwise it shows a toast.
 * Hiding cancels the pending delay so the callback cannot fire late.
 */
using UnityEngine;

public class UIChampionRaceMatchSuccessWindow : UIWindow
{
    /// <summary>
    /// The caller must set this before calling SetVisable(true); it runs only if matching is still
    /// in state 0 when the delay ends.
    /// </summary>
    public System.Action OnEffectFinish = null;
    private Async asy;
    private ChampionShipData theShipData;

    public override void Init()
    {
        theShipData = ChampionShipData.Data;
    }

    public override void Release()
    {
        base.Release();
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);

        if (false == val)
            StopDelay();
    }

    private void StopDelay()
    {
        if (asy != null)
            asy.Cancel();
        asy = null;
    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            asy = Async.Start().WaitForSeconds(2)
                .Then((next) => 
                {
                    this.gameObject.SetActive(false);
                    if (theShipData.MatchState == 0)
                    {
                        if (OnEffectFinish != null)
                            OnEffectFinish();
                    }
                    else
                    {
                        Toast.MakeText("匹配已取消", 2f, ToastMark.correct);
                    }
                });
        }
    }
}
