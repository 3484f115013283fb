/*
 * A technique that counts back-to-back small nitro boosts (level 1) on the local car. An
 * InitEffect callback records the start time and hooks the controller's update. The matching
 * BeginEffect unhooks it, so the timer only covers the gap between those two callbacks. The first
 * BeginEffect while Ready starts a run at count 1, and each later one while Running raises the
 * count until the limit completes the technique. A gap longer than _timeLimit, a wall hit or
 * disabling resets the run to Ready.
 */
using System;
using UnityEngine;
using CarLogic;

public class TechniqueMutilBigGas : TechniqueBase
{
    protected float _timeStart;
    protected float _timeLimit;
    protected int _curTimes;
    /// <summary>
    /// int.MaxValue stays the limit when the config has fewer than two parameters, so the technique
    /// then never completes.
    /// </summary>
    protected int _limitTimes = int.MaxValue;
    protected bool _isEffecting;

    public TechniqueMutilBigGas()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.MutilBigGas;
        }
    }

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        if (cfg.parameters == null || cfg.parameters.Length < 2)
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        int.TryParse(cfg.parameters[0], out _limitTimes);
        float.TryParse(cfg.parameters[1], out _timeLimit);
    }

    public override void OnDisable()
    {
        _carView.carState.CallBacks.OnHitWall -= onHitWall;
        _carView.carState.CallBacks.OnAffectedByItem -= onAffectedByItem;
        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
        onBreak();
    }

    public override void OnEnable()
    {
        _carView.carState.CallBacks.OnHitWall -= onHitWall;
        _carView.carState.CallBacks.OnHitWall += onHitWall;
        _carView.carState.CallBacks.OnAffectedByItem -= onAffectedByItem;
        _carView.carState.CallBacks.OnAffectedByItem += onAffectedByItem;

        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
        _controller.AcUpgradeTechnique += OnUpgradeTechnique;
        _state = TechniqueState.Ready;
    }

    protected void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
    {
        // Callbacks for other cars and other items are ignored.
        if (carState.view.CarPlayerType != PlayerType.Local)
            return;
        if (id != RaceItemId.NitrogenGas)
            return;
        if (carState.N2State.Level != 1)
            return; // 只考虑小氮气

        if (type == ItemCallbackType.InitEffect)
        {
            _timeStart = Time.realtimeSinceStartup;
            _controller.OnUpdate -= onUpdate;
            _controller.OnUpdate += onUpdate;
        }
        else if (type == ItemCallbackType.BeginEffect)
        {
            _controller.OnUpdate -= onUpdate;
            if (_state == TechniqueState.Ready)
            {
                _curTimes = 1;
                _state = TechniqueState.Running;
            }
            else if (_state == TechniqueState.Running)
            {
                ++_curTimes;
                // With a limit of 3: the first boost sets the count to 1, the second to 2, and the
                // third reaches 3 and completes.
                if (_curTimes >= _limitTimes)
                {
                    OnComplete();
                }
            }
        }
    }

    /// <summary>
    /// Answers upgrade queries only about DirftGasBigGas and only during a run.
    /// </summary>
    public void OnUpgradeTechnique(TechniqueBase technique, ref bool res)
    {
        if (technique.Type != TechniqueType.DirftGasBigGas)
            return;
        if (_state != TechniqueState.Running)
            return;
        // The |= can only switch res on, never off, so answers from other subscribers are kept.
        res |= _isEffecting;
    }

    protected void onUpdate()
    {
        if (_state != TechniqueState.Running)
            return;
        // Runs only between InitEffect and BeginEffect while a run is active. If the gap takes
        // longer than _timeLimit seconds, the run breaks.
        if (Time.realtimeSinceStartup - _timeStart > _timeLimit)
        {
            onBreak();
            return;
        }
    }

    /// <summary>
    /// Also unhooks the update handler, so a stale timer cannot break a later run.
    /// </summary>
    protected void onBreak()
    {
        _curTimes = 0;
        _isEffecting = false;
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onUpdate;
    }

    protected void onHitWall(CarState car)
    {
        onBreak();
    }
}
