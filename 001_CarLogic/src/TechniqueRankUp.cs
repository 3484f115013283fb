using System;

using UnityEngine;
/// <summary>
/// A technique that completes on each upward rank change reported by the current race manager while
/// enabled. Downward changes are ignored. If there is no race manager at enable time, nothing is
/// hooked and the state is left unchanged.
/// </summary>
public class TechniqueRankUp : TechniqueBase
{
    public TechniqueRankUp()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.RankUp;
        }
    }

    public override void OnDisable()
    {
        if (CarRaceLogic.RaceManager.CurRaceMgr == null)
            return;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnRankChanged -= OnRankChanged;
        _state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        if (CarRaceLogic.RaceManager.CurRaceMgr == null)
            return;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnRankChanged -= OnRankChanged;
        CarRaceLogic.RaceManager.CurRaceMgr.AcOnRankChanged += OnRankChanged;
        _state = TechniqueState.Running;
    }

    protected void OnRankChanged(bool upward)
    {
        if (_state != TechniqueState.Running)
            return;
        if (upward)
        {
            OnComplete();
        }
    }
}
