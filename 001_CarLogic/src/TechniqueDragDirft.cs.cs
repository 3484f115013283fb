/*
 * Measures the straight-line distance the car covers between the start and stop of a drag drift,
 * and completes when that distance reaches the configured limit. The car's OnDragDriftStart and
 * OnDragDriftStop callbacks drive a Ready-to-Running-to-Ready cycle. A wall hit drops the attempt
 * in progress.
 */
using CarLogic;
using UnityEngine;

public class TechniqueDragDirft : TechniqueBase
{
    #region      public member

    public override TechniqueType Type { get { return TechniqueType.DragDirft; } }
    #endregion

    #region      private member

    protected Vector3 _posStart = Vector3.zero;
    protected float _distanceLimit = 0f;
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
        // Parameter 0 is the minimum distance; a missing or unparsable value leaves 0, so any
        // finished drag drift meets it.
        float.TryParse(cfg.parameters[0], out _distanceLimit);
    }

    public override void OnDisable()
    {
        _carView.carState.CallBacks.OnHitWall -= onHitWall;
        _carView.carState.CallBacks.OnDragDriftStart -= onDragDriftStart;
        _carView.carState.CallBacks.OnDragDriftStop -= onDragDriftStop;
        _state = TechniqueState.Stop;
    }

    public override void OnEnable()
    {
        _carView.carState.CallBacks.OnHitWall -= onHitWall;
        _carView.carState.CallBacks.OnHitWall += onHitWall;
        _carView.carState.CallBacks.OnDragDriftStart -= onDragDriftStart;
        _carView.carState.CallBacks.OnDragDriftStart += onDragDriftStart;
        _carView.carState.CallBacks.OnDragDriftStop -= onDragDriftStop;
        _carView.carState.CallBacks.OnDragDriftStop += onDragDriftStop;
        _state = TechniqueState.Ready;
    }

    protected  void onDragDriftStart(CarState car)
    {
        // A start while already Running is ignored, so the first start position is kept.
        if (_state != TechniqueState.Ready)
        {
            return;
        }
        _state = TechniqueState.Running;
        _posStart = _carView.transform.position;
    }

    protected  void onDragDriftStop(CarState car)
    {
        if(_state != TechniqueState.Running)
        {
            return;
        }
        // Returns to Ready before the check, so each drag drift is judged only once.
        _state = TechniqueState.Ready;
        // This is displacement, not path length: a start at (0,0,0) and a stop at (30,0,40) give
        // 50, however curved the route was.
        float d = Vector3.Distance(_posStart, _carView.transform.position);
        if (d >= _distanceLimit)
        {
            OnComplete();
        }
    }

    protected  void onHitWall(CarState car)
    {
        // Returning to Ready makes the next stop event do nothing; the next start records a new
        // position.
        _state = TechniqueState.Ready;
    }
    #endregion
}
