/*
 * After the car's fall-down-ground exit event, waits for a drift and completes if the scrape value
 * rises enough during it. The exit event sets Running and starts polling on the controller's
 * OnUpdate. When the car is drifting, polling stops and the car's OnDrift callbacks take over.
 * Those callbacks record the starting value and the highest scrape value. They judge the gain when
 * the drift ends. A drift exit, a drift failure or disabling calls onBreak.
 */
using CarLogic;
using UnityEngine;

public class TechniqueGroundCollect : TechniqueBase
{
    #region      public member

    public float _gasValueStart = 0f;
    public float _gasValueCur = 0f;
    public float _gasValueLimit = 0f;

    public override TechniqueType Type { get { return TechniqueType.GroundCollect; }  }
    #endregion

    #region      base member

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        if ( cfg.parameters == null || cfg.parameters.Length < 1)
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        // Parameter 0 is the required gain; it stays 0 when it is missing or cannot be parsed.
        float.TryParse(cfg.parameters[0],out _gasValueLimit);
    }

    public override void OnDisable()
    {
        _carView.carState.CallBacks.OnFallDownGround -= onFallDownGround;
        onBreak();
    }

    public override void OnEnable()
    {
        _carView.carState.CallBacks.OnFallDownGround -= onFallDownGround;
        _carView.carState.CallBacks.OnFallDownGround += onFallDownGround;
        _state = TechniqueState.Ready;
    }

    protected void onFallDownGround(ItemCallbackType type)
    {
        if (_state != TechniqueState.Ready && _state != TechniqueState.Running)
        {
            return;
        }
        // Each exit event restarts polling, and removing before adding keeps one subscription.
        if ( type == ItemCallbackType.OnExit)
        {
            _state = TechniqueState.Running;
            _controller.OnUpdate -= onDriftChecker;
            _controller.OnUpdate += onDriftChecker;
        }
        else if (type == ItemCallbackType.OnLevelChanged)
        {
            // A level-changed event stops polling but leaves the state Running.
            _controller.OnUpdate -= onDriftChecker;
        }
    }

    protected void onDriftChecker()
    {
        if (_state != TechniqueState.Running)
        {
            onBreak();
        }
        // Once drifting, the per-frame check is replaced by drift events.
        if (_carView.carState.Drift)
        {
            _controller.OnUpdate -= onDriftChecker;
            _carView.carState.CallBacks.OnDrift -= onSelfDrift;
            _carView.carState.CallBacks.OnDrift += onSelfDrift;
        }
    }

    protected void onSelfDrift(CarEventState state)
    {
        if (_state != TechniqueState.Running)
        {
            onBreak();
        }

        switch (state)
        {
            case CarEventState.StateEnter:
                    // The gain is measured from the scraper's drift start value, not from zero.
                    _gasValueStart = _carView.N2Scraper.DriftStartValue;
                    _gasValueCur = _gasValueStart;
                break;
            case CarEventState.StateChanged:
                // Keeps the highest scrape value seen. Example: start 10 and changes reporting 12,
                // 18 and 15 leave 18; with a limit of 8, the gain of 8 completes on exit.
                _gasValueCur = _gasValueCur < _carView.N2Scraper.ScrapeValue ? _carView.N2Scraper.ScrapeValue : _gasValueCur;
                break;
            case CarEventState.StateExit:
                {
                    if (_gasValueCur - _gasValueStart >= _gasValueLimit)
                    {
                        OnComplete();
                    }
                    // The reset runs whether or not the gain was enough, so each landing judges at
                    // most one drift.
                    onBreak();
                }
                break;
            case CarEventState.StateFail:
                    onBreak();
                break;
        }
    }

    /// <summary>
    /// Leaves the fall-down-ground subscription in place so the next landing can start again.
    /// </summary>
    protected  void onBreak()
    {
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onDriftChecker;
        _carView.carState.CallBacks.OnDrift -= onSelfDrift;
    }
    #endregion
}
