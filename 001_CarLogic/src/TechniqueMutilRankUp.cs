/*
 * A technique driven by the controller's upgrade query when a RankUp technique reports. The first
 * RankUp while Ready only arms it (Running), with no time limit, and a drop in rank disarms it.
 * The next RankUp while Running completes it, sets res to true and starts a timer. While that
 * timer runs, onUpdate resets to Ready once _timeLimit seconds pass or the state leaves Running.
 * Enabling needs a current race manager, or no events are hooked.
 */
using System;
using UnityEngine;
using CarLogic;

public class TechniqueMutilRankUp : TechniqueBase
{
    protected float _timeLimit;

    /// <summary>
    /// float.MinValue, so any elapsed-time check made before the first completion already exceeds
    /// the limit.
    /// </summary>
    protected float _timeStart = float.MinValue;

    public TechniqueMutilRankUp()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.MutilRankUp;
        }
    }

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        if (cfg.parameters == null || cfg.parameters.Length < 1)
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        float.TryParse(cfg.parameters[0], out _timeLimit);
    }

    public override void OnDisable()
    {
        // The reset runs before the race-manager check, so the state returns to Ready even when
        // there is no manager to detach from.
        onBreak();
        if (CarRaceLogic.RaceManager.CurRaceMgr == null)
            return;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnRankChanged -= onRankChanged;
        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
    }

    public override void OnEnable()
    {
        if (CarRaceLogic.RaceManager.CurRaceMgr == null)
            return;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnRankChanged -= onRankChanged;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnRankChanged += onRankChanged;

        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
        _controller.AcUpgradeTechnique += OnUpgradeTechnique;
        _state = TechniqueState.Ready;
    }

    protected void onRankChanged(bool upward)
    {
        if (!upward)
        {
            onBreak();
        }
    }

    protected void onUpdate()
    {
        if (_state != TechniqueState.Running)
        {
            onBreak();
            return;
        }
        if (Time.realtimeSinceStartup - _timeStart > _timeLimit)
        {
            onBreak();
            return;
        }
    }

    protected void onBreak()
    {
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onUpdate;
    }
    
    public void OnUpgradeTechnique(TechniqueBase technique, ref bool res)
    {
        if (technique.Type != TechniqueType.RankUp)
            return;
        if (_state != TechniqueState.Ready && _state != TechniqueState.Running)
            return;
        // Two rank gains in a row: the first moves Ready to Running and returns, and the second
        // completes and sets res.
        if (_state == TechniqueState.Ready)
        {
            _state = TechniqueState.Running;
            return;
        }
        _controller.OnUpdate -= onUpdate;
        _controller.OnUpdate += onUpdate;
        _timeStart = Time.realtimeSinceStartup;
        OnComplete();
        res = true;
    }
}
