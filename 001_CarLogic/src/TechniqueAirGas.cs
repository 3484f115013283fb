/*
 * Completes the technique when the local player's car, while the technique is Running, gets the
 * AirStrikeGas item with the WEAPON_NOS_ON_OTHER callback type and a GroundHit of 0. OnEnable and
 * OnDisable attach and detach that handler on the car state's item callbacks and set the state to
 * Running or Stop.
 */
using System;
using UnityEngine;
using CarLogic;

public class TechniqueAirGas : TechniqueBase
{
    public TechniqueAirGas() : base()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.AirGas;
        }
    }

    public override void OnDisable()
    {
        this._carView.carState.CallBacks.OnAffectedByItem -= this.onAffectedByItem;
        this._state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        // Removing the handler before adding it stops a repeated OnEnable from subscribing twice,
        // which would run the checks twice per event.
        this._carView.carState.CallBacks.OnAffectedByItem -= this.onAffectedByItem;
        this._carView.carState.CallBacks.OnAffectedByItem += this.onAffectedByItem;
        this._state = TechniqueState.Running;
    }

    protected void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
    {
        if (this._state != TechniqueState.Running)
        {
            return;
        }

        if (carState.view.CarPlayerType != PlayerType.Local)
        {
            return;
        }

        if (id != RaceItemId.AirStrikeGas)
        {
            return;
        }

        if (type != ItemCallbackType.WEAPON_NOS_ON_OTHER)
        {
            return;
        }

        if (carState.GroundHit != 0)
        {
            return;
        }

        this.OnComplete();
    }
}
