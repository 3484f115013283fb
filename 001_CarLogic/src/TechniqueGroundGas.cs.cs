/*
 * Completes when the local player's car starts a Drag item effect while its GroundHit is not 0.
 * Enabling sets Running and subscribes to item callbacks, and disabling sets Stop. Its completion
 * passes through AcUpgradeTechnique first, where a ready GroundDirftGas can claim it.
 */
using CarLogic;
using UnityEngine;

public class TechniqueGroundGas : TechniqueBase
{
    #region      public member

    public override TechniqueType Type { get { return TechniqueType.GroundGas; } }
    #endregion

    #region      base member

    public override void OnDisable()
    {
        _carView.carState.CallBacks.OnAffectedByItem -= onAffectedByItem;
        _state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        _carView.carState.CallBacks.OnAffectedByItem -= onAffectedByItem;
        _carView.carState.CallBacks.OnAffectedByItem += onAffectedByItem;
        _state = TechniqueState.Running;
    }

    protected void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
    {
        if (_state != TechniqueState.Running)
        {
            return;
        }
        if (carState.view.CarPlayerType != PlayerType.MySelf)
        {
            return;
        }
        if (id != RaceItemId.Drag)
        {
            return;
        }
        if (type != ItemCallbackType.OnEnter)
        {
            return;
        }
        // A GroundHit of 0 drops the event.
        if (carState.GroundHit == 0)
        {
            return;
        }
        // There is no reset, so every qualifying Drag start reports again.
        OnComplete();
    }


    #endregion
}
