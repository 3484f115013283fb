using System;
using UnityEngine;
using CarLogic;

/// <summary>
/// A technique that reacts to the controller's upgrade query. When an AirQte technique reports
/// while the car's nitro level is 1, it completes itself and sets res to true. It answers only
/// while enabled.
/// </summary>
public class TechniqueSuperAirQte : TechniqueBase
{
    public TechniqueSuperAirQte()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.SuperAirQte;
        }
    }

    public override void OnDisable()
    {
        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
        _state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        _controller.AcUpgradeTechnique += OnUpgradeTechnique;
        _state = TechniqueState.Running;
    }

    public void OnUpgradeTechnique(TechniqueBase technique, ref bool res)
    {
        if (_state != TechniqueState.Running)
            return;
        if (technique.Type != TechniqueType.AirQte)
            return;
        if (_carView.carState.N2State.Level != 1)
            return;

        OnComplete();
        res = true;
    }
}
