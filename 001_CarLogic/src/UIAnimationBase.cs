/*
 * Plays optional NGUI show and hide tweens for a UI component that also inherits network request
 * binding. Objects in _showTweenFinishObjects are hidden while the show tween runs and shown once
 * it finishes, or right away when no show tween is assigned. The hide tween does not touch those
 * objects. Each finish handler unhooks itself from its tween after it runs.
 */
using UnityEngine;

public class UIAnimationBase : UINetBind
{
    [HideInInspector]
    [SerializeField]
    public UIPlayTween twShowTween;
    [HideInInspector]
    [SerializeField]
    public UIPlayTween twHideTween;
    /// <summary>
    /// 需要在动画播放完成后再显示的对象，通过裁剪和前摇动画进行切换
    /// </summary>
    public GameObject[] _showTweenFinishObjects;
    
    public virtual void PlayShowTween()
    {
        if (twShowTween == null)
        {
            OnShowTweenFinish();
            return;
        }
        // The handler is hooked before Play so that completion lands in OnShowTweenFinish, which
        // then unhooks it.
        twShowTween.onAllFinished = OnShowTweenFinish;
        twShowTween.Play(true);
        ClipPanelContents = false;
    }
    
    public virtual void OnShowTweenFinish()
    {
        // A destroyed component compares equal to null in Unity, so a finish callback that arrives
        // late does nothing.
        if (null == base.gameObject)
        {
            return;
        }
        ClipPanelContents = true;

        if (twShowTween != null)
            twShowTween.onAllFinished = null;
    }

    public virtual void PlayHideTween()
    {
        if (twHideTween == null)
        {
            OnHideTweenFinish();
            return;
        }
        twHideTween.onAllFinished = OnHideTweenFinish;
        twHideTween.Play(true);
    }

    public virtual void OnHideTweenFinish()
    {
        if (null == base.gameObject)
        {
            return;
        }

        if (twHideTween != null)
            twHideTween.onAllFinished = null;
    }

    /// <summary>
    /// Write-only switch: true activates and false deactivates every object in
    /// _showTweenFinishObjects, and a null array is skipped.
    /// </summary>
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
}
