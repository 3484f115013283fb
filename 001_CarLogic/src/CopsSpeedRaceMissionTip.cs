/*
 * Shows the cops-race mission tip as a center banner and a right-hand status panel. LoadMissionTip
 * instantiates the CopMissionTip prefab under the UI camera and hands its component to the caller.
 * Awake caches both widgets and their labels by child path. The banner is toggled by
 * SetMissionTipActive or shown for a set time by ShowMissionTip, while SetMissionStatusActive
 * toggles the status panel and SetMissionStatus fills it from a mission.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 飞车2目标提示
/// </summary>
public class CopsSpeedRaceMissionTip : MonoBehaviour
{
    private GameObject _centerWidget;
    private UILabel _tipLabel;
    private GameObject _righWidget;
    private UILabel _nameTitleLabel;
    private UILabel _nameLabel;
    private UILabel _descLabel;
    private UILabel _statusLabel;

    public static void LoadMissionTip(UICamera uiCamera, Action<CopsSpeedRaceMissionTip> loadedCallback)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/RaceScene/CopMissionTip",
            (obj, userData) =>
            {
                if (null != obj)
                {
                    var mono = GameObject.Instantiate(obj);
                    // Parenting keeps the world transform, so scale and local position are reset
                    // to put the tip at the camera origin at unit size.
                    mono.transform.parent = uiCamera.transform;
                    mono.transform.localScale = Vector3.one;
                    mono.transform.localPosition = Vector3.zero;
                    if (loadedCallback != null)
                    {
                        loadedCallback(mono.GetComponent<CopsSpeedRaceMissionTip>());
                    }
                }
            }, null, false);
    }

    private void Awake()
    {
        _centerWidget = transform.Find("CenterWidget").gameObject;
        _tipLabel = transform.Find("CenterWidget/Center/TipLabel").GetComponent<UILabel>();
        _righWidget = transform.Find("RighWidget").gameObject;
        _nameTitleLabel = transform.Find("RighWidget/Righ/NameTitle").GetComponent<UILabel>();
        _nameLabel = transform.Find("RighWidget/Righ/NameLabel").GetComponent<UILabel>();
        _descLabel = transform.Find("RighWidget/Righ/DescLabel").GetComponent<UILabel>();
        _statusLabel = transform.Find("RighWidget/Righ/StatusLabel").GetComponent<UILabel>();
    }

    public void SetMissionTipActive(bool value)
    {
        if (null != _centerWidget)
        {
            _centerWidget.SetActive(value);
        }
    }

    public void SetMissionStatusActive(bool value)
    {
        if (null != _righWidget)
        {
            _righWidget.SetActive(value);
        }
    }

    public void ShowMissionTip(float duration)
    {
        // Nothing is shown unless both the banner and its label were found in Awake.
        if (null != _centerWidget && null != _tipLabel)
        {
            D.LogError("ShowMissionTip 1");
            StartCoroutine(ShowSeconds(_centerWidget, duration));
        }
    }

    private IEnumerator ShowSeconds(GameObject obj, float duration)
    {
        // Overlapping calls each run their own timer, so the first timer to end hides the banner.
        obj.SetActive(true);
        yield return new WaitForSeconds(duration);
        obj.SetActive(false);
    }

    public void SetMissionStatus(CopsRaceMissionBase mission)
    {
        if (null != _nameLabel)
        {
            _nameLabel.text = mission.Name;
        }
        if (null != _descLabel)
        {
            _descLabel.text = mission.Desc;
        }
        if (null != _statusLabel)
        {
            // The status text is one of two fixed strings picked by mission.Result; each label is
            // set only if it was found.
            _statusLabel.text = mission.Result ? "已完成" : "未完成";
        }
    }
}
