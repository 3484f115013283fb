/*
 * A technique that completes on each good-drift callback in which the drifter's pass angle is at
 * least _angleLimit. It is Running whenever enabled and Ready when disabled.
 */
using System;
using CarLogic;
using UnityEngine;

public class TechniquePerfectDirft : TechniqueBase
{
    /// <summary>
    /// float.MaxValue means no drift completes when the config has no parameter. A parameter that
    /// fails to parse leaves 0, so then every good drift completes.
    /// </summary>
    protected float _angleLimit = float.MaxValue;

    public TechniquePerfectDirft()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.PerfectDirft;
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
        float.TryParse(cfg.parameters[0], out _angleLimit);
    }

    public override void OnDisable()
    {
        _carView.carState.CallBacks.OnGoodDrift -= onGoodDrift;
        _state = TechniqueState.Ready;
    }

    public override void OnEnable()
    {
        _carView.carState.CallBacks.OnGoodDrift -= onGoodDrift;
        _carView.carState.CallBacks.OnGoodDrift += onGoodDrift;
        _state = TechniqueState.Running;
    }

    protected void onGoodDrift(CarState state)
    {
        if (_state != TechniqueState.Running)
            return;
        if (_carView.Controller.Drifter.PassAngle >= _angleLimit)
        {
            OnComplete();
        }
    }
}
