/*
 * Completes each time the local player's nitrogen boost ends at level 3. No parameters are read.
 * Enabling sets Running and subscribes to item callbacks, and disabling sets Stop and
 * unsubscribes.
 */
using CarLogic;
using UnityEngine;

public class TechniqueDoubleGas : TechniqueBase
{
    public override TechniqueType Type { get { return TechniqueType.DoubleGas; } }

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

    //private member

    protected  void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
    {
        // A Stop from the base class pauses detection; Resume restores Running.
        if (_state != TechniqueState.Running)
        {
            return;
        }
        if ( carState.view.CarPlayerType != PlayerType.MySelf)
        {
            return;
        }
        if ( id != RaceItemId.NitrogenOxide)
        {
            return;
        }
        if(type != ItemCallbackType.OnExit)
        {
            return;
        }
        if(carState.N2State.Level != 3)
        {
            return;
        }
        // There is no reset, so every level-3 boost end reports again.
        OnComplete();
    }
}
