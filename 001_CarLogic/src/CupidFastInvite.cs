/*
 * Drives the quick-match waiting panel. OnButtonStart shows the expected wait and activates the
 * object, which triggers OnEnable to reset the effects, pick a random tip and start a
 * once-per-second elapsed-time counter. OnSuccess locks cancelling, swaps to the success effects,
 * loads the matched player's head texture and closes the panel two seconds later. Deactivating the
 * panel through closeView runs OnDisable, which hides the tip and effects and stops the counter.
 */
using System.Collections;
using UnityEngine;


public class CupidFastInvite : MonoBehaviour
{
    public UILabel LabelFindTime;
    public UILabel LabelFindMaybeTime;
    public UILabel OtherPlayerName;

    public TheLoveOfCupidControl Mother;
    public UISprite Tip;
    public GameObject CloseButton;
    public GameObject texiaoOne;
    public GameObject texiaoTwo;
    public GameObject texiaoThird;
    private long startTime;
    private bool canCancel = false;
    public UITexture OtherPlayerHead;
    public UITexture BG;

    private void OnEnable()
    {
        CloseButton.SetActive(true);
        canCancel = true;
        OtherPlayerName.gameObject.SetActive(false);
        OtherPlayerHead.gameObject.SetActive(false);
        texiaoOne.SetActive(true);
        texiaoTwo.SetActive(false);
        texiaoThird.SetActive(false);

        LabelFindTime.text = string.Empty;

        // The string overload is needed so that StopCoroutine("UpdateTime") in OnDisable can stop
        // it. startTime is set on the next line, but the coroutine waits a second before reading
        // it, so the first read sees the new value.
        base.StartCoroutine("UpdateTime");
        startTime = UtilsEx.CulServerUtcTimeSecond();

        string[] tipsNames = GlobalConfig.CupidLoadingTipsNames;
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        Tip.spriteName = (tipsNames[UnityEngine.Random.Range(0, tipsNames.Length)]);
        Tip.MakePixelPerfect();
        Tip.gameObject.SetActive(true);
        
    }

    private void OnDisable()
    {
        Tip.gameObject.SetActive(false);
        texiaoTwo.SetActive(false);
        texiaoThird.SetActive(false);
        base.StopCoroutine("UpdateTime");
    }

    public void SetMaybeTime(int s)
    {
        LabelFindMaybeTime.text = (s + Singleton<UIText>.Instance.GetTextValue("GUILD_SECOND"));
    }

    private IEnumerator UpdateTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            // Shows whole seconds since OnEnable. For example, if startTime was 1000 and the
            // server time is now 1007, the label shows 7 followed by the seconds text.
            long tempTime = UtilsEx.CulServerUtcTimeSecond() - startTime;
            LabelFindTime.text = (tempTime + Singleton<UIText>.Instance.GetTextValue("GUILD_SECOND"));

        }
    }

    public void OnSuccess(RoomMember roomMember)
    {
        canCancel = false;
        texiaoTwo.SetActive(false);
        // Switching the effect off and then on again restarts it even if it was already active.
        texiaoTwo.SetActive(true);
        texiaoThird.SetActive(true);
        texiaoOne.SetActive(false);

        CloseButton.SetActive(false);
        OtherPlayerName.text = (roomMember.Player.PlayerName);
        OtherPlayerName.gameObject.SetActive(false);
        PlayerHeadMaker.GetInstance().setHeadTexture(OtherPlayerHead, (SexType)roomMember.Player.Sex);

        OtherPlayerHead.gameObject.SetActive(false);

        // Invoke finds closeView by name, so renaming that method would silently stop the panel
        // from closing.
        Invoke("closeView", 2.0f);
    }

    public void OnButtonStart(int expectTime)
    {
        SetMaybeTime(expectTime);
        // SetMaybeTime runs first so the label is filled before activation, which triggers
        // OnEnable.
        base.gameObject.SetActive(true);
    }


    public void OnButtonCancel()
    {
        // canCancel is true from OnEnable until OnSuccess, so a cancel request is only sent while
        // matching is still running.
        if (canCancel)
            TheLoveOfCupidSend.QuickCancelFindTeammate();
    }

    public void closeView()
    {
        CloseButton.SetActive(false);
        base.gameObject.SetActive(false);
    }



}
