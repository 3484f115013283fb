using System;
using UnityEngine;
using CarLogic;

/// <summary>
/// A TechniqueFastSpeed variant that also drops back to Ready on every wall hit, and whose upgrade
/// handler does nothing, so it never takes part in upgrade queries.
/// </summary>
public class TechniqueNoCollision : TechniqueFastSpeed
{
    public TechniqueNoCollision()
    {
    }

    public override TechniqueType Type
    {
        get
        {
            return TechniqueType.NoCollision;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        _carView.carState.CallBacks.OnHitWall -= OnHitWall;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        _carView.carState.CallBacks.OnHitWall -= OnHitWall;
        _carView.carState.CallBacks.OnHitWall += OnHitWall;
    }

    protected void OnHitWall(CarState car)
    {
        _state = TechniqueState.Ready;
    }

    protected override void onUpgradeTechnique(TechniqueBase technique, ref bool res)
    {
        return;
    }
}
