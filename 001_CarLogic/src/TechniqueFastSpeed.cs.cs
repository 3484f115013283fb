/*
 * Completes when the displayed speed stays at or above a threshold for a set time, then fires
 * again at each interval while the speed holds. The speed is polled every frame through the
 * controller's OnUpdate, moving between Ready and Running. The technique also handles
 * AcUpgradeTechnique. There it claims completions of other FastSpeed techniques with a lower
 * threshold while this one is already firing, so only the stricter one reports.
 */
using CarLogic;
using UnityEngine;

public class TechniqueFastSpeed : TechniqueBase
{
    #region      public member

    public override TechniqueType Type { get { return TechniqueType.FastSpeed; } }
    #endregion

    #region      private member

    protected float _timeStart = 0;
    protected bool  _isEffecting = false;
    /// <summary>
    /// The MaxValue defaults mean that, when Init finds too few parameters, the speed threshold
    /// cannot be reached.
    /// </summary>
    protected float _timeInterval = float.MaxValue;
    protected float _timeLimit = float.MaxValue;
    protected float _speedLimit = float.MaxValue;
    #endregion

    #region      base member

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        if ( cfg.parameters == null || cfg.parameters.Length <3)
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        // The parameter order is speed threshold, hold time in seconds, then repeat interval in
        // seconds.
        float.TryParse(cfg.parameters[0], out _speedLimit);
        float.TryParse(cfg.parameters[1], out _timeLimit);
        float.TryParse(cfg.parameters[2], out _timeInterval);
    }

    public override void OnDisable()
    {
        _controller.OnUpdate -= onUpdate;
        _controller.AcUpgradeTechnique -= onUpgradeTechnique;
        _state = TechniqueState.Stop;
        _isEffecting = false;
    }

    public override void OnEnable()
    {
        _controller.OnUpdate -= onUpdate;
        _controller.OnUpdate += onUpdate;
        _controller.AcUpgradeTechnique -= onUpgradeTechnique;
        _controller.AcUpgradeTechnique += onUpgradeTechnique;
        _state = TechniqueState.Ready;
        _isEffecting = false;
    }

    protected  void onUpdate()
    {
        // The None and Stop states skip polling.
        if (_state != TechniqueState.Ready && _state != TechniqueState.Running)
        {
            return;
        }

        if (_state == TechniqueState.Ready)
        {
            StartStateCheck();
        }
        else if (_state == TechniqueState.Running)
        {
            RunningStateCheck();
        }
    }

    protected void StartStateCheck()
    {
        float s = Utils.GetDisplaySpeed(_carView.carState.LinearVelocity);
        if (s >= _speedLimit)
        {
            _state = TechniqueState.Running;
            _timeStart = Time.realtimeSinceStartup;
        }
    }

    protected void RunningStateCheck()
    {
        float s = Utils.GetDisplaySpeed(_carView.carState.LinearVelocity);
        // Dropping below the threshold ends the run and clears _isEffecting, so repeats start over
        // from the full hold time.
        if (s < _speedLimit)
        {
            _state = TechniqueState.Ready;
            _isEffecting = false;
        }
        else
        {
            float t = Time.realtimeSinceStartup - _timeStart;
            if (t >= _timeLimit)
            {
                OnComplete();
                // Moves the start to the next interval step past now, so missed repeats are
                // skipped rather than fired together. Example: limit 5 and interval 2 with t=5.3
                // give (int)(0.15)+1=1, a shift of 2, and the next fire at the original t=7. With
                // t=10, (int)(2.5)+1=3 gives a shift of 6 and the next fire at the original t=11.
                _timeStart += (( (int)((t - _timeLimit) / _timeInterval)) + 1) * _timeInterval;
                // Marks that this run has fired, which onUpgradeTechnique checks.
                _isEffecting = true;
            }
        }
    }

    /// <summary>
    /// A claim is made only for another FastSpeed instance whose threshold is strictly lower than
    /// this one's, and only while this instance has fired in its current run.
    /// </summary>
    protected virtual void onUpgradeTechnique(TechniqueBase technique, ref bool res)
    {
        if ( technique.Type != TechniqueType.FastSpeed)
        {
            return;
        }
        if (technique == this)
        {
            return;
        }
        var tech = technique as TechniqueFastSpeed;
        if ( tech._speedLimit >= _speedLimit)
        {
            return;
        }
        if ( !_isEffecting)
        {
            return;
        }

        res = true;
    }
    #endregion
}
