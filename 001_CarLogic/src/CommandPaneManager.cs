/*
 * Runs the debug panel as one GameObject kept across scene loads, shown and hidden by activating
 * it. Opening activates every pane, rebuilds the menu from their CanDisplay flags and blocks NGUI
 * mouse and touch input; closing reverses this. OnGUI draws a full-screen box, a one-column menu
 * and the selected pane. Two same-direction swipes within a second show or hide the menu.
 */
using SwipeDirection = FingerGestures.SwipeDirection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 该控制脚本主要管理游戏中各种赛事开关调试信息
/// </summary>
public class CommandPaneManager : MonoBehaviour
{
    /// <summary>
    /// Read from the screen size once, when the class is first used: on a 1920-wide screen the menu
    /// is 288 wide and the right side 1632. Only the properties re-read Screen.
    /// </summary>
    public static Rect s_FullScreen = new Rect(0, 0, Screen.width, Screen.height);
    public static float cs_LeftSideWidth = Screen.width * 0.15f;
    public static float cs_LeftSideHeight = Screen.height * 1f;
    //命令开启的时候的左边宽度
    public static float s_CurrentLeftSideWidth = cs_LeftSideWidth;
    public static float s_CurrentLeftSideHeight = cs_LeftSideHeight;

    public static float s_LeftSideCommandWidth { get { return s_CurrentLeftSideWidth; } }
    public static float s_LeftSideCommandHeight { get { return Screen.height * 1f; } }

    public static float s_RightSideWidth { get { return Screen.width - s_CurrentLeftSideWidth; } }
    public static float s_RightSideHeight { get { return Screen.height; } }


    
    public const FingerGestures.SwipeDirection ShowLeftSideScrollView = SwipeDirection.Right;
    public const FingerGestures.SwipeDirection HideLeftSideScrollView = SwipeDirection.Left;

    #region single
    static CommandPaneManager _Instance = null;
    public static CommandPaneManager Instance
    {
        get
        {
            // AddComponent on an active object runs Awake and OnEnable at once, so panes are
            // registered and activated first. Visable = false then runs OnDisable, which
            // deactivates them and restores NGUI input.
            if (_Instance == null)
            {
                GameObject go = new GameObject();
                go.name = "CommandPanelManager";
                _Instance = go.AddComponent<CommandPaneManager>();
                _Instance.Visable = false;
                GameObject.DontDestroyOnLoad(go);
            }
            return _Instance;
        }
    }
    #endregion

    public bool Visable
    {
        get
        {
            return GameObjectTools.GetActive(gameObject);
        }

        set
        {
            gameObject.SetActive(value);
        }
    }

    public void Toggle()
    {
        bool bActive = Visable;

        Visable = !bActive;
    }

    /// <summary>
    /// Keyed by pane name, so two panes with the same name make Add throw.
    /// </summary>
    Dictionary<string, CommandBase> commandList = new Dictionary<string, CommandBase>();
    string[] commandNames;
    Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// -1 means nothing is selected; the value survives Reset, so it may point at a different pane
    /// afterwards.
    /// </summary>
    int selectedIndex = -1;
    bool showLeftSide = true;
    
    void Awake()
    {
        AddCommand(new CommandLog());
        AddCommand(new CommandDeviceInfo());
        AddCommand(new CommandGesturesHelp());
        AddCommand(new CommandAccount());
        AddCommand(new CommandRaceMis());
        AddCommand(new CommandGMCustom());
        AddCommand(new CommandScenes());
        
        // Removing first keeps the handler from being subscribed twice.
        FingerGestures.OnFingerSwipe -= OnFingerSwipe;
        FingerGestures.OnFingerSwipe += OnFingerSwipe;
    }

    void AddCommand(CommandBase com)
    {
        commandList.Add(com.CommandName(), com);
    }

    void OnEnable()
    {
        // OnActive must run before Reset, which reads the CanDisplay values it sets. Outside a
        // race, the race pane sets false and is left out.
        foreach (var item in commandList)
        {
            item.Value.OnActive(true);
        }
        Reset();
        //屏蔽ngui输入通道
        UICamera.eventHandler.useMouse = false;
        UICamera.eventHandler.useTouch = false;
    }

    void OnDisable()
    {
        foreach (var item in commandList)
        {
            item.Value.OnActive(false);
        }
        //恢复ngui输入通道
        UICamera.eventHandler.useMouse = true;
        UICamera.eventHandler.useTouch = true;

    }

    /// <summary>
    /// 一般放在OnEnable中调用即可：打开调试器时候
    /// </summary>
    public void Reset()
    {
        List<string> strList = new List<string>();
        foreach (var item in commandList)
        {
            if (item.Value.CanDisplay)
            {
                strList.Add(item.Key);
            }
        }

        commandNames = strList.ToArray();
    }

    void OnGUI()
    {
        //list
        GUILayout.BeginHorizontal();
        GUI.Box(s_FullScreen, string.Empty);
        if (showLeftSide)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, 
                GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));

            selectedIndex = GUILayout.SelectionGrid(selectedIndex, commandNames, 1,
                GUILayout.Width(s_CurrentLeftSideWidth), GUILayout.Height(s_LeftSideCommandHeight));

            GUILayout.EndScrollView();
        }

        //right
        if (selectedIndex >= 0 && selectedIndex < commandNames.Length)
        {
            string key = commandNames[selectedIndex];
            var com = commandList[key];
            com.OnGUI();
        }

        GUILayout.EndHorizontal();
    }

    #region gesture operate


    private void OnFingerSwipe(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity)
    {
        // The static event still fires while the object is inactive, so swipes are ignored then.
        if (!Visable)
        {
            return;
        }
        // A first swipe is stored, and a one-second coroutine clears it. Right then right shows
        // the menu; right then left stores left and restarts the timer.
        if (direction ==  SwipeDirection.Right && lastFingerGestures == SwipeDirection.Right)
        {
            showLeftSide = true;
            s_CurrentLeftSideWidth = cs_LeftSideWidth;
            lastFingerGestures =  SwipeDirection.None;
            StopCoroutine("RestoreFingerTrack");
        }
        else if (direction == SwipeDirection.Left && lastFingerGestures == SwipeDirection.Left)
        {
            showLeftSide = false;
            s_CurrentLeftSideWidth = 0;
            lastFingerGestures = SwipeDirection.None;
            StopCoroutine("RestoreFingerTrack");
        }
        else
        {
            lastFingerGestures = direction;
            // Started and stopped by name because StopCoroutine with a string only stops
            // coroutines started with that string.
            StopCoroutine("RestoreFingerTrack");
            StartCoroutine("RestoreFingerTrack");
        }
    }

    
    IEnumerator RestoreFingerTrack()
    {
        yield return new WaitForSeconds(1);
        lastFingerGestures = SwipeDirection.None;
        D.Log("恢得手势 命令面板左侧栏显示/隐藏");
    }

    //手势操作
    private  FingerGestures.SwipeDirection lastFingerGestures = FingerGestures.SwipeDirection.None;

    #endregion 
}
