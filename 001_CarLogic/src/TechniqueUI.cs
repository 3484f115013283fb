/*
 * Shows performed techniques one at a time as a name sprite with up to five stars. SetShow
 * throttles each technique group and queues the accepted ones. Update takes the first entry when
 * idle; while showing, it waits for the name animation to stop before checking timing. Once an
 * entry has been up for the fast time (more waiting) or the auto time (queue empty), the next is
 * dequeued and the disappear segment plays, with setInfo hooked to its finish to fill and show the
 * new entry; otherwise the panel hides.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 技巧UI procedure
/// 1.加载技巧UI
/// 2.设置技巧UI信息及动画播放
/// 3.动画结束取消技巧加载
/// 
/// </summary>

public class TechniqueUI : MonoBehaviour
{
    protected class TechniqueUIInfo
    {
        public int id;
        public int stars;
        public int point;
        public string techniqueName;
	
        public float startTime;		//开始显示UI的时间
    }	
	
    [SerializeField]
    protected GameObject _main;
	
    [SerializeField]
    protected UISprite _techniqueName;//技能名,对应背景图名字
    [SerializeField]
    protected List<GameObject> _stars;//5颗星
    [SerializeField]
    protected AnimationEx _nameAnimation;
	
    protected float _startMainTime;
    protected bool _isShowing;//当前是否在展示
    protected TechniqueUIInfo _curUIInfo;//当前的信息
    /// <summary>
    /// Start and end values passed to AnimationEx.Play for the appear and disappear segments.
    /// </summary>
    protected static readonly Vector2 _appearTime = new Vector2(0.00f, 0.33333f);
    protected static readonly Vector2 _disappearTime = new Vector2(0.333333f, 0.5f);
	
    /// <summary>
    /// Per mainId, the realtime until which further techniques of that group are rejected.
    /// </summary>
    protected Dictionary<int, float> _grounpLastTime = new Dictionary<int, float>();
    protected Queue<TechniqueUIInfo> _queTechnique = new Queue<TechniqueUIInfo>();//队列
	
    protected float _autoDismissTime = 3f;	//自动消失的时间
    protected float _fastDismissTime = 1f;	//消失下一个飘字的时间
    public void Awake()
    {
	    _autoDismissTime = Singleton<TechniqueConfigManager>.Instance.GetUIAutoDimissTime();
	    _fastDismissTime = Singleton<TechniqueConfigManager>.Instance.GetUIFastDimissTime();
        _main.SetActive(false);
        _isShowing = false;
    }
	
    //清空UI，以办不时之需
    public void Clear()
    {
        // Only pending entries are dropped; the shown entry and the group windows stay.
        _queTechnique.Clear();
    }
	
    //限制反复播，同时也要支持反复播，播不同的
    public void SetShow(TechniqueCfgVo cfg)
    {
        //反复播去最近的
        if (!_grounpLastTime.ContainsKey(cfg.mainId))
        {
            // A group is accepted when first seen or once its window has passed. With timeInterval
            // 2, a call at 10 s sets the window to 12, a call at 11 is dropped, and one at 12.5 is
            // accepted and moves the window to 14.5.
            _grounpLastTime.Add(cfg.mainId, Time.realtimeSinceStartup + cfg.timeInterval);
        }
        else if (Time.realtimeSinceStartup > _grounpLastTime[cfg.mainId])
        {
            _grounpLastTime[cfg.mainId] = Time.realtimeSinceStartup + cfg.timeInterval;
        }
        else
        {
            return;
        }
		
        TechniqueUIInfo info = new TechniqueUIInfo();
        info.id = cfg.IdInt;
        info.stars = cfg.difficulty;
        info.point = cfg.addPoint;
        info.techniqueName = cfg.name;
        _queTechnique.Enqueue(info);//加入队列，等待下次队列去处理
    }
	
    protected void setInfo()
    {
        for (int i = 0, imax = _stars.Count; i < imax; ++i)
        {
            _stars[i].gameObject.SetActive(false);
            // Star i is lit when stars > i, so 3 lights indices 0 to 2 and the rest stay off.
            _stars[i].gameObject.SetActive(_curUIInfo.stars > i);	//5颗星
        }
		
		
        //技巧名字
        _techniqueName.spriteName = _curUIInfo.techniqueName;
        _curUIInfo.startTime = Time.realtimeSinceStartup;	//开始播放UI界面的时间
		
        //设置当前名称动画
        _nameAnimation.OnFinishCallBack -= setInfo;////回调了两次，所以去掉一个后续的，删掉所有之前所有的回调
        _nameAnimation.Play(_appearTime.x, _appearTime.y);
    }
	
	
    public void ShowPraise(string praiseName)
    {
    }
	
    public void Update()
    {
        if (_queTechnique.Count <= 0 
		    && !_isShowing)
        {
            return;
        }
		
        // Timing is only checked after the current animation has stopped.
        if (_nameAnimation.isPlaying)
        {
            return;
        }
	
		
        //判断播放完成，队列空，自动显示，下一组的
        //如果没有播放，下一个，延时消失
        if (_isShowing)
        {
            float dismissTime = _queTechnique.Count > 0 ? _fastDismissTime : _autoDismissTime;
            if (Time.realtimeSinceStartup - _curUIInfo.startTime >= dismissTime)
            {
                //显示的
                if (_queTechnique.Count > 0)
                {
                    // The next entry becomes current before the disappear plays, and setInfo
                    // applies it when that segment finishes.
                    _curUIInfo = _queTechnique.Dequeue();
                    _nameAnimation.OnFinishCallBack += setInfo;
                    _nameAnimation.Play(_disappearTime.x, _disappearTime.y);
                }
                else
                {
                    _main.SetActive(false);
                    _isShowing = false;
                }
            }
        }
        else
        {
            //当前队列有在是，那么显示
            _main.SetActive(true);//内置设置的false，这里需要及时打开
            _isShowing = true;
            _curUIInfo = _queTechnique.Dequeue();
            setInfo();//开启队列第一个	
        }
    }
	
    [ContextMenu("Appear")]
    public void PlayAppear()
    {
        _nameAnimation.Play(_appearTime.x, _appearTime.y);
    }
	
    [ContextMenu("Disappear")]
    public void PlayDisappear()
    {
        _nameAnimation.Play(_disappearTime.x, _disappearTime.y);
    }
}
