/*
 * Chains a GroundGas completion with a following drift. It handles AcUpgradeTechnique, and when a
 * GroundGas completes while this is Ready, it claims that completion and holds the technique. It
 * then starts a timed per-frame check through the controller's OnUpdate. A drift inside the window
 * hands over to the car's OnGoodDrift and OnDrift callbacks. A good drift completes this technique
 * and drops the held GroundGas without reporting it. A timeout, a GroundHit of 0, or a failed or
 * ended drift instead releases the held GroundGas through OnForceComplete, so that it reports on
 * its own.
 */
using CarLogic;
using UnityEngine;

public class TechniqueGroundDirftGas : TechniqueBase
{
    #region      public member

    public override TechniqueType Type { get { return TechniqueType.GroundDirftGas; } }
    #endregion

    #region      private member

    protected TechniqueBase _groundGas = null;
    protected float _timeStart = 0;
    protected float _timeLimit = 0;

    #endregion

    #region      base member

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        if (cfg.parameters == null || cfg.parameters.Length <1)
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        // Parameter 0 is the window in seconds for starting a drift; it stays 0 if missing or
        // unparsable.
        float.TryParse(cfg.parameters[0],out _timeLimit);
    }

    public override void OnDisable()
    {
        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
        onBreak();
    }

    public override void OnEnable()
    {
        _controller.AcUpgradeTechnique -= OnUpgradeTechnique;
        _controller.AcUpgradeTechnique += OnUpgradeTechnique;
        _state = TechniqueState.Ready;
    }

    public override void OnComplete()
    {
        // The base call runs first, so other upgrade handlers can claim this completion. The reset
        // below then clears the held GroundGas without forcing it, so only this technique's result
        // stands.
        base.OnComplete();
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onNextDirftGasChecker;
        _carView.carState.CallBacks.OnDrift -= onBreakChecker;
        _carView.carState.CallBacks.OnGoodDrift -= onGoodDrift;
        _groundGas = null;
    }

    protected void onBreak()
    {
        if ( _groundGas != null)
        _groundGas.OnForceComplete();
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onNextDirftGasChecker;
        _carView.carState.CallBacks.OnDrift -= onBreakChecker;
        _carView.carState.CallBacks.OnGoodDrift -= onGoodDrift;
        _groundGas = null;
    }

    protected  void onGoodDrift(CarState carState)
    {
        OnComplete();
    }

    public void OnUpgradeTechnique(TechniqueBase technique, ref bool res)
    {
        if (technique.Type != TechniqueType.GroundGas)
        {
            return;
        }
        // While a chain is in progress, further GroundGas completions are not claimed and report
        // normally.
        if(_state != TechniqueState.Ready)
        {
            return;
        }
        _state = TechniqueState.Running;
        _groundGas = technique;
        _timeStart = Time.realtimeSinceStartup;
        _controller.OnUpdate -= onNextDirftGasChecker;
        _controller.OnUpdate += onNextDirftGasChecker;
        // Setting res keeps the GroundGas from raising its own AcOnComplete.
        res = true;
    }

    protected void onNextDirftGasChecker()
    {
        // Times out only when strictly more than _timeLimit seconds have passed.
        if (Time.realtimeSinceStartup - _timeStart > _timeLimit)
        {
            onBreak();
            return;
        }
        // A GroundHit of 0 before the drift starts also breaks the chain.
        if ( _carView.carState.GroundHit == 0)
        {
            onBreak();
            return;
        }
        // No drift yet: polling continues.
        if ( !_carView.carState.Drift)
        {
            return;
        }
        _state = TechniqueState.Running;
        // Polling stops here, so the time window no longer applies once the drift has begun.
        _controller.OnUpdate -= onNextDirftGasChecker;
        _carView.carState.CallBacks.OnGoodDrift -= onGoodDrift;
        _carView.carState.CallBacks.OnGoodDrift += onGoodDrift;
        _carView.carState.CallBacks.OnDrift -= onBreakChecker;
        _carView.carState.CallBacks.OnDrift += onBreakChecker;
        
    }

    protected void onBreakChecker(CarEventState state)
    {
        // Only failure or exit break the chain; other drift states are ignored so a good drift can
        // still complete it.
        switch (state)
        {
            case CarEventState.StateFail:
            case CarEventState.StateExit:
                onBreak();
                break;
        }
    }


    #endregion
}
