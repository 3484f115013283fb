/*
 * Tracks a car's durability, draws it as a bar that floats over the car, and runs a repair cycle
 * when the car is wrecked. Init binds the HUD to a CarView, and LostBlood is the only path that
 * lowers _blood. The hit that takes _blood to zero calls CarDestroyed, which raises OnCarDestroyed
 * and then CarRepair. For the local player, the StopCarSeconds coroutine sets _repairing, so
 * Update eases the value back while the car stays still. Update also keeps the HUD at the car's
 * position plus the offset, and shows the bar only for one second after a hit.
 */
using CarLogic;
using System;
using System.Collections;
using UnityEngine;

public class CopsRaceCarBlood : MonoBehaviour
{
    public static string BUNDLE_NAME = "RaceEffects/Scene/CarBloodHUD";
    public static string RedBarName = "Common_naijiudu_Bar_Normal3";
    public static string GreenBarName = "Common_naijiudu_Bar_Normal2";

    private GameObject _bloodRoot;
    private CarView _target;

    private SimpleHUD _hud;
    private UILabel _percentLabel;
    private UISprite _bloodSprite;

    private Action<CarView> _onCarDestroyed;
    private Action<CarView> _onFirstHurted;

    /// <summary>
    /// Set only while StopCarSeconds runs. While it is set, Update raises _blood toward _fullBlood
    /// every frame.
    /// </summary>
    private bool _repairing = false;

    [SerializeField]
    private float _fullBlood = 10;
    private float _blood = 10;

    private float _bloodDamp = 0;
    [SerializeField]
    private Vector3 _offsetPos = Vector3.zero;

    private bool _firstHurt = true;
    /// <summary>
    /// Set by LostBlood when a positive hit lands and blood is above zero. It starts at 0, so the
    /// bar is hidden once the first second of play has passed.
    /// </summary>
    private float _lastShowTime;

    public CarView Target
    {
        get
        {
            return _target;
        }
    }

    public float Blood { get { return _blood; } }

    public Action<CarView> OnCarDestroyed
    {
        get
        {
            return _onCarDestroyed;
        }

        set
        {
            _onCarDestroyed = value;
        }
    }

    public Action<CarView> OnFirstHurted
    {
        get
        {
            return _onFirstHurted;
        }

        set
        {
            _onFirstHurted = value;
        }
    }

    void Awake()
    {
        _bloodRoot = transform.Find("BloodRoot").gameObject;

        _hud = GetComponent<SimpleHUD>();

        _percentLabel = transform.Find("BloodRoot/PercentText").GetComponent<UILabel>();
        _bloodSprite = transform.Find("BloodRoot/BloodSprite").GetComponent<UISprite>();
    }

    void Update()
    {
        if (null != _target)
            transform.position = _target.transform.position + _offsetPos;

        if (_repairing)
        {
            // _bloodDamp carries the SmoothDamp velocity from frame to frame, with a one-second
            // smoothing time. The value only nears full here; StopCarSeconds sets the exact full
            // value later.
            _blood = Mathf.SmoothDamp(_blood, _fullBlood, ref _bloodDamp, 1f);
            UpdateBloodUI();
        }

        if (null != _bloodRoot)
        {
            // The bar is visible only within one second of the last hit. SetActive is called only
            // when the wanted state differs from the current one.
            bool bShow = true;

            // 受伤显示进度后 1 秒后隐藏
            if (Time.time - _lastShowTime >= 1)
            {
                bShow = false;
            }

            if (_bloodRoot.activeSelf != bShow)
            {
                _bloodRoot.SetActive(bShow);
            }
        }
    }
    /// <summary>
    /// 更新血量UI
    /// </summary>
    void UpdateBloodUI()
    {
        // Only a horizontally filled sprite is updated; any other sprite setup leaves the bar and
        // label unchanged. _fullBlood must be positive because it is the divisor.
        if (null != _bloodSprite && UIBasicSprite.Type.Filled == _bloodSprite.type && UIBasicSprite.FillDirection.Horizontal == _bloodSprite.fillDirection)
        {
            _bloodSprite.fillAmount = (_blood / _fullBlood);
            // At a fill of 0.2 or less the red sprite is used. With a full value of 10, blood 2
            // turns the bar red and blood 3 keeps it green.
            if (_bloodSprite.fillAmount <= 0.2f)
            {
                if (!_bloodSprite.spriteName.Equals(RedBarName))
                    _bloodSprite.spriteName = RedBarName;
            }
            else
            {
                if (!_bloodSprite.spriteName.Equals(GreenBarName))
                    _bloodSprite.spriteName = GreenBarName;
            }
            // The label shows the fill as a whole percent: a fill of 0.3 gives "30%".
            _percentLabel.text = Convert.ToInt32(_bloodSprite.fillAmount * 100) + "%";
        }
    }
    /// <summary>
    /// 当车毁弃后
    /// </summary>
    void CarDestroyed()
    {
        if (null != _onCarDestroyed)
            _onCarDestroyed(_target);

        // Listeners get the car before any repair step runs.
        CarRepair();
    }
    /// <summary>
    /// 车修复操作
    /// </summary>
    void CarRepair()
    {
        if (null != _target)
        {
            // 如果是玩家的车毁了 那么取消掉道具的效果  然后使车停止行进 回满血
            if (_target.CarPlayerType == PlayerType.LocalPlayer)
            {
                if (_target.carState.CurDriftState.Stage != DriftStage.None &&
                    _target.carState.CallBacks.OnDrift != null)
                {
                    // A drift still in progress is stopped through the drift callback before
                    // movement is disabled.
                    _target.carState.CallBacks.OnDrift(CarEventState.Stop);
                }
                _target.DisableMovement();
                // The coroutine runs on the car's component, not on this HUD, with a three-second
                // stop.
                _target.StartCoroutine(StopCarSeconds(3));
            }
            else if (_target.CarPlayerType == PlayerType.Robot)// 如果是 追击车被撞毁 则 强制标记被撞毁
            {
                // A robot gets no repair coroutine, so _repairing stays false and its blood stays
                // at zero.
                CopsCarAIController ai = _target.GetComponent<CopsCarAIController>();
                if (null != ai)
                    ai.DestroyCar();
            }
        }
    }
    /// <summary>
    /// 修复逻辑
    /// </summary>
    IEnumerator StopCarSeconds(float seconds)
    {
        _repairing = true;

        // The item and state reset happens one frame after CarRepair has stopped the drift and
        // disabled movement.
        yield return null;

        if (_target.CarPlayerType == PlayerType.LocalPlayer)
        {
            //重置车辆道具状态
            _target.Controller.Drifter.Stop();
            _target.carState.N2State.Level = 0;
            _target.carState.ClearState();
            _target.StopAllItemEffects();
            _target.StopAllTriggers();
            _target.StopAllEffects();
            _target.DisableMovement();
        }

        yield return new WaitForSeconds(seconds);

        // After the wait, blood is set to exactly full, whatever the SmoothDamp value has reached.
        _blood = _fullBlood;
        UpdateBloodUI();

        if (_target.CarPlayerType == PlayerType.LocalPlayer)
        {
            _target.EnableMovement();
        }
        _repairing = false;
    }
    /// <summary>
    /// 伤血
    /// </summary>
    public void LostBlood(float value)
    {
        // Taken before subtracting, so the destroy path runs only on the hit that goes from above
        // zero to zero. With blood 2, a hit of 5 clamps to 0 and calls CarDestroyed. A later hit
        // of 3 leaves 0 and calls nothing.
        bool destory = _blood <= 0;

        // 如果车没毁掉
        if (value > 0 && !destory)
        {
            //显示碰撞度栏
            _lastShowTime = Time.time;//计时

            // 通知第一次受伤
            if (_firstHurt)
            {
                _firstHurt = false;
                if (null != _onFirstHurted)
                    _onFirstHurted(_target);
            }
        }


        _blood = _blood > value ? _blood - value : 0f;

        if (0 == _blood && !destory)
            CarDestroyed();

        UpdateBloodUI();
    }

    void OnDestroy()
    {
        _onCarDestroyed = null;

        if (null != _target)
        {
            _target = null;
        }
    }
    /// <summary>
    /// 初始化 车辆状态 HUD
    /// </summary>
    public void Init(CarView target, float fullBlood, Vector3 offset, Camera camera)
    {
        _target = target;
        _offsetPos = offset;
        // Needs Awake to have run first, so that _hud is set, and needs a non-null camera.
        _hud.TargetCamera = camera.transform;
        _fullBlood = fullBlood;
        _blood = _fullBlood;
    }
}
