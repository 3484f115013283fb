/*
 * Shows a single alarm tip panel during a cops race. One of two static loaders fetches the prefab
 * asynchronously, instantiates it (the 2D variant under a UI camera) and passes its
 * CopsSpeedRaceAlarmTip component to the caller; if the load yields nothing, the callback is never
 * called. Awake caches the label, the title sprite and the Animation, and hides the inner AlarmTip
 * node. Each Show call then fills the text, picks one of the two title sprites, reactivates the
 * panel and restarts the animation. The named Show…Tip helpers forward a fixed config id or a
 * skill notice to Show.
 */
using System;
using UnityEngine;


public class CopsSpeedRaceAlarmTip : MonoBehaviour
{
    private const string ALARM_COPS_BG = "RaceScene2_tongjitishibg_Background_Normal3";

    private const string ALARM_GIRL_BG = "RaceScene2_tongjitishibg_Background_Normal4";

    private UILabel _textLabel;

    private UISprite _titleSprite;

    private Animation _anim;

    private GameObject _alarmTip;

    public static void LoadAlarmTip(Action<CopsSpeedRaceAlarmTip> loadedCallback)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/RaceScene/CopsSpeedRaceAlarmTip", (obj, userData) =>
        {
            if (null != obj)
            {
                var mono = GameObject.Instantiate(obj);
                if (loadedCallback != null)
                {
                    loadedCallback(mono.GetComponent<CopsSpeedRaceAlarmTip>());
                }
            }
        }, null, false);
    }

    public static void LoadAlarmTip2D(UICamera uiCamera, Action<CopsSpeedRaceAlarmTip> loadedCallback)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/RaceScene/CopsSpeedRaceAlarmTip2d", (obj, userData) =>
        {
            if (null != obj)
            {
                var mono = GameObject.Instantiate(obj);
                // Assigning parent keeps the world transform, so scale and local position are
                // reset afterwards to put the tip at the camera origin at unit size.
                mono.transform.parent = uiCamera.transform;
                mono.transform.localScale = Vector3.one;
                mono.transform.localPosition = Vector3.zero;
                if (loadedCallback != null)
                {
                    loadedCallback(mono.GetComponent<CopsSpeedRaceAlarmTip>());
                }
            }
        }, null, false);
    }

    private void Awake()
    {
        _anim = GetComponent<Animation>();
        // The inner AlarmTip node starts hidden, and only Show turns it on.
        _alarmTip = transform.Find("AlarmTip").gameObject;
        _textLabel = transform.Find("AlarmTip/AlarmTipBg/AlarmTipLabel").GetComponent<UILabel>();
        _titleSprite = transform.Find("AlarmTip/AlarmTipBg/AlarmTitleSprite").GetComponent<UISprite>();
        _alarmTip.gameObject.SetActive(false);
    }

    public void Show(int textId, bool alarmGirl = false)
    {
        // Zero means no tip and returns silently, while a non-zero id with no config text logs an
        // error and leaves the panel as it was.
        if (textId == 0)
        {
            return;
        }

        var text = CopsRaceTipConfig.GetWarningTipText(textId);
        if (text.IsNullOrEmpty())
        {
            D.LogError("do not have textId=" + textId);
            return;
        }

        _textLabel.text = text;
        _titleSprite.spriteName = alarmGirl ? ALARM_GIRL_BG : ALARM_COPS_BG;
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (!_alarmTip.gameObject.activeSelf)
        {
            _alarmTip.SetActive(true);
        }

        if (null != _anim)
        {
            // Stop rewinds the clip, so a Show that arrives while the previous tip is still
            // animating restarts the animation from its beginning.
            _anim.Stop();
            _anim.Play();
        }
    }

    public void Show(string text, bool alarmGirl = false)
    {
        if (text.IsNullOrEmpty())
        {
            return;
        }

        _textLabel.text = text;
        _titleSprite.spriteName = alarmGirl ? ALARM_GIRL_BG : ALARM_COPS_BG;
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (!_alarmTip.gameObject.activeSelf)
        {
            _alarmTip.SetActive(true);
        }

        if (null != _anim)
        {
            _anim.Stop();
            _anim.Play();
        }
    }

    /// <summary>
    /// An empty skill notice makes the string overload return without changing the panel, and the
    /// cops title sprite is always used here.
    /// </summary>
    public void ShowSkillTip(CarLogic.RaceItemId id)
    {
        Show(CopsRaceObstacleConfig.GetSkillNotice(id));
    }

    public void ShowCopCarDestroyedTip()
    {
        Show(501);
    }

    public void ShowNewCopCarChaseTip()
    {
        Show(502);
    }

    public void ShowCrossOverCopCarsTip()
    {
        Show(505);
    }

    public void ShowAvoidSkillTip()
    {
        Show(504);
    }

    public void ShowStopChaseTip()
    {
        Show(503);
    }

    public void ShowFirstHurtTip()
    {
        Show(506);
    }
}
