/*
 * Shows a race countdown timer and, in the three-time mode, three stars that switch off as each
 * threshold passes. An Init overload sets the thresholds in seconds and the start time; Update
 * waits until the speed-race UI exists, loads the timer prefab once, then redraws each frame
 * unless the timer is stopped. Once the remaining time drops below zero the label shows a minus
 * sign, OnTimeFinish fires once, and IsTimeOvert reports true.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class TimeTrial : MonoBehaviour
{
    private UILabel descLabel;
    private UILabel lastTimeLabel;
    private GameObject starGroup;
    
    private UISprite[] curStar;
    private UISprite[] curStarBG;

    private UIHandler mainHandler;
    private float time1;
    private float time2;
    public float time3;
    public bool showStar;
    public float GameStartTime;
    private GameObject go;
    public bool isStopTime;
    private string _mathSymbol = string.Empty;
    
    private bool _isLoading;

    public Action OnTimeFinish;

    public void Init(int time1, int time2, int time3, float GameStartTime) {
        isStopTime = false;
        showStar = true;
        // Times arrive in milliseconds; for example 90000 becomes 90 seconds.
        this.time1 = (float)time1 / 1000;
        this.time2 = (float)time2 / 1000;
        this.time3 = (float)time3 / 1000;
        this.GameStartTime = GameStartTime;
    }

    public void Init(int time3, float GameStartTime) {
        isStopTime = false;
        showStar = false;
        this.time3 = (float)time3 / 1000;
        this.GameStartTime = GameStartTime;
    }

    public void Init(int time3)
    {
        isStopTime = true;
        showStar = false;
        this.time3 = (float)time3 / 1000;
        // Stopped mode: the start is placed an hour ahead and Update skips redraws, so only the
        // draw in the load callback shows the full time3.
        this.GameStartTime = Time.realtimeSinceStartup + 3600;
    }

    public void OnDestroy()
    {
        if(go != null)
        {
            Object.Destroy(go);
            go = null;
        }

        if (mainHandler != null)
            mainHandler = null;
    }

    private void Update()
    {
        // Until the load callback sets mainHandler, each frame looks for the speed-race UI;
        // _isLoading keeps the prefab from loading twice.
        if(mainHandler == null)
        {
            if (GameObject.Find("SpeedRaceUI(Clone)") != null)
            {
                ChildMenu();
            }
        }
        else
        {
            if (isStopTime)
                return;

            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        float matchTime = Time.realtimeSinceStartup - GameStartTime;
        // Before the start time the full time3 is shown.
        if (matchTime < 0)
        {
            SetCurrentTime(time3);
        }
        
        if (showStar)
        {
            UpdateStarState(matchTime);

            if(matchTime >= 0)
            {
                // The countdown targets the next threshold still reachable: with time3=60,
                // time2=90, time1=120 and 75 seconds elapsed it shows 15 seconds toward time2, and
                // past 120 seconds it goes negative.
                float time = matchTime > time3 ? (matchTime > time2 ? (time1 - matchTime) : (time2 - matchTime)) : (time3 - matchTime);
                UpdateTime(time);
            }
        }
        else
        {
            SetActiveAllStartState(false);
            if (matchTime >= 0)
            {
                UpdateTime(time3 - matchTime);
            }
        }
    }

    /// <summary>
    /// 设置星星激活状态
    /// </summary>
    /// <param name="active"></param>
    private void SetActiveAllStartState(bool active)
    {
        for (int i = 0; i < curStar.Length; i++)
        {
            // curStar must already be filled by SetTitle; UpdateUI is reached only after it, in
            // the load callback or once mainHandler is set.
            curStar[i].gameObject.SetActive(active);
            curStarBG[i].gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// 设置星级状态
    /// </summary>
    /// <param name="time"></param>
    private void UpdateStarState(float time)
    {
        // Each star turns off once its threshold passes and is never turned back on here; star 3
        // uses time3 and star 1 uses time1.
        if (time > time3 && curStar[2].enabled == true)
            curStar[2].enabled = false;

        if (time > time2 && curStar[1].enabled == true)
            curStar[1].enabled = false;

        if (time > time1 && curStar[0].enabled == true)
            curStar[0].enabled = false;
    }

    /// <summary>
    /// 设置剩余的倒计时
    /// </summary>
    /// <param name="time"></param>
    private void UpdateTime(float time)
    {
        // The sign is kept in a field so that SetCurrentTime prefixes it and IsTimeOvert can read
        // it.
        _mathSymbol = time < 0 ? "-" : string.Empty;
        if (time < 0)
        {
            time = Mathf.Abs(time);
            if (null != OnTimeFinish)
                OnTimeFinish();
            
            // Clearing the delegate makes the finish callback fire only once per assignment.
            OnTimeFinish = null;
        }

        SetCurrentTime(time);
    }

    private void ChildMenu()
    {
        string prefabPath = "Custom/ThroughCheckPoint/Prefab/Child/TimeTrialUI";
        if (GameObject.Find("SpeedRaceUI(Clone)") != null)
        {
            if (_isLoading)
                return;

            _isLoading = true;
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(prefabPath, (objBundle, data) =>
                {
                    mainHandler = new UIHandler(true);

                    Transform SpeedRaceUI = GameObject.Find("SpeedRaceUI(Clone)").transform;
                    Transform raceCamera = SpeedRaceUI.FindChild("RaceCamera").transform;
                    Camera camera = raceCamera.GetComponent<Camera>();
                    
                    go = Instantiate(objBundle) as GameObject;
                    go.transform.parent = camera.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.GetComponent<UIAnchorCamera>().Reflash();

                    SetTitle();
                    UpdateUI();

                    _isLoading = false;
                });
        }
    }

    private void SetCurrentTime(float time)
    {
        if (null == mainHandler)
            return;

        // Example: 75.25 seconds gives minute 1, second 15 and hundredths 25, shown as "01:15:25".
        int minute = (int)time / 60;
        int second = (int)(time - minute * 60);
        int millisecond = (int)(100 * (time - Mathf.Floor(time)));
        
        string timeString = string.Format("{0}{1:D2}:{2:D2}:{3:D2}", _mathSymbol, minute, second, millisecond);
        if (null == lastTimeLabel)
            lastTimeLabel = mainHandler.GetWidgetByName<UILabel>("LastTimeLabel");

        lastTimeLabel.text = timeString;
    }

    private void SetTitle()
    {
        // Widgets are looked up only once, guarded by null checks, so SetTitle can run again.
        if (curStar == null)
        {
            curStar = new UISprite[3];
            curStar[0] = mainHandler.GetWidgetByName<UISprite>("Star_1");
            curStar[1] = mainHandler.GetWidgetByName<UISprite>("Star_2");
            curStar[2] = mainHandler.GetWidgetByName<UISprite>("Star_3");
        }

        if (curStarBG == null)
        {
            curStarBG = new UISprite[3];
            curStarBG[0] = mainHandler.GetWidgetByName<UISprite>("Star_1BG");
            curStarBG[1] = mainHandler.GetWidgetByName<UISprite>("Star_2BG");
            curStarBG[2] = mainHandler.GetWidgetByName<UISprite>("Star_3BG");
        }

        if (starGroup == null)
            starGroup = mainHandler.GetScriptByName<UIMessageSender>("#StarGroup").gameObject;

        if (descLabel == null)
            descLabel = mainHandler.GetWidgetByName<UILabel>("#DescLabel_UILabel");
    }

    public bool IsTimeOvert()
    {
        // True once UpdateTime has computed a negative remaining time.
        return _mathSymbol == "-";
    }
}
