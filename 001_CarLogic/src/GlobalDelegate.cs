/*
 * On the first Init made while the game is playing, finds or creates one GameObject named
 * "GlobalDelegate" that survives scene loads. It attaches an AbstractView to that object, and this
 * singleton handles the view's update, release and level-loaded events. Each frame, Escape and
 * Menu presses are forwarded as DOWN or UP to registered listeners, with Escape ignored in the
 * CommonRace scene. The same view runs condition-wait coroutines, so Init or a View assignment
 * must come first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class GlobalDelegate : Singleton<GlobalDelegate>, IInit
{
    public delegate bool ConditionFunction();

    private AbstractView view;
    private bool inited =false;
    public AbstractView View
    {
        get
        {
            return view;
        }
        set
        {
            view = value;
        }
    } 
   
    public void Init()
    {
        // Runs once, and only in play mode. A call in edit mode leaves inited false, so a later
        // play-mode call still does the setup.
        if (inited || !UnityEngine.Application.isPlaying)
        {
            return;
        }
        D.LogWarning("GlobalDelegate init");
        inited = true;
        // If View was assigned before Init, all setup below is skipped, including the event hooks
        // and DontDestroyOnLoad.
        if (view == null)
        {
            GameObject go = GameObject.Find("GlobalDelegate");
            if (go != null)
            {
                view = go.GetComponent<AbstractView>();
                if (null == view)
                {
                    view = go.AddComponent<AbstractView>();
                }
                if(null == go.GetComponent<LogDelegate>())
                {
                }
            }
            else
            {
                go = new GameObject("GlobalDelegate");
                view = go.AddComponent<AbstractView>();
                // UIPopWindowManager is added only to a newly created object, not to one found in
                // the scene.
                if (null == go.GetComponent<UIPopWindowManager>())
                {
                    go.AddComponent<UIPopWindowManager>();
                }
                if (null == go.GetComponent<LogDelegate>())
                {
                }
            } 
            D.Log("View INIT");
            view.OnUpdate += update;
            view.OnRelease += () =>
                {
                    D.LogWarning("!!!!!GlobalDelegate Destroy !!!!!!"); };
            view.OnLevelLoaded += () =>
            {
                if (SceneManager.Instance != null &&
                    SceneManager.Instance.CurrentScene != null)
                {
                    SceneManager.Instance.CurrentScene.UpdateGlobalLight();
                }

                // 场景逻辑后再调用,判断是否是Loading界面,解决Replace比赛前在开始界面调用获取设备信息的问题.
                if (!ResLoading.IsShowing)
                {
                    PerformanceLevelManager.Instance.AutoToSetUIResolution();
                }
            };
            UnityEngine.Object.DontDestroyOnLoad(go);
            RaceMemModified.OnMemModifiedEvent = UIHelper.StopGameMsgBox;
        }
    }

    /// <summary>
    /// Both start as no-op delegates, so update can invoke them without a null check even after
    /// every added listener is removed.
    /// </summary>
    private System.Action<KeyState> onBackClick = (o) => { };
    private System.Action<KeyState> onMenuClick = (o) => { };
    private static System.Action ondown = null;
    private static System.Action onup = null;
    private static System.Action onhold = null;
    private static System.Action<KeyState> onSpaceKeyDown = null;
    private static System.Action<KeyState> onSpaceKeyUp = null;
    public void AddBackKeyListener(System.Action<KeyState> listener)
    {
        if(listener != null)
            onBackClick += listener;
    }

    public void RemoveBackKeyListener(System.Action<KeyState> listener)
    {
        if (listener != null)
            onBackClick -= listener;
    }

    public void AddMenuKeyListener(System.Action<KeyState> listener)
    {
        if (listener != null)
            onMenuClick += listener;
    }

    public void RemoveMenuKeyListener(System.Action<KeyState> listener)
    {
        if (listener != null)
            onMenuClick -= listener;
    }

    private void update()
    {
        //处理返回按键
        if (Input.GetKeyDown(KeyCode.Escape))
        {           
            // Escape is dropped when no scene is current or the race scene is current; Menu has no
            // such filter.
            if(SceneManager.Instance.CurrentScene!=null && SceneManager.Instance.CurrentScene.Id != SceneId.CommonRace)
                onBackClick(KeyState.DOWN);
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (SceneManager.Instance.CurrentScene != null && SceneManager.Instance.CurrentScene.Id != SceneId.CommonRace)
                onBackClick(KeyState.UP);
        }


        if (Input.GetKeyDown(KeyCode.Menu))
        {
            onMenuClick(KeyState.DOWN);
        }
        else if(Input.GetKeyUp(KeyCode.Menu))
        {
            onMenuClick(KeyState.UP);
        }
         
    }


    public void AysnWaitCondition(ConditionFunction condition,Action<object> callback,object obj=null)
    {
        view.StartCoroutine(WaitConditionCoroutine(condition, callback,obj));
  
    }
    /// <summary>
    /// A null callback ends the coroutine at once, and a null condition calls back on the first
    /// step. Otherwise the condition is checked once per frame, and callback receives obj as soon
    /// as the condition first returns true.
    /// </summary>
    public  IEnumerator WaitConditionCoroutine(ConditionFunction condition, Action<object> callback,object obj)
    {
        if (callback == null)
        {
            yield break;
        }
        while (condition != null && !condition())
        {
            yield return 0;
        }
        callback(obj);
    }

}
