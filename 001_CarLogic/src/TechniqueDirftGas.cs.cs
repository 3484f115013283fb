/*
 * Counts level-2 nitrogen boosts by the local player in which each boost is followed by a new
 * drift within a time window, and completes when the count reaches the configured limit. The end
 * of a boost starts the window and hooks onNextDirftGasChecker onto the controller's per-frame
 * OnUpdate. The checker switches the state to Running once the car drifts, or resets everything
 * when the window expires. A wall hit, or disabling the technique, resets the count.
 */
using CarLogic;
using UnityEngine;

public class TechniqueDirftGas : TechniqueBase
{
    #region      public member

    public override TechniqueType Type { get { return TechniqueType.DirftGas; } }
    #endregion

    #region      private member

    protected int _curTimes = 0;
    protected int _limitTimes = 0;
    protected float _timeStart = 0;
    protected float _timeLimit = 0f;
    #endregion

    #region      base member

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        // Parameter 0 is the required count and parameter 1 is the window in seconds; with fewer
        // than two, or when parsing fails, the value stays 0.
        if (cfg.parameters == null || cfg.parameters.Length <2)
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        int.TryParse(cfg.parameters[0], out _limitTimes);
        float.TryParse(cfg.parameters[1], out _timeLimit);
    }

    public override void OnDisable()
    {
        _carView.carState.CallBacks.OnHitWall -= onHitWall;
        _carView.carState.CallBacks.OnAffectedByItem -= onAffectedByItem;
        onBreak();
    }

    public override void OnEnable()
    {
        _carView.carState.CallBacks.OnHitWall -= onHitWall;
        _carView.carState.CallBacks.OnHitWall += onHitWall;
        _carView.carState.CallBacks.OnAffectedByItem -= onAffectedByItem;
        _carView.carState.CallBacks.OnAffectedByItem += onAffectedByItem;
        _state = TechniqueState.Ready;
    }

    protected void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
    {
        // None and Stop states ignore the event, so a stopped technique neither counts nor starts
        // a window.
        if (_state != TechniqueState.Ready && _state != TechniqueState.Running)
        {
            return;
        }

        if (carState.view.CarPlayerType != PlayerType.MySelf)
        {
            return;
        }
        if (id != RaceItemId.NitrogenOxide)
        {
            return;
        }
        if (type != ItemCallbackType.OnExit)
        {
            return;
        }
        if (carState.N2State.Level != 2)
        {
            return;
        }

        // Each qualifying boost end restarts the window. Removing before adding keeps only one
        // checker subscribed.
        _timeStart = Time.realtimeSinceStartup;
        _controller.OnUpdate -= onNextDirftGasChecker;
        _controller.OnUpdate += onNextDirftGasChecker;
        if (_state == TechniqueState.Ready)
        {
            // A boost end in Ready starts a new count at 1. Because the else branch below puts the
            // state back to Ready, a boost that is not followed by a drift makes the next boost
            // end start over at 1.
            _curTimes = 1;
        }
        else if (_state == TechniqueState.Running)
        {
            // With a limit of 3: end (Ready) gives 1, a drift gives Running, end gives 2 and
            // Ready, a drift gives Running, end gives 3 and completes.
            _curTimes++;
            if (_curTimes >= _limitTimes)
            {
                OnComplete();
            }
            else
            {
                // The next exit counts only after another drift starts in time.
                _state = TechniqueState.Ready;
            }
        }
    }

    protected void onHitWall(CarState car)
    {
        onBreak();
    }

    protected  void onBreak()
    {
        _curTimes = 0;
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onNextDirftGasChecker;
    }

    protected void onNextDirftGasChecker()
    {
        // Times out only when strictly more than _timeLimit seconds have passed; onBreak then
        // clears the count.
        if (Time.realtimeSinceStartup - _timeStart > _timeLimit)
        {
            onBreak();
            return;
        }
        // No drift yet: polling continues on the next frame.
        if (!_carView.carState.Drift)
        {
            return;
        }
        // A drift inside the window arms the next boost end to count, and polling stops.
        _state = TechniqueState.Running;
        _controller.OnUpdate -= onNextDirftGasChecker;
    }

    #endregion
}
