/*
 * Awards experience in a cops race through updaters built from CopsRaceExpUpEventConfig, one for
 * each configured event. The collection forwards pursuit-area entry and exit, car destruction,
 * cop-car destruction and per-frame updates to every updater. Each subclass decides when to call
 * UpdateExp, which marks it finished and reports the target and amount through the shared
 * callback. The distance-based updaters measure carState.PastDistance from a mark taken on
 * entering the pursuit area. ReleaseExpUpdaters drops the targets and empties the list.
 */
using System;
using System.Collections.Generic;

public delegate bool CopCarsRunningCheckerDelegate();

public class CopsRaceExpUpdaterCollection 
{
    private List<CopsRaceExpUpdaterBase> _updaters = new List<CopsRaceExpUpdaterBase>();

    public CopsRaceExpUpdaterCollection()
    {
    }

    /// <summary>
    /// An optional global gate: when it is set and returns false, the distance updater holds back
    /// its award.
    /// </summary>
    public static CopCarsRunningCheckerDelegate CopCarsRunningChecker = null;

    public void OnEnterPursuitArea()
    {
        for (int i = 0; i < _updaters.Count; ++i)
        {
            _updaters[i].OnEnterPursuitArea();
        }
    }

    public void OnExitPursuitArea()
    {
        for (int i = 0; i < _updaters.Count; ++i)
        {
            _updaters[i].OnExitPursuitArea();
        }
    }
    
    public void OnCarDestroyed()
    {
        for (int i = 0; i < _updaters.Count; ++i)
        {
            _updaters[i].OnCarDestroyed();
        }
    }

    public void OnCopCarDestroyed()
    {
        for (int i = 0; i < _updaters.Count; ++i)
        {
            _updaters[i].OnCopCarDestroyed();
        }
    }


    public void OnUpdate()
    {
        for (int i = 0; i < _updaters.Count; ++i)
        {
            _updaters[i].OnUpdate();
        }
    }

    /// <summary>
    /// Appends to the existing list, so calling it twice without ReleaseExpUpdaters leaves two
    /// updaters per event.
    /// </summary>
    public void CreateExpUpdaters(CarView car, Action<CarView, float> onUpdateExpCallback)
    {
        if (null != CopsRaceExpUpEventConfig.AllExpUpEventConfig)
        {
            for (int i = 0; i < CopsRaceExpUpEventConfig.AllExpUpEventConfig.Count; ++i)
            {
                var eventInfo = CopsRaceExpUpEventConfig.AllExpUpEventConfig[i];
                CopsRaceExpUpdaterBase updater = null;
                switch (eventInfo.Type)
                {
                    case (CopsRaceExpUpEventType.Distance):
                        updater = new CopsRaceExpUpdaterDistance(car, eventInfo.Exp, eventInfo.Condition,
                            onUpdateExpCallback);
                        break;
                    case (CopsRaceExpUpEventType.Escape):
                        updater = new CopsRaceExpUpdaterEscape(car, eventInfo.Exp, eventInfo.Condition,
                            onUpdateExpCallback);
                        break;
                    case (CopsRaceExpUpEventType.Strong):
                        updater = new CopsRaceExpUpdaterStrong(car, eventInfo.Exp, eventInfo.Condition,
                            onUpdateExpCallback);
                        break;
                    case (CopsRaceExpUpEventType.Destroyed):
                        updater = new CopsRaceExpUpdaterDestroyed(car, eventInfo.Exp, eventInfo.Condition,
                            onUpdateExpCallback);
                        break;
                    case (CopsRaceExpUpEventType.CopCarDestroyed):
                        updater = new CopsRaceExpUpdaterCopCarDestroyed(car, eventInfo.Exp, eventInfo.Condition,
                            onUpdateExpCallback);
                        break;
                    default:
                        // Unknown types are logged and skipped.
                        D.LogError("CopsRaceExpUpdaterCollection.CreateExpUpdaters unsupport Type=" + eventInfo.Type);
                        break;
                }

                if (updater != null && null != _updaters)
                {
                    _updaters.Add(updater);
                }
            }
        }
    }

    public void ReleaseExpUpdaters()
    {
        for (int i = 0; i < _updaters.Count; ++i)
        {
            _updaters[i].Release();
        }
        _updaters.Clear();
    }
}

/// <summary>
/// Shared state: _started turns true on entering the area and _finished turns true on awarding.
/// Reset clears both, and by default leaving the area resets.
/// </summary>
public class CopsRaceExpUpdaterBase
{
    protected CarView _target;
    protected bool _started;
    protected bool _finished;
    protected bool _result;
    protected float _exp = 0;
    protected float _condition = 0;
    protected Action<CarView, float> _updateExpCallback;

    public CopsRaceExpUpdaterBase(CarView target, float exp, float condition, Action<CarView, float> updateExpCallback)
    {
        _target = target;
        _exp = exp;
        _condition = condition;
        _updateExpCallback = updateExpCallback;
        // Calls the virtual Reset, so a subclass override runs before that subclass's constructor
        // body.
        Reset();
    }

    public virtual CopsRaceExpUpEventType Type
    {
        get { return CopsRaceExpUpEventType.None; }
    }
    public CarView Target
    {
        get { return _target; }
        set { _target = value; }
    }
    public bool Finished
    {
        get { return _finished; }
        set { _finished = value; }
    }
    public bool Result
    {
        get { return _result; }
        set { _result = value; }
    }
    public float Exp
    {
        get { return _exp; }
        set { _exp = value; }
    }

    public virtual void Reset()
    {
        _finished = false;
        _result = false;
        _started = false;
    }

    public virtual void OnEnterPursuitArea()
    {
        _started = true;
    }
    
    public virtual void OnExitPursuitArea()
    {
        Reset();
    }

    public virtual void OnCarDestroyed()
    {
    }

    public virtual void OnCopCarDestroyed()
    {
    }

    public virtual void OnUpdate()
    {
        
    }

    public virtual void Release()
    {
        _target = null;
    }

    /// <summary>
    /// Sets _finished before invoking the callback, then reports _exp for _target.
    /// </summary>
    protected void UpdateExp()
    {
        _finished = true;
        if (null != _updateExpCallback)
        {
            _updateExpCallback(_target, _exp);
        }
    }
}

public class CopsRaceExpUpdaterDistance : CopsRaceExpUpdaterBase
{
    protected float _startDistance = 0;
    public CopsRaceExpUpdaterDistance(CarView target, float exp, float condition, Action<CarView, float> updateExpCallback) : base(
        target, exp, condition, updateExpCallback)
    {
    }
    public override CopsRaceExpUpEventType Type
    {
        get { return CopsRaceExpUpEventType.Distance; }
    }
    public override void Reset()
    {
        base.Reset();
        _startDistance = 0;
    }
    public override void OnEnterPursuitArea()
    {
        base.OnEnterPursuitArea();
        // The mark is taken on entering the area; the award needs PastDistance to grow by
        // _condition from here.
        _startDistance = _target.carState.PastDistance;;
    }
    public override void OnUpdate()
    {
        // With a condition of 500 and a mark of 1200, the award comes once PastDistance reaches
        // 1700.
        if (_started && !_finished &&
            null != _target &&
            (_target.carState.PastDistance - _startDistance) >= _condition)
        {
            // While the checker reports false, nothing is reset, so the award fires on a later
            // frame once the checker returns true.
            if (CopsRaceExpUpdaterCollection.CopCarsRunningChecker != null &&
                CopsRaceExpUpdaterCollection.CopCarsRunningChecker() == false)
            {
                return;
            }
            
            base.OnUpdate();
            UpdateExp();
            // Reset clears _started, so it is set again after moving the mark; the next award
            // needs another _condition of distance.
            Reset();
            
            _startDistance = _target.carState.PastDistance;
            _started = true;
        }
    }
}

public class CopsRaceExpUpdaterEscape : CopsRaceExpUpdaterBase
{
    public CopsRaceExpUpdaterEscape(CarView target, float exp, float condition, Action<CarView, float> updateExpCallback) : base(
        target, exp, condition, updateExpCallback)
    {
    }
    public override CopsRaceExpUpEventType Type
    {
        get { return CopsRaceExpUpEventType.Escape; }
    }
    /// <summary>
    /// Awards every time the car leaves a pursuit area, after the base reset, whatever the value of
    /// _started.
    /// </summary>
    public override void OnExitPursuitArea()
    {
        base.OnExitPursuitArea();
        UpdateExp();
    }
}

public class CopsRaceExpUpdaterStrong : CopsRaceExpUpdaterBase
{
    protected float _startDistance = 0;
    public CopsRaceExpUpdaterStrong(CarView target, float exp, float condition, Action<CarView, float> updateExpCallback) : base(
        target, exp, condition, updateExpCallback)
    {
    }
    public override CopsRaceExpUpEventType Type
    {
        get { return CopsRaceExpUpEventType.Strong; }
    }
    public override void OnEnterPursuitArea()
    {
        base.OnEnterPursuitArea();
        _startDistance = _target.carState.PastDistance;;
    }
    /// <summary>
    /// On destruction, awards if the distance since the mark has reached _condition. It then
    /// restarts measuring from the current distance and sets _started, even if the area was never
    /// entered.
    /// </summary>
    public override void OnCarDestroyed()
    {
        base.OnCarDestroyed();
        if (_started && (_target.carState.PastDistance - _startDistance) >= _condition)
        {
            UpdateExp();
        }
        
        _startDistance = _target.carState.PastDistance;
        Reset();
        _started = true;
    }
    /// <summary>
    /// The same distance award as the distance updater, but without the cop-car gate; destruction
    /// also restarts the measurement.
    /// </summary>
    public override void OnUpdate()
    {
        if (_started  && !_finished &&
            null != _target &&
            (_target.carState.PastDistance - _startDistance) >= _condition)
        {
            base.OnUpdate();
            UpdateExp();
            
            _startDistance = _target.carState.PastDistance;
            Reset();
            _started = true;
        }
    }
}

public class CopsRaceExpUpdaterDestroyed : CopsRaceExpUpdaterBase
{
    public CopsRaceExpUpdaterDestroyed(CarView target, float exp, float condition, Action<CarView, float> updateExpCallback) : base(
        target, exp, condition, updateExpCallback)
    {
    }
    public override CopsRaceExpUpEventType Type
    {
        get { return CopsRaceExpUpEventType.Destroyed; }
    }
    /// <summary>
    /// Awards on each car destruction, whatever the pursuit state.
    /// </summary>
    public override void OnCarDestroyed()
    {
        base.OnCarDestroyed();
        UpdateExp();
    }
}

public class CopsRaceExpUpdaterCopCarDestroyed : CopsRaceExpUpdaterBase
{
    public CopsRaceExpUpdaterCopCarDestroyed(CarView target, float exp, float condition, Action<CarView, float> updateExpCallback) : base(
        target, exp, condition, updateExpCallback)
    {
    }
    public override CopsRaceExpUpEventType Type
    {
        get { return CopsRaceExpUpEventType.CopCarDestroyed; }
    }
    /// <summary>
    /// Awards on each cop-car destruction, whatever the pursuit state.
    /// </summary>
    public override void OnCopCarDestroyed()
    {
        base.OnCopCarDestroyed();
        UpdateExp();
    }
}
