using System;
using CarLogic;
using UnityEngine;

/// <summary>
/// A technique that completes on the race manager's start QTE trigger and then takes itself out of
/// its controller. It needs a current race manager at enable time to be hooked at all.
/// </summary>
public class TechniqueStartQte : TechniqueBase
{
    public TechniqueStartQte()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.StartQte;
        }
    }

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
    }

    public override void OnDisable()
    {
        if (CarRaceLogic.RaceManager.CurRaceMgr == null)
            return;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnTriggerStartQte -= OnTriggerStartQte;
        _state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        if (CarRaceLogic.RaceManager.CurRaceMgr == null)
            return;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnTriggerStartQte -= OnTriggerStartQte;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnTriggerStartQte += OnTriggerStartQte;
        _state = TechniqueState.Running;
    }

    protected void OnTriggerStartQte()
    {
        if (_state != TechniqueState.Running)
            return;
        OnComplete();

        // Removal comes after OnComplete so the completion is reported first. The controller then
        // drops the entry, deactivates it and detaches its completion handler, so later triggers
        // reach the controller no more.
        _controller.RemoveTechnique(ID);
    }
}
