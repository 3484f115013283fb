/*
 * Represents one segment in a chain of progress lines linked through before and next. Each segment
 * has a background and a foreground sprite whose width shows progress. PlayIndex fills every
 * segment before startIndex to full width, then tweens the foreground of the segment at that index
 * from 0 to MaxSize. When a tween ends, OnTweenFinish starts the next segment, with its duration
 * scaled by their size ratio, until len segments have played or the chain ends, and then calls the
 * callback. The visibility helpers walk the same chain from a start index.
 */
using UnityEngine;
using System;
using System.Linq;

public class UILine : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    public UISprite foreGround;
    [HideInInspector]
    [SerializeField]
    public UISprite backGround;

    [HideInInspector]
    [SerializeField]
    public UILine before;
    [HideInInspector]
    [SerializeField]
    public UILine next;

    private bool _ForeVisable;
    private int _ForeMount;

    [SerializeField]
    private int _MaxSize = 10;

    public bool ForeVisable
    {
        get
        {
            return _ForeVisable;
        }
        set
        {
            _ForeVisable = value;
            if (foreGround != null)
            {
                foreGround.gameObject.SetActive(_ForeVisable);
            }
            if (next != null)
            {
                // Spreads down the chain from this segment only, never back through before.
                next.ForeVisable = _ForeVisable;
            }
        }
    }
    public int ForeMount
    { 
        get
        {
            return _ForeMount;
        }
        set
        {
            _ForeMount = value;
            if (foreGround != null)
            {
                foreGround.width = _ForeMount;
                // A positive width shows the foreground, but zero does not hide it.
                if (_ForeMount > 0)
                {
                    foreGround.gameObject.SetActive(true);
                }
            }
        }
    }
    public int MaxSize
    {
        get
        {
            return _MaxSize;
        }
        set
        {
            if (_MaxSize == value) return;
            _MaxSize = value;

            if (foreGround != null)
            {
                foreGround.width = value; 
            }
            if (backGround != null)
            {
                backGround.width = value;
            }
        }
    }

    private void Init()
    {
        foreGround.pivot = UIWidget.Pivot.Bottom;
        backGround.pivot = UIWidget.Pivot.Bottom;
    }


    /// <summary>
    /// 隐藏背景，使用背景
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="len"></param>
    /// <param name="val"></param>
    public void SetIndexVisable(int startIndex, int len, bool val)
    {
        int start = 0;
        UILine line = this;
        // Walks forward to the segment at startIndex. If the chain is shorter, line ends as null
        // and nothing changes.
        for (; line != null && start < startIndex; line = line.next, start++) { }
        start = startIndex;
        for (; line != null && start < (startIndex + len); line = line.next, start++)
        {
            // Toggles the whole segment, background included.
            line.gameObject.SetActive(val);
        }
    }

    /// <summary>
    /// 隐藏前景
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="len"></param>
    /// <param name="val"></param>
    public void SetForcegroundVisable(int startIndex, int len = 1, bool val = true)
    {
        int start = 0;
        UILine line = this;
        for (; line != null && start < startIndex; line = line.next, start++) { }
        start = startIndex;
        for (; line != null && start < (startIndex + len); line = line.next, start++)
        {
            line.foreGround.gameObject.SetActive(val);
        }
    }
    /// <summary>
    /// 开始播放单线任务（0~100）
    /// </summary>
    /// <param name="time">从0~100所花的时间</param>
    /// <param name="len">要播放画布长度</param>
    /// <param name="cb"></param>
    private void PlayTween(float time, int len, Action cb = null)
    {
        // The tween always runs from 0 to this segment's MaxSize, whatever width it had.
        TweenWidth tw = UITweener.Begin<TweenWidth>(foreGround.gameObject, time);
        tw.from = 0;
        tw.to = MaxSize;
        foreGround.gameObject.SetActive(true);
        foreGround.width = tw.from;
        tw.ResetToBeginning();
        tw.PlayForward();
        if (del == null)
        {
            // One delegate per segment is created on first play and reused. It finds OnTweenFinish
            // by name, so renaming that method breaks chaining.
            del = new EventDelegate(this, "OnTweenFinish");
            del.parameters[0] = new EventDelegate.Parameter();
            del.parameters[1] = new EventDelegate.Parameter();
            del.parameters[2] = new EventDelegate.Parameter();
        }
        del.parameters[0].value = time;
        del.parameters[1].value = len;
        del.parameters[2].value = cb;
        tw.AddOnFinished(del);
    }
    /// <summary>
    /// 执行从startIndex开始长度为len的画布
    /// </summary>
    /// <param name="len"></param>
    public void PlayIndex(int startIndex, int len, float time, Action cb = null)
    {
        // Hides every foreground from here on before the chosen ones are filled or tweened again.
        ForeVisable = false;
        int start = 0;
        UILine toPlay = this;
        for (; toPlay != null && start < startIndex; toPlay = toPlay.next, start++)
        {
            // Segments before the start are shown complete at once.
            toPlay.ForeMount = toPlay.MaxSize;
        }
        //线已经播到尽头
        if (toPlay == null)
        {
            Debug.LogError("index = " + startIndex + "越出范围");
            return;
        }
        toPlay.PlayTween(time, len, cb);

    }
    EventDelegate del;
    void OnTweenFinish(float time, int len, Action cb)
    {
        // len counts the segments still to play, this one included, so a len of 1 plays only this
        // segment.
        len--;
        if (len > 0)
        {
            if (next != null)
            {
                // A 100-wide segment taking 2 seconds followed by a 50-wide one gives the next 1
                // second, keeping the same speed.
                float nextTime = ((float)next.MaxSize / MaxSize) * time;
                next.PlayTween(nextTime, len, cb);
            }
            else
            {
                // The chain ended early, but the callback still runs.
                if (cb != null)
                    cb();
            }
        }
        else
        {
            if (cb != null)
                cb();
        }
    }
}
