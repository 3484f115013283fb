/*
 * Completes the technique when the current race manager raises its air QTE trigger while the
 * technique is Idle or Running. OnEnable and OnDisable attach and detach that handler and set the
 * state. When no race manager exists, both return early and leave the state unchanged.
 */
using System;
using UnityEngine;
using CarRaceLogic;

public class TechniqueAirQte : TechniqueBase
{
    public TechniqueAirQte() : base()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.AirQte;
        }
    }

    public override void OnDisable()
    {
        if (RaceManager.CurRaceMgr == null)
        {
            return;
        }

        RaceManager.CurRaceMgr.AcOnTriggerAirQte -= this.OnTriggerAirQte;
        this._state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        if (RaceManager.CurRaceMgr == null)
        {
            return;
        }

        // Removing the handler first keeps repeated enables from subscribing it twice.
        RaceManager.CurRaceMgr.AcOnTriggerAirQte -= this.OnTriggerAirQte;
        RaceManager.CurRaceMgr.AcOnTriggerAirQte += this.OnTriggerAirQte;
        this._state = TechniqueState.Running;
    }

    protected void OnTriggerAirQte()
    {
        if (this._state != TechniqueState.Idle && this._state != TechniqueState.Running)
        {
            return;
        }

        this.OnComplete();
    }
}
