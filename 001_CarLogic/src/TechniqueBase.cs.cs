/*
 * Base for the race techniques, each of which watches one car's events and reports when its move
 * has been done. Init must run first to store the car, controller and config, then setting Active
 * calls the subclass's OnEnable or OnDisable to subscribe or unsubscribe its callbacks. A finished
 * technique calls OnComplete, which first lets the controller's AcUpgradeTechnique handlers claim
 * it through a ref flag. If no handler claims it, OnForceComplete raises AcOnComplete. Stop and
 * Resume save and restore the shared _state field.
 */
using CarLogic;
using System;
using UnityEngine;

public abstract class TechniqueBase
{
    #region      public member

    public CarView Car { get { return _carView; } }

    public virtual bool Active { get { return _active; }
        set {
            // Setting the current value again returns at once, so OnEnable and OnDisable are not
            // run twice; if Init has not run, an error is logged and _active is left unchanged.
            if (_active == value)
            {
                return;
            }
            if (_carView == null || _controller == null || _cfgVo == null)
            {
                D.LogError("技巧变量有问题, ID:{0}, car:{1}, controller:{2}, cfg:{3}", Type, _carView, _controller,
                    _cfgVo);
                return;
            }
            _active = value;
            if (_active)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }
    }
    /// <summary>
    /// Reads the config, so it throws a NullReferenceException if Init has not run.
    /// </summary>
    public int ID { get { return this._cfgVo.IdInt; } }
    public abstract TechniqueType Type { get; }

    /// <summary>
    /// Raised with this technique and its config when a completion is not claimed by any upgrade
    /// handler.
    /// </summary>
    public System.Action<TechniqueBase, TechniqueCfgVo> AcOnComplete;
    #endregion

    #region      protection underlying operation function

    public virtual void Init(CarView car, TechniqueController controller, TechniqueCfgVo cfg)
    {
         _carView = car;
        _controller = controller;
        _cfgVo = cfg;
    }
    #endregion

    #region      SortIcon Update --- auto

    public virtual void OnComplete()
    {
        // Any AcUpgradeTechnique handler may set bRet to true to take this completion, for example
        // GroundDirftGas holding a GroundGas; AcOnComplete is then not raised.
        bool bRet = false;
        if (_controller.AcUpgradeTechnique != null)
        {
            _controller.AcUpgradeTechnique(this, ref bRet);
        }
        if (!bRet)
        {
            OnForceComplete();
        }
    }

    public virtual void OnForceComplete()
    {
        if (AcOnComplete != null)
        {
            AcOnComplete(this, _cfgVo);
        }
    }

    public virtual void Stop()
    {
        // The prior state is saved only on the first Stop, so Stop, Stop, Resume returns to the
        // state before the first Stop and not to Stop.
        if (_state != TechniqueState.Stop)
        {
            _stateBeforeStop = _state;
        }
        _state = TechniqueState.Stop;
    }

    public virtual void Resume()
    {
        if (_state == TechniqueState.Stop)
        {
            _state = _stateBeforeStop;
        }
    }

    public abstract void OnEnable();
    public abstract void OnDisable();

    #endregion
    #region      private member

    protected bool _active = false;
    protected CarView _carView;
    protected TechniqueController _controller; 
    protected TechniqueState _state = TechniqueState.None;
    private TechniqueState _stateBeforeStop = TechniqueState.None;
    protected TechniqueCfgVo _cfgVo;
    #endregion
}
