/*
 * Runs the cops-race HUD: the wanted-level block at the top, a timed common tip line, a rival
 * (against) tip with avatar and name, repair and destroy effects, the escape bar and one marker
 * per cop car. LoadWantedLevelTip instantiates the prefab under the UI camera. Awake caches every
 * node by path, hides the optional widgets and preloads avatars for all ranked cars. Update polls
 * TryShowAgainstTip each frame, which cycles through a cooldown, a config lookup by rank and a
 * three-second display. Timed showing is done with coroutines, and the against display flips
 * IsShowAgaist, whose change to true raises callbackShowCopTopTips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 飞车2显示的提示UI  包括通用提示和通缉等级提示(显示在提示区?)
/// </summary>
public class CopsSpeedRaceCommonTip : MonoBehaviour
{
    private GameObject _levelUI;
    private UILabel _levelValue;
    private UILabel _levelAdd;
    private UILabel _commonTip;
    private UILabel _againstTip;
    private UILabel _againstName;
    private UITexture _playerHeadImg;
    private GameObject _commonWidget;
    private GameObject _againstWidget;
    private GameObject _destroyEffect;
    private GameObject _repairEffect;
    private GameObject _tips;
    private GameObject _copCarTips;
    private GameObject _carTipTemplate;
    private bool _repairing;
    private bool _enableAgainst;
    private bool _againstTipShowing;
    private float _lastAgainstTime;
    /// <summary>
    /// Seconds that must pass after _lastAgainstTime before the next against tip; it starts at 5
    /// and is replaced by each shown tip's NextTime.
    /// </summary>
    private float _againstCDTime = 5f;
    /// <summary>
    /// Kept as passed in; TryShowAgainstTip queries the config with _selfCarRank + 1 and turns the
    /// returned OtherPlayerRank back into a GameData.Rank index with - 1.
    /// </summary>
    private int _selfCarRank;
    private CopsRaceEscapeBar _escapeBar;

    /// <summary>
    /// Maps each cop car's GameObject to its marker clone; it is filled by InitCopCarsTip and read
    /// by OnUpdateCopCarsTip, which ignores cars not in it.
    /// </summary>
    private Dictionary<GameObject, GameObject> _allCopCarTips = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// 是否显示顶部UI的逻辑控制
    /// </summary>
    /// <value><c>true</c> if is show tips.</value>
    private bool _isShowTips;

    public static void LoadWantedLevelTip(UICamera uiCamera, Action<CopsSpeedRaceCommonTip> loadedCallback)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/RaceScene/CopsSpeedRaceCommonTip", (obj, userData) =>
        {
            if (null != obj)
            {
                var mono = GameObject.Instantiate(obj);
                // Parenting keeps the world transform, so scale and local position are reset
                // afterwards to sit at the camera origin.
                mono.transform.parent = uiCamera.transform;
                mono.transform.localScale = Vector3.one;
                mono.transform.localPosition = Vector3.zero;
                if (loadedCallback != null)
                {
                    loadedCallback(mono.GetComponent<CopsSpeedRaceCommonTip>());
                }
            }
        }, null, false);
    }

    public bool Repairing
    {
        get { return _repairing; }
    }

    public bool EnableAgainst
    {
        get { return _enableAgainst; }
        // Turning against tips on restarts the cooldown clock, so the first one can appear only
        // after _againstCDTime seconds; turning them off stops new tips but lets one already
        // showing finish.
        set
        {
            _enableAgainst = value;
            if (_enableAgainst)
            {
                _lastAgainstTime = Time.time;
            }
        }
    }

    private bool _isShowAgaist;

    /// <summary>
    /// 顶部UI是否显示(等级,加时,对抗)
    /// </summary>
    /// <value><c>true</c> if is show tips; otherwise, <c>false</c>.</value>
    private bool IsShowTips
    {
        get { return _isShowTips; }
        set
        {
            // The callback fires only on a change to true; setting the same value again, or
            // setting false, only stores it.
            if (value != _isShowTips)
            {
                _isShowTips = value;
                if (_isShowTips && callbackShowCopTopTips != null)
                {
                    callbackShowCopTopTips();
                }
            }
        }
    }

    /// <summary>
    /// 显示对抗
    /// </summary>
    /// <value><c>true</c> if is show against; otherwise, <c>false</c>.</value>
    private bool IsShowAgaist
    {
        get { return _isShowAgaist; }
        set
        {
            if (value != _isShowAgaist)
            {
                _isShowAgaist = value;
                if (_isShowAgaist && callbackShowCopTopTips != null)
                {
                    callbackShowCopTopTips();
                }
            }
        }
    }

    /// <summary>
    /// 是否显示顶部全部UI
    /// </summary>
    /// <value><c>true</c> if is show cop top U.</value>
    public bool IsShowCopTopUI
    {
        get { return IsShowTips || IsShowAgaist; }
    }

    private void Awake()
    {
        _tips = transform.Find("Tips").gameObject;
        _levelUI = transform.Find("Tips/Top/LevelUI").gameObject;
        _levelValue = transform.Find("Tips/Top/LevelUI/LevelValue").GetComponent<UILabel>();
        _levelAdd = transform.Find("Tips/Top/LevelUI/LevelAdd").GetComponent<UILabel>();
        _commonTip = transform.Find("Tips/Common/CommonTip").GetComponent<UILabel>();
        _commonWidget = transform.Find("Tips/Common").gameObject;
        _againstTip = transform.Find("Against/AgainstRoot/AgainstTip").GetComponent<UILabel>();
        _againstName = transform.Find("Against/AgainstRoot/AgainstName").GetComponent<UILabel>();
        _againstWidget = transform.Find("Against").gameObject;
        _playerHeadImg = transform.Find("Against/AgainstRoot/PlayerHeadImg").GetComponent<UITexture>();
        _destroyEffect = transform.Find("Tips/jf_pinmu").gameObject;
        _repairEffect = transform.Find("Tips/jf_xiufu").gameObject;
        _copCarTips = transform.Find("Tips/Bottom/CarTips").gameObject;
        _carTipTemplate = transform.Find("Tips/Bottom/CarTips/TipTemplate").gameObject;
        _escapeBar = transform.Find("Escape").GetComponent<CopsRaceEscapeBar>();
        _commonWidget.SetActive(false);
        _againstWidget.SetActive(false);
        _destroyEffect.SetActive(false);
        _repairEffect.SetActive(false);
        _levelAdd.gameObject.SetActive(false);
        _escapeBar.Hide();

        // Needs RaceManager.CurRaceMgr and its GameData to be set already when the prefab is
        // instantiated.
        PreloadPlayerHeads(CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank);
    }

    void Update()
    {
        TryShowAgainstTip();
    }

    private void PreloadPlayerHeads(List<CarView> playerCars)
    {
        for (var i = 0; i < playerCars.Count; i++)
        {
            if (null != playerCars[i])
            {
                // Every non-null car's avatar is requested into the one _playerHeadImg ahead of
                // any against tip, which later requests the rival's avatar into the same texture.
                AvatarUtil.GetAvatarTexture(
                    playerCars[i].PlayerInfo.Info<RoomMember>().Player.PlayerId,
                    playerCars[i].PlayerInfo.Info<RoomMember>().Player.Avatar,
                    (SexType)playerCars[i].PlayerInfo.Info<RoomMember>().Player.Sex,
                    _playerHeadImg, true, false);
            }
        }
    }

    public void ShowEscapeBar(CarView player, GameObject endPoint)
    {
        if (null != _escapeBar)
        {
            _escapeBar.Show(endPoint, player.gameObject);
        }
    }

    public void HideEscapeBar()
    {
        if (null != _escapeBar)
        {
            _escapeBar.Hide();
        }
    }

    public void UpdateSelfCarRank(int rank)
    {
        _selfCarRank = rank;
    }

    public void InitCopCarsTip(List<CopsCarAIController> cops)
    {
        // Clearing the map drops earlier entries. New clones are made from the template, named
        // after their cop car, placed under the same parent at its scale, and left hidden until
        // their car needs a marker.
        _allCopCarTips.Clear();
        for (var i = 0; i < cops.Count; i++)
        {
            var tip = Instantiate(_carTipTemplate);
            tip.name = cops[i].gameObject.name;
            tip.transform.parent = _carTipTemplate.transform.parent;
            tip.transform.localScale = _carTipTemplate.transform.localScale;
            tip.transform.localPosition = Vector3.zero;
            tip.SetActive(false);
            _allCopCarTips[cops[i].gameObject] = tip;
        }

        // Assigning the static delegate replaces any handler set before, so only the latest
        // CopsSpeedRaceCommonTip receives cop car updates.
        CopsCarAIController.OnUpdateCopCarTip = OnUpdateCopCarsTip;
    }

    private void OnUpdateCopCarsTip(CopsCarAIController copCar)
    {
        // Skips cars without a marker and does nothing until the view camera and the race UI
        // camera exist.
        if (_allCopCarTips != null && _allCopCarTips.ContainsKey(copCar.gameObject) &&
            null != CameraController.Current && CarRaceLogic.RaceManager.CurRaceMgr != null &&
            CarRaceLogic.RaceManager.CurRaceMgr.UIManager != null &&
            null != CarRaceLogic.RaceManager.CurRaceMgr.UIManager.RaceCamera)
        {
            var carScreenPos = CameraController.Current.ViewCamera.WorldToScreenPoint(copCar.transform.position);
            // A negative screen z from WorldToScreenPoint means the car is behind the view camera;
            // the marker is shown only then, and only while the car is Running, and is otherwise
            // hidden.
            var copCarNextTo = carScreenPos.z < 0 && copCar.CarStatus == CopCarStatus.Running;
            if (_allCopCarTips[copCar.gameObject].activeSelf != copCarNextTo)
            {
                _allCopCarTips[copCar.gameObject].SetActive(copCarNextTo);
            }

            if (copCarNextTo)
            {
                // z is zeroed before converting the screen point into the UI camera's world space.
                // After the move into the markers' parent space, x is negated because a point
                // behind the camera projects mirrored, and y is pinned to 0 so the marker slides
                // only sideways along its row.
                carScreenPos.z = 0;
                var carUIPos = CarRaceLogic.RaceManager.CurRaceMgr.UIManager.RaceCamera.GetComponent<Camera>().ScreenToWorldPoint(carScreenPos);
                var tipScreenPos = _allCopCarTips[copCar.gameObject].transform.parent.InverseTransformPoint(carUIPos);
                _allCopCarTips[copCar.gameObject].transform.localPosition = new Vector3(-tipScreenPos.x, 0, 0);
            }
        }
    }

    /// <summary>
    /// Shows or hides the tips at once without animation. Like ShowTips and HideTips, it writes
    /// _isShowTips directly, so callbackShowCopTopTips is not raised from here.
    /// </summary>
    public void SetTipsActive(bool value)
    {
        if (null != _tips)
        {
            _isShowTips = value;
            _tips.SetActive(value);
        }
    }

    public void ShowTips()
    {
        if (null != _tips)
        {
            var anim = _levelUI.GetComponent<Animation>();
            anim.Play("LevelTipShow");
            _isShowTips = true;
            _tips.SetActive(true);
        }
    }

    public void HideTips()
    {
        if (null != _tips)
        {
            var anim = _levelUI.GetComponent<Animation>();
            anim.Play("LevelTipHide");
            // Deactivation waits for the length of the LevelTipHide clip so the hide animation is
            // seen; until then _isShowTips stays true.
            StartCoroutine(DelayCall(anim.GetClip("LevelTipHide").length, () =>
            {
                _isShowTips = false;
                _tips.SetActive(false);
            }));
        }
    }

    private IEnumerator DelayCall(float delay, Action call)
    {
        // Runs call after delay seconds of scaled game time; a null call is skipped.
        yield return new WaitForSeconds(delay);
        if (call != null)
        {
            call();
        }
    }

    /// <summary>
    /// 显示修复效果
    /// </summary>
    public void ShowRepair(Action finished = null)
    {
        // Raises Repairing for the two-second repair effect. ShowDestroy uses the same flag for
        // one second, so when the two overlap, the first to finish clears Repairing while the
        // other effect is still on.
        _repairing = true;
        StartCoroutine(WaitForShowFinished(_repairEffect, 2.0f, () =>
        {
            _repairing = false;
            if (null != finished)
            {
                finished();
            }
        }));
    }

    /// <summary>
    /// 显示被人破坏效果
    /// </summary>
    public void ShowDestroy(Action finished = null)
    {
        _repairing = true;
        StartCoroutine(WaitForShowFinished(_destroyEffect, 1.0f, () =>
        {
            _repairing = false;
            if (null != finished)
            {
                finished();
            }
        }));
    }

    private IEnumerator WaitForShowFinished(GameObject effect, float duration, Action finished)
    {
        // With a null effect there is no wait, and finished runs at once inside the StartCoroutine
        // call.
        if (null != effect)
        {
            effect.SetActive(true);
            yield return new WaitForSeconds(duration);
            effect.SetActive(false);
        }
        if (null != finished)
        {
            finished();
        }
    }

    /// <summary>
    /// 显示普通提示
    /// </summary>
    /// <param name="text"></param>
    /// <param name="duration"></param>
    private void ShowTipAsCommonTip(string text, float duration)
    {
        // Empty text or a missing widget shows nothing. Each call starts its own timer, so when
        // calls overlap, the earliest timer to end hides the widget even if newer text is on it.
        if (null != _commonWidget && null != _commonTip && !text.IsNullOrEmpty())
        {
            _commonTip.text = text;
            StartCoroutine(ShowSeconds(_commonWidget, duration, null));
        }
    }

    /// <summary>
    /// 设置显示对战选手名称和头像
    /// </summary>
    /// <param name="index"></param>
    private void SetPlayerHeadAndName(int index)
    {
        // An empty ranking does nothing; an index past its end logs an error and leaves the name
        // and avatar unchanged.
        if (CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank.Count > 0)
        {
            if (index < CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank.Count && null != CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank[index])
            {
                AvatarUtil.GetAvatarTexture(
                    CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank[index].PlayerInfo.Info<RoomMember>().Player.PlayerId,
                    CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank[index].PlayerInfo.Info<RoomMember>().Player.Avatar,
                    (SexType)CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank[index].PlayerInfo.Info<RoomMember>().Player.Sex,
                    _playerHeadImg, true, false);
                _againstName.text = CarRaceLogic.RaceManager.CurRaceMgr.GameData.Rank[index].PlayerInfo.Info<RoomMember>().Player.PlayerName;
            }
            else
            {
                D.LogError("SetPlayerHeadAndName: rank not exist, rank=" + index);
            }
        }
    }

    /// <summary>
    /// 判断是否显示对抗
    /// </summary>
    private void TryShowAgainstTip()
    {
        // Fires only when against tips are on, none is showing and more than _againstCDTime
        // seconds have passed. For example, with _lastAgainstTime 20 and a cooldown of 5, the
        // check first passes once Time.time exceeds 25.
        if (_enableAgainst && !_againstTipShowing && Time.time - _lastAgainstTime > _againstCDTime)
        {
            // A null result for the rank leaves the cooldown untouched, so the lookup is retried
            // every frame.
            var againstInfo = CopsRaceTipConfig.GetAgainstTipInfo(_selfCarRank + 1);
            if (null != againstInfo)
            {
                SetPlayerHeadAndName(againstInfo.OtherPlayerRank - 1);
                _againstTipShowing = true;
                // The cooldown restarts when the tip hides, not when it appears. With NextTime 10,
                // the next tip can come about 13 s after this one appeared: 3 s shown plus 10 s.
                ShowTipAsAgainstTip(againstInfo.Notice, 3f, () =>
                {
                    _lastAgainstTime = Time.time;
                    _againstCDTime = againstInfo.NextTime;
                    _againstTipShowing = false;
                });
            }
        }
    }

    /// <summary>
    /// 显示在对战区
    /// </summary>
    /// <param name="text"></param>
    /// <param name="duration"></param>
    /// <param name="finished"></param>
    private void ShowTipAsAgainstTip(string text, float duration, Action finished)
    {
        if (null != _againstWidget && null != _againstTip && !text.IsNullOrEmpty())
        {
            _againstTip.text = text;
            StartCoroutine(ShowSeconds(_againstWidget, duration, finished));
        }
        else if (null != finished)
        {
            // Calling finished even when nothing is shown clears _againstTipShowing and restarts
            // the cooldown; without it, TryShowAgainstTip would stay blocked for good.
            finished();
        }
    }

    /// <summary>
    /// 设置等级
    /// </summary>
    /// <param name="level"></param>
    public void SetLevel(int level)
    {
        if (null != _levelValue)
        {
            _levelValue.text = level.ToString();
        }
    }

    /// <summary>
    /// 显示加达/减少"+xx/-xx"的显示
    /// </summary>
    /// <param name="level"></param>
    /// <param name="deltaLevel"></param>
    /// <param name="duration"></param>
    public void ShowLevelAdd(int level, int deltaLevel, float duration = 3f)
    {
        if (null != _levelAdd && null != _levelValue)
        {
            // Negative values already carry their minus sign, so only zero and positive values get
            // a plus: -2 gives "-2", 3 gives "+3" and 0 gives "+0".
            if (deltaLevel < 0)
            {
                _levelAdd.text = deltaLevel.ToString();
            }
            else
            {
                _levelAdd.text = "+" + deltaLevel.ToString();
            }
            // The level label changes to the new level only after the delta has been shown for
            // duration seconds.
            StartCoroutine(ShowSeconds(_levelAdd.gameObject, duration, () => _levelValue.text = level.ToString()));
        }
    }

    /// <summary>
    /// 以下接口显示在普通提示区
    /// </summary>
    /// <param name="id"></param>
    /// <param name="duration"></param>
    public void ShowSkillTip(CarLogic.RaceItemId id, float duration)
    {
        ShowTipAsCommonTip(CopsRaceObstacleConfig.GetSkillNotice(id), duration);
    }

    /// <summary>
    /// These helpers pass a fixed text id to CopsRaceTipConfig and show the result in the common
    /// area for three seconds; an id without text shows nothing.
    /// </summary>
    public void ShowCopCarDestroyedTip()
    {
        ShowTipAsCommonTip(CopsRaceTipConfig.GetWarningTipText(501), 3.0f);
    }

    public void ShowNewCopCarChaseTip()
    {
        ShowTipAsCommonTip(CopsRaceTipConfig.GetWarningTipText(502), 3.0f);
    }

    public void ShowStopChaseTip()
    {
        ShowTipAsCommonTip(CopsRaceTipConfig.GetWarningTipText(503), 3.0f);
    }

    public void ShowCrossOverCopCarsTip()
    {
        ShowTipAsCommonTip(CopsRaceTipConfig.GetWarningTipText(505), 3.0f);
    }

    public void ShowAvoidSkillTip()
    {
        ShowTipAsCommonTip(CopsRaceTipConfig.GetWarningTipText(504), 3.0f);
    }

    public void ShowFirstHurtTip()
    {
        ShowTipAsCommonTip(CopsRaceTipConfig.GetWarningTipText(506), 3.0f);
    }

    /// <summary>
    /// Raised when IsShowTips or IsShowAgaist changes to true.
    /// </summary>
    public System.Action callbackShowCopTopTips;//顶部UI显示的回调消息

    /// <summary>
    /// 保证显示的是传进来的景观物体seconds时间后隐藏,显示时记录显示状态
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="duration"></param>
    /// <param name="finished"></param>
    /// <returns></returns>
    private IEnumerator ShowSeconds(GameObject obj, float duration, Action finished = null)
    {
        obj.SetActive(true);
        // The against widget is recognised by its node name, so renaming the Against node would
        // stop IsShowAgaist and its callback from following it.
        if (obj.name == "Against")//如果是对抗界面则IsShowAgaist为true
        {
            IsShowAgaist = true;
        }

        yield return new WaitForSeconds(duration);
        obj.SetActive(false);
        if (obj.name == "Against")
        {
            IsShowAgaist = false;
        }

        if (finished != null)
        {
            finished();
        }
    }
}
