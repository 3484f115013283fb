/*
 * Scene component that hosts all debug panels and switches between them. Start builds a
 * label-to-panel dictionary, copies it into parallel label and panel arrays, and indexes the
 * panels by runtime type for GetDemo. OnGUI waits until ConfigLoader reports the configs loaded.
 * It then draws a two-column selection grid, whose index decides which panel's showMenu is true,
 * and gives every panel either OnDraw or onBlock. Update calls OnUpdate on every panel every
 * frame.
 */
using CarLogic;
using CarRaceLogic;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using System;

[AddComponentMenu("Demo/Demo Manager")]
public class DemoManager : AbstractView
{
    public GUISkin skin;

    /// <summary>
    /// Assigned in Start rather than Awake, so Instance is null until Start has run.
    /// </summary>
    private static DemoManager m_instance = null;

    /// <summary>
    /// Parallel to demos: menus[i] labels demos[i], and sel indexes both.
    /// </summary>
    private string[] menus;
    private int sel = 0;
    DemoBase[] demos;

    public bool LoadConfigs = true;
    private bool inited = false;

    public Action<RaceUIManager> OnLoadUIFinished;

    private Dictionary<string, DemoBase> menudemos;
    /// <summary>
    /// Keyed by runtime type, so a second panel of the same type would replace the first.
    /// </summary>
    private Dictionary<Type, DemoBase> types = new Dictionary<Type, DemoBase>();
    public static DemoManager Instance { get { return m_instance; } }

    private RaceAudioManager audioManager = new RaceAudioManager(true);

    public override void Awake()
    {
        base.Awake();
        GlobalManager g = Singleton<GlobalManager>.Instance;
        LoadConfigs = true;
        RaceAudioManager.AsyncLoadRaceAudioDelegate = RaceManager.AsyncLoadRaceSound;
    }


    public override void Start()
    {
        Camera.main.farClipPlane = 3000f;
        // A fixed step of 0.0125 s gives 80 physics steps per second.
        Time.fixedDeltaTime = 0.0125f;
        m_instance = this;
        GlobalConfig.SetPath();
        D.LogWarning("Platform = " + Application.platform);
        // Entry 0 is a plain DemoBase whose drawMenu is empty. HideAll sets sel to 0, which
        // therefore leaves no menu visible.
        menudemos = new Dictionary<string, DemoBase>()
        {
            {"隐藏",new DemoBase(this)},
            {"地图",new MapDemo(this)},
            {"赛车参数",new CarModelDemo(this)},
            {"碰撞参数",new CollisionDemo(this)},
            {"Ai",new AIDemo(this)},
            {"Sync",new SyncDemo(this)},
            {"道具效果",new ItemUseDemo(this)},
            {"摄像头",new CameraDemo(this)},            
            {"UI",new UIDemo(this)},                        
            {"Animation",new AnimDemo(this)},                        
            {"赛车展示",new CarShowerDemo(this)},
            {"操作类型",new GesDemo(this)},
            {"参数",new FactorDemo(this)},
            {"程序",new SysDemo(this)},
            {"Bundle",new BundleViewer(this)},
            {"换装",new ChangeClothDemo(this)}
        };
        foreach (KeyValuePair<string, DemoBase> d in menudemos)
        {
            types[d.Value.GetType()] = d.Value;
        }

        // A Dictionary enumerates Keys and Values in matching order, which is what keeps each
        // label aligned with its panel.
        menus = menudemos.Keys.ToArray();
        demos = menudemos.Values.ToArray();
        Debug.LogError("Start 1");
        // Awake forces LoadConfigs to true, so the shader-warmup branch runs only if the flag is
        // cleared between Awake and Start.
        if (LoadConfigs)
        {
            Debug.LogError("Start 2");
            LoadConfig();
            Debug.LogError("Start 3");
        }
        else
        {
            Debug.LogError("Start 4");
            Shader.WarmupAllShaders();
            Debug.LogError("Start 5");
        }

        Debug.LogError("Start 6");
        audioManager.Init();

        Debug.LogError("Start 7");
        // Turns off the listener on the global view and turns on the one on the current camera, so
        // one listener stays active.
        AudioListener al = Singleton<GlobalDelegate>.Instance.View.GetComponent<AudioListener>();
        if (al != null)
        {
            al.enabled = false;
        }
        Debug.LogError("Start 8");
        if (CameraController.Current != null)
        {
            al = CameraController.Current.ViewCamera.GetComponent<AudioListener>();
            al.enabled = true;
        }
        Debug.LogError("Start 9");
    }

    public override void Update()
    {
        base.Update();
        // Reapplied on every frame.
        Application.targetFrameRate = 90;
        // demos is null until Start runs, so Update does nothing before then.
        if (demos == null)
            return;
        foreach (DemoBase d in demos)
        {
            d.OnUpdate();
        }
    }

    public void HideAll()
    {
        sel = 0;
    }

    /// <summary>
    /// The loading indicator stays up until the shader-load callback fires. inited, however, is set
    /// immediately, so the menus may draw while shaders are still loading.
    /// </summary>
    private void LoadConfig()
    {
        GlobalConfig.bDownload = false;
        Singleton<GlobalManager>.Instance.Init();
        Loading.ShowSimple(-1);
        Singleton<StaticResourceManager>.Instance.WaitLoadShaderFinish(new Action(() =>
        {
            Loading.DismissSimple();
        }));
        inited = true;
    }
    void UpdateGUISkinSettings()
    {
        // Heights scale with the screen, for example 1080 / 17 ≈ 63.5 pixels.
        skin.button.fixedHeight = Screen.height / 17f;
        skin.toggle.fixedHeight = Screen.height / 17f;
        skin.textField.fixedHeight = Screen.height / 17f;
    }

    /// <summary>
    /// A position exactly on the screen edge counts as inside.
    /// </summary>
    bool isMouseInView()
    {
        if (Input.mousePosition.x < 0) { return false; }
        if (Input.mousePosition.x > Screen.width) { return false; }
        if (Input.mousePosition.y < 0) { return false; }
        if (Input.mousePosition.y > Screen.height) { return false; }
        return true;
    }

    private void OnGUI()
    {
        if (!ConfigLoader.ConfigLoaded)
        {
            Rect rt =
            new Rect(Screen.width / 3f, Screen.height / 3f, Screen.width / 3f, (Screen.height / 3f)); // 区域
            GUI.Window(100, rt,
            new GUI.WindowFunction((int id) =>
           {
               // The dots cycle through 0 to 2 once a second. For example, Time.time 4.7 gives 4 %
               // 3 = 1, so one dot is shown.
               int timeFactor = (int)Time.time % 3;
               string text = "配置表正在加载中";
               for (int i = 0; i < timeFactor; i++)
               {
                   text += ".";
               }
               GUILayout.BeginVertical();
               GUILayout.Space(Screen.height / 10f);
               GUILayout.Label(text);
               GUILayout.EndVertical();
           }),
           "耐心等待"); // 窗口

            return;
        }
        // With LoadConfigs set, nothing is drawn until LoadConfig has run.
        if (!inited && LoadConfigs) { return; }
        UpdateGUISkinSettings();
        GUI.skin = skin;
        GUILayout.BeginHorizontal();

        // The menu grid and all panels are drawn only while the mouse is within the screen.
        if (isMouseInView())
        {
            int newsel = GUILayout.SelectionGrid(sel, menus, 2);
            if (newsel != sel)
            {
                sel = newsel;
            }
            // Font size scales with the screen, for example 1080 / 25 gives 43.
            GUI.skin.button.fontSize = Screen.height / (25);
            skin.textField.fontSize = Screen.height / (25);
            for (int i = 0; i < demos.Length; ++i)
            {
                demos[i].showMenu = i == sel;
                if (!demos[i].block)
                {
                    demos[i].OnDraw();

                }
                else
                {
                    demos[i].onBlock();
                }
            }
        }
        GUILayout.EndHorizontal();

        // A fixed bottom-left button that logs the current far clip plane and sets it to 1000.
        // Start set it to 3000.
        if (GUI.Button(new Rect(0, Screen.height - 100, 400, 100), "\n\tFix Camera\t\n"))
        {
            Debug.LogError("Camera.main.farClipPlane=" + Camera.main.farClipPlane);
            Camera.main.farClipPlane = 1000;
        }
    }


    /// <summary>
    /// Only an exact runtime-type match is returned, so asking for a base type does not find
    /// subclasses. Returns null before Start.
    /// </summary>
    public T GetDemo<T>() where T : DemoBase
    {
        if (demos == null)
        {
            return null;
        }
        foreach (KeyValuePair<Type, DemoBase> pair in types)
        {
            if (pair.Key == typeof(T))
            {
                return pair.Value as T;
            }
        }
        return null;
    }
}
