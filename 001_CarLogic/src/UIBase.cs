/*
 * Standalone MonoBehaviour base for NGUI panels that carries its own copy of the show and hide
 * tween logic. Awake caches the UIPanel on the same object, runs OnInit and OnRegister, then plays
 * the show tween. OnEnable and the Visable setter play the show tween again on activation.
 * OnDisable notifies OnUIDisable, and OnDestroy routes to OnRelease, which destroys the object and
 * drops that callback.
 */
using System;
using UnityEngine;

public class UIBase : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    public UIPlayTween _twShowTween;
    [HideInInspector]
    [SerializeField]
    public UIPlayTween _twHideTween;
        
    /// <summary>
    /// 是否为弹窗，如果是，可以检测屏蔽后退和Home
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public bool _bPopWin = false;

    /// <summary>
    /// Filled in Awake from the same GameObject, and null when that object has no UIPanel.
    /// </summary>
    public UIPanel _panelBase;

    /// <summary>
    /// 需要在动画播放完成后再显示的对象，通过裁剪和前摇动画进行切换
    /// </summary>
    public GameObject[] _showTweenFinishObjects;

    /// <summary>
    /// Invoked from OnDisable on every deactivation, not just the first; OnRelease sets it to null.
    /// </summary>
    public System.Action OnUIDisable;
    
    public virtual bool Visable { 
        get { return NGUITools.GetActive(gameObject); }
        // Showing also restarts the show tween, while hiding plays no hide tween.
        set { NGUITools.SetActive(this.gameObject, value); if (value) { this.PlayShowTween(); } }
    }

    void Awake()
    {
        _panelBase = this.gameObject.GetComponent<UIPanel>();
        this.OnInit();
        this.OnRegister();
        this.PlayShowTween();
    }

    void OnDestroy()
    {       
        this.OnRelease();
    }

    protected virtual void OnEnable()
    {
        this.PlayShowTween();
    }

    protected virtual void OnDisable() 
    {
        if (OnUIDisable != null)
        {
            OnUIDisable();
        }
    }

    void OnApplicationQuit()
    {
        GameObject.Destroy(gameObject);
    }

    public virtual void OnInit()
    {
    }

    public virtual void OnRelease()
    {
        GameObject.Destroy(gameObject);
        OnUIDisable = null;
    }

    protected virtual void OnRegister()
    {
    }

    #region Tween
    public virtual void PlayShowTween()
    {
        if (_twShowTween == null)
        {
            OnShowTweenFinish();
            return;
        }
        _twShowTween.onAllFinished = OnShowTweenFinish;
        _twShowTween.Play(true);
        // Objects that should appear only after the tween stay hidden until OnShowTweenFinish
        // runs.
        ClipPanelContents = false;
    }

    protected virtual void OnShowTweenFinish()
    {
        // Unity's destroyed-object null check keeps a late finish callback from touching a dead
        // panel.
        if (null == gameObject)
        {
            return;
        }
        ClipPanelContents = true;

        if (_twShowTween != null)
            _twShowTween.onAllFinished = null;
    }

    /// <summary>
    /// Unlike PlayShowTween this method is not virtual, so hide completion is customised by
    /// overriding OnHideTweenFinish.
    /// </summary>
    public void PlayHideTween()
    {
        if (_twHideTween == null)
        {
            OnHideTweenFinish();
            return;
        }
        _twHideTween.onAllFinished = OnHideTweenFinish;
        _twHideTween.Play(true);
    }

    protected virtual void OnHideTweenFinish()
    {
        if (null == gameObject)
        {
            return;
        }

        if (_twHideTween != null)
            _twHideTween.onAllFinished = null;
    }

    bool ClipPanelContents
    {
        set 
        {
            if (null != _showTweenFinishObjects)
            {
                for (int i = 0; i < _showTweenFinishObjects.Length; ++i)
                {
                    NGUITools.SetActive(_showTweenFinishObjects[i], value);
                }
            }
        }
    }
    #endregion
}
