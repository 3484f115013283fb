/*
 * Shows a short role tip in the couple race and removes it after two seconds. Awake finds the
 * title sprite and content label through UIEventCollections. SetTips picks a sprite name and a
 * UIText key by role, and Start launches the removal timer.
 */
using UnityEngine;
using System.Collections;

public class CoupleRaceTip : MonoBehaviour
{
    private UIEventCollections _eventCollections;
    private UISprite _tipTitle;
    private UILabel _tipContent;

    private string _speedRacerTitleName = "RaceScene_jingsufangtxt_Background_Normal";
    private string _itemRacerTitleName = "RaceScene_daojufangtxt_Background_Normal";

    void Awake()
    {
        _eventCollections = gameObject.GetComponent<UIEventCollections>();
        _tipTitle = _eventCollections.GetTargetComponent<UISprite>("TipTitle");
        _tipContent = _eventCollections.GetTargetComponent<UILabel>("TipContentLabel");
    }

    void Start()
    {
        StartCoroutine(TipFinished());
    }

    public void SetTips(bool isSpeedRacer)
    {
        if (isSpeedRacer)
        {
            _tipTitle.spriteName = _speedRacerTitleName;
            _tipContent.text = Singleton<UIText>.Instance.GetTextValue("CoupleRace_SpeedRacerTip");
        }
        else
        {
            _tipTitle.spriteName = _itemRacerTitleName;
            _tipContent.text = Singleton<UIText>.Instance.GetTextValue("CoupleRace_ItemRacerTip");
        }
    }

    public IEnumerator TipFinished()
    {
        yield return new WaitForSeconds(2.0f);

        GameObject target = gameObject;
        if (target != null)
        {
            // Deactivating first hides the tip at once, since Destroy only takes effect at the end
            // of the frame.
            target.SetActive(false);
            Destroy(target);
        }
    }
}
