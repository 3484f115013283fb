/*
 * Detects a level-2 nitrogen boost for the local player that ends while Running and is followed by
 * the end of a level-1 boost. Ending a level-2 boost in Ready arms the technique. Ending a level-1
 * boost while armed completes it and resets. While Running, a level change to 2 starts a timer
 * polled through the controller's OnUpdate. The timer resets to Ready when it expires or when the
 * state leaves Running. A wall hit or disabling also resets.
 */
using CarLogic;
using UnityEngine;

public class TechniqueDirftGasBigGas : TechniqueBase
{
    #region      public member

    public override TechniqueType Type { get { return TechniqueType.DirftGasBigGas; } }
    #endregion

    #region      private member

    protected float _timeStart = 0;
    protected float _timeLimit = 0;
    #endregion

    #region      base member

    public override void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
        base.Init(car, controller, cfg);
        // Parameter 0 is the timer length in seconds; it stays 0 if the parameter is missing or
        // cannot be parsed.
        if ( cfg.parameters == null || cfg.parameters.Length <1 )
        {
            D.LogError("技巧配置错误，ID：" + Type);
            return;
        }
        float.TryParse(cfg.parameters[0], out _timeLimit);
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

    protected  void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
    {
        if (carState.view.CarPlayerType != PlayerType.MySelf)
        {
            return;
        }
        if (id != RaceItemId.NitrogenOxide)
        {
            return;
        }
        // Events at any level other than 1 or 2 are dropped before the type is checked.
        if (carState.N2State.Level != 2 && carState.N2State.Level != 1)
        {
            return;
        }
        // Level changes only start or restart the timer, and only while Running at level 2; the
        // return keeps them out of the exit logic below.
        if ( type ==  ItemCallbackType.OnLevelChanged)
        {
            if (carState.N2State.Level == 2 && _state == TechniqueState.Running)
            {
                _timeStart = Time.realtimeSinceStartup;
                _controller.OnUpdate -= onUpdate;
                _controller.OnUpdate += onUpdate;
            }
            return;
        }
        if (type != ItemCallbackType.OnExit)
        {
            return;
        }
        if (_state == TechniqueState.Ready)
        {
            // Only the end of a level-2 boost arms the technique.
            if (carState.N2State.Level != 2)
            {
                return;
            }
            _state = TechniqueState.Running;
        }
        else if(_state == TechniqueState.Running)
        {
            if (carState.N2State.Level != 1)
            {
                // While armed, only the end of a level-1 boost completes; ends at level 2 are
                // ignored.
                return;
            }
            OnComplete();
            // Resets to Ready and removes the timer after reporting, so the next sequence must
            // re-arm.
            onBreak();
        }
    }

    protected void onUpdate()
    {
        // The timer only exists while Running. If the state changed, for example through Stop, the
        // sequence is reset.
        if (_state != TechniqueState.Running)
        {
            onBreak();
            return;
        }
        // Example: limit 2 and start 10.0; at 12.1 the elapsed 2.1 is above 2, so the sequence
        // resets.
        if (Time.realtimeSinceStartup - _timeStart > _timeLimit)
        {
            onBreak();
            return;
        }
    }

    protected  void onHitWall(CarState car)
    {
        onBreak();
    }

    /// <summary>
    /// Does not touch the item subscriptions, so detection continues from Ready.
    /// </summary>
    protected  void onBreak()
    {
        _state = TechniqueState.Ready;
        _controller.OnUpdate -= onUpdate;
    }
    #endregion
}
