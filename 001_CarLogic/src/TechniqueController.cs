/*
 * A component on a car that owns that car's techniques by ID and switches all of them on or off
 * with its own enable state. Each technique's completion comes back to OnTechniqueComplete. That
 * handler adds to the TechniqueCounter streak when the car is at or above the speed floor, adds
 * the technique's points, and passes the config on through AcOnTechniqueComplete. Update polls
 * speed at a throttled rate and breaks the streak when the car is slow. Wall hits break the streak
 * and raise AcOnUIClear. Reaching the end detaches the car callbacks and turns every technique
 * off. AcUpgradeTechnique lets techniques query each other through a shared ref flag.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;
public class TechniqueController : AbstractView
{
    /// <summary>
    /// res is passed by ref so every subscriber sees and may change the same flag in turn.
    /// </summary>
    public delegate void UpgradeTechniqueDelegate(TechniqueBase pre, ref bool res);

    protected CarView _carView;

    protected Dictionary<int, TechniqueBase> _dicAllTechniques = new Dictionary<int, TechniqueBase>();

    /// <summary>
    /// float.MinValue makes the first Update pass the throttle check at once.
    /// </summary>
    protected float _lastUpdateTime = float.MinValue;

    public Action<TechniqueCfgVo> AcOnTechniqueComplete;
    public Action AcOnUIClear;

    public UpgradeTechniqueDelegate AcUpgradeTechnique;

    public CarView Car
    {
        get { return _carView; }
    }

    /// <summary>
    /// Each callback is removed before it is added, so enabling the component repeatedly never
    /// subscribes twice.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        _carView = GetComponent<CarView>();
        _carView.carState.CallBacks.OnHitWall -= OnHitWall;
        _carView.carState.CallBacks.OnHitWall += OnHitWall;
        ActiveAllTechniques(true);
        _carView.carState.CallBacks.OnReachEnd -= OnReachEnd;
        _carView.carState.CallBacks.OnReachEnd += OnReachEnd;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        _carView.carState.CallBacks.OnHitWall -= OnHitWall;
        ActiveAllTechniques(false);
    }

    public override void Update()
    {
        base.Update();
        float interval = Singleton<TechniqueConfigManager>.Instance.GetUpdateInterval();
        // Uses unscaled real time. With the 0.1s interval, speed is checked at most about ten
        // times a second.
        if (Time.realtimeSinceStartup - _lastUpdateTime < interval)
            return;
        _lastUpdateTime = Time.realtimeSinceStartup;
        float curSpeed = Utils.GetDisplaySpeed(_carView.carState.LinearVelocity);
        if (curSpeed < Singleton< TechniqueConfigManager>.Instance.GetLowerSpeedLimit())
        {
            Singleton<TechniqueCounter>.Instance.OnBreakMutilTrigger();
        }
    }

    public void OnHitWall(CarState car)
    {
        Singleton<TechniqueCounter>.Instance.OnBreakMutilTrigger();
        if (AcOnUIClear != null)
            AcOnUIClear();
        D.LogWarning("碰墙了，停止技巧累积");
    }

    public void AddTechnique(TechniqueBase technique)
    {
        if (technique == null)
        {
            return;
        }
        if (_dicAllTechniques.ContainsKey(technique.ID))
        {
            D.LogError("重复添加技巧, Type：" + technique.ID);
            return;
        }
        // A technique added while the component is disabled starts inactive, and one added while
        // enabled starts active.
        if (technique.Active != gameObject.activeSelf)
            technique.Active = gameObject.activeSelf;
        _dicAllTechniques[technique.ID] = technique;
        // The handler is removed before it is added so the completion handler is attached only
        // once.
        technique.AcOnComplete -= OnTechniqueComplete;
        technique.AcOnComplete += OnTechniqueComplete;
    }

    public void RemoveTechnique(int id)
    {
        if (!_dicAllTechniques.ContainsKey(id))
        {
            D.LogError("没找到技巧，id：" + id);
            return;
        }
        TechniqueBase tech = _dicAllTechniques[id];
        // The entry is removed even when the stored technique is null, and only a non-null one is
        // deactivated and detached.
        _dicAllTechniques.Remove(id);
        if (tech == null)
            return;
        if (tech.Active)
            tech.Active = false;
        tech.AcOnComplete -= OnTechniqueComplete;
    }

    public void OnTechniqueComplete(TechniqueBase technique, TechniqueCfgVo cfgVo)
    {
        float curSpeed = Utils.GetDisplaySpeed(_carView.carState.LinearVelocity);
        // Below the speed floor the completion still earns points but does not extend the streak.
        if (curSpeed >= Singleton<TechniqueConfigManager>.Instance.GetLowerSpeedLimit())
        {
            Singleton<TechniqueCounter>.Instance.OnMultilTrigger();
        }
        Singleton<TechniqueCounter>.Instance.OnTechniqueComplete(technique.ID, cfgVo.addPoint);
        if (AcOnTechniqueComplete != null)
        {
            AcOnTechniqueComplete(cfgVo);
        }
    }

    public void ActiveAllTechniques(bool isActive)
    {
        Dictionary<int, TechniqueBase>.ValueCollection col = _dicAllTechniques.Values;
        col.Each(technique =>
        {
            technique.Active = isActive;
        });
    }

    protected void OnReachEnd(bool isEnd)
    {
        // Both car callbacks are detached here, so techniques stay off after the end even if the
        // component is enabled again.
        _carView.carState.CallBacks.OnReachEnd -= OnReachEnd;
        _carView.carState.CallBacks.OnHitWall -= OnHitWall;
        ActiveAllTechniques(false);

        if (AcOnUIClear != null)
            AcOnUIClear();
    }
}
