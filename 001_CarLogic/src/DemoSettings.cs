/*
 * Test-scene debug GUI: each OnGUI pass draws a toolbar of toggles for the car config panel,
 * smooth camera, auto move, gesture type and a menu, then draws the config panel if it is open.
 * The panel's buttons apply View.carModel to the car or reset it to defaults. Static fields such
 * as curLayout, GesType, autoMove and debugInfo are shared state, and the overlays close each
 * other through their show flags. Float fields need floatFieldIndex reset at the start of every
 * OnGUI pass, and labels are read from infos by fixed index, so infos must be filled before
 * drawing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using CarLogic;
using CarRaceGlobal;

[ExecuteInEditMode]
public class DemoSettings : MonoBehaviour
{
    /// <summary>
    /// Layout 3 is the only layout in which the gesture type selector is drawn.
    /// </summary>
    public static int curLayout = 3;
    /// <summary>
    /// Index into strGes, so it must stay within 0 to 3; the default 3 selects C+.
    /// </summary>
    public static int GesType = 3;
    /// <summary>
    /// Filled by HandleLog with the newest log lines first.
    /// </summary>
    public static string debugInfo = string.Empty;
    /// <summary>
    /// Forced to false on every OnGUI pass while the config panel is open.
    /// </summary>
    public static bool autoMove = true;
    private bool smoothCam = true;
    /// <summary>
    /// 车辆对象
    /// </summary>
    public CarView View;
    public CarView AiTarget;
    /// <summary>
    /// gui 样式
    /// </summary>
    public GUISkin skin;
    /// <summary>
    /// 主面板的界面
    /// </summary>
    public Vector2 PanelPosition = Vector3.zero;
    /// <summary>
    /// ai 启动路径
    /// </summary>
    private string aiPath = "aiPath";

    public Vector3[] StartPoint;
    //DebugLinkList
    LinkedList<string> debugList = new LinkedList<string>();
    // Text typed into each float field, by draw order, so partly typed numbers stay visible.
    private Dictionary<int, string> floatTexts = new Dictionary<int, string>();
    /// <summary>
    /// Reset to 0 at the start of each OnGUI call and incremented once per showFloatValue call, so
    /// each field gets the same key on every pass as long as the same fields are drawn in the same
    /// order.
    /// </summary>
    private int floatFieldIndex;
    public string teststring = string.Empty;
    /// <summary>
    /// 车位置信息
    /// </summary>
    public string[] infos;
    public string[] LayoutInfos;
    private bool showLayout;
    private bool show;
    private bool showDebug;
    private bool showGesType;
    private bool showMenu;
    private Vector2 debugPos;
    private int startAt;
    private int cw = 1;

    string[] strGes = new string[] { "A", "B", "C", "C+" };
    /// <summary>
    /// 改变aigo 控制转向的方向
    /// </summary>
    private bool focusAi;
    private Rect menuRect = new Rect(405, 0, 180, 30);

    void Start()
    {
        // With ExecuteInEditMode, Start also runs in the editor, so config loading is kept to play
        // mode.
        if (!Application.isPlaying)
        {
            return;
        }
        GlobalData.Instance.InitConfig();
    }

    // Update is called once per frame
    void Update()
    {
        if (View != null)
        {
            
        }
    }

    void OnGUI()
    {
        // Unity calls OnGUI several times per frame for layout and repaint events, and restarting
        // the counter here keeps the floatTexts keys aligned between those passes.
        floatFieldIndex = 0;
        GUI.skin = skin;

        GUI.Box(new Rect(0, 0, 700, 36), string.Empty);
        GUILayout.BeginHorizontal();
        show = GUILayout.Toggle(show, teststring);

        // The toggle's new value goes to showCamPanel instead of being stored directly, so
        // changeCam runs only on the pass where the state flips.
        bool nowState = GUILayout.Toggle(smoothCam, infos[18]);
        showCamPanel(nowState);

        autoMove = GUILayout.Toggle(autoMove, infos[24]);

        showGuestureType();

        showMenuPanel();

      
        GUILayout.EndHorizontal();
        // Drawn after EndHorizontal so the panel sits beneath the toolbar row.
        showConfigPanel();
    }

    private void showMenuPanel()
    {
        showMenu = GUILayout.Toggle(showMenu, "Menu");
        if (showMenu)
        {
            drawAIMenu(menuRect);
        }
    }

    private void drawAIMenu(Rect r)
    {
    }

    private void showGuestureType()
    {
        if (curLayout != 3)
        {
            return;
        }

        // The label shows the current choice, so GesType 3 appends C+.
        showGesType = GUILayout.Toggle(showGesType, infos[32] + strGes[GesType]);
        if (showGesType)
        {
            // Opening the gesture list closes the config panel and the layout list, so only one
            // overlay is shown at a time.
            show = false;
            showLayout = false;
            GUI.Box(new Rect(405, 30, 110, 36 * strGes.Length), string.Empty);
            int id = GUI.SelectionGrid(new Rect(410, 40, 100, 30 * strGes.Length), GesType, strGes, 1);
            // Picking a different entry stores it and closes the list, while clicking the current
            // entry leaves the list open.
            if (id != GesType)
            {
                GesType = id;
                showGesType = false;
            }
        }
    }

    private void showCamPanel(bool v)
    {
        if (smoothCam != v)
        {
            smoothCam = !smoothCam;
            changeCam();
        }
    }

 
    private  void showConfigPanel()
    {
        if (!show || View==null)
        {
            return;
        }

        // Auto move is switched off on every pass while the panel is visible, overriding the
        // toolbar toggle.
        autoMove = false;

        CarModel cm = View.carModel;
 
        PanelPosition = GUILayout.BeginScrollView(PanelPosition, GUILayout.Width(400), GUILayout.Height(400));
        GUI.Box(new Rect(0, 0, 460, 5000), string.Empty);

        showCarConfig(cm);

        showResetConfig();

        if (GUILayout.Button("关闭"))
        {
            show = false;
        }

        // Apply pushes the edited model onto the car and closes the panel, while the next button
        // restores defaults and leaves the panel open.
        if (GUILayout.Button(infos[15]))
        {
            apply();
        }

        if (GUILayout.Button(infos[17]))
        {
            backDefault();
        }

        GUILayout.EndScrollView();
    }

    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Nothing is recorded while showDebug is false, so messages from that time are dropped
        // rather than queued.
        if(!showDebug)
        {
            return;
        }
        string time = System.DateTime.Now.ToString()+ "    ";

        debugList.AddLast(time+logString + "\n");
        StringBuilder sb = new StringBuilder();
        int lineCount = 0;
        // Walks from newest to oldest so debugInfo lists the latest message first.
        for (LinkedListNode<string> node = debugList.Last; node != null; node = node.Previous)
        {
            sb.Append(node.Value);
            lineCount++;
        }
        // Trimming happens after the text is built: when the 41st entry arrives it is shown with
        // all 41 entries, then the oldest is dropped so the list is back at 40 for the next
        // message.
        if (lineCount > 40)
        {
            debugList.RemoveFirst();
        }
        debugInfo = sb.ToString();
    }

    private void showCarConfig(CarModel cm)
    {
    }

    void showFingerConfig()
    {
        Finger.Instance.directionModel = GUILayout.Toggle(Finger.Instance.directionModel, "Mode",GUILayout.MaxHeight(20));

        GUILayout.Label(infos[31]);
        showRangeFloat(ref Finger.backCos, 0.05f, 0.95f, infos[25]);

        // Duration is edited in milliseconds and stored in seconds: 0.25 shows as 250, and typing
        // 300 stores 0.3.
        float dura = Finger.Instance.Duration * 1000;
        showFloatValue(ref dura, infos[33]);
        Finger.Instance.Duration = dura / 1000;

        float dpi = RaceControlTest.DpiSence;
        showRangeFloat(ref dpi, 0.5f, 30f, infos[34]);

        // Only a changed DPI value is written back, and only then is RaceControlTest.inited
        // cleared.
        if(dpi!= RaceControlTest.DpiSence)
        {
            RaceControlTest.DpiSence = dpi;
            RaceControlTest.inited = false;
        }
    }

    void showResetConfig()
    {
    }

    private void showLayoutPanel()
    {
        showLayout = GUILayout.Toggle(showLayout, infos[23]);
        if (showLayout)
        {
            show = false;
            showGesType = false;
            // Works like the gesture list: opening it closes the other overlays, and choosing a
            // new layout calls ChangeLayout.
            GUI.Box(new Rect(305, 30, 110, 36 * LayoutInfos.Length), string.Empty);
            int id = GUI.SelectionGrid(new Rect(310, 32, 100, 30 * LayoutInfos.Length), curLayout, LayoutInfos, 1);
            if (id != curLayout)
            {
                curLayout = id;
                ChangeLayout();
            }
        }
    }

    void ChangeLayout()
    {

    }

    void changeCam()
    {
    }

    void backDefault()
    {
        // Replaces the model's values through Set with those of a newly constructed CarModel.
        View.carModel.Set(new CarModel());
    }

    void apply()
    {
        // View's model, transform and rigidbody are passed so the car takes on the edited
        // parameters.
        View.ApplyParams(View.carModel, View.transform, View.GetComponent<Rigidbody>());
        show = false;
    }

    void seperate()
    {
        GUILayout.Label("一一一一一一一一一一一一一一");
    }

    void showCurve(AnimationCurve curve, string name)
    {
        GUILayout.Label(name);
        Keyframe[] ff = curve.keys;
        bool anyChange = false;
        for (int i = 0; i < ff.Length; i++)
        {
            // Keyframe is a struct, so edits to fr only reach the curve after ff[i] = fr and the
            // final curve.keys assignment.
            Keyframe fr = ff[i];
            GUILayout.Label("关键点 " + (i + 1));
            bool nochange = true;

            float tmp = fr.time;
            // showFloatValue returns false when a new value was parsed, hence the negation.
            if (!showFloatValue(ref tmp, "x "))
            {
                fr.time = tmp;
                nochange = false;
            }
            tmp = fr.value;
            if (!showFloatValue(ref tmp, "y "))
            {
                fr.value = tmp;
                nochange = false;
            }
            if (!nochange)
            {
                anyChange = true;
                ff[i] = fr;
            }

        }
        // Keys are written back only when at least one field changed.
        if (anyChange)
        {
            curve.keys = ff;
        }
    }

    private void showRangeFloat(ref float v, float min, float max, string name)
    {
        GUILayout.Label(name + "   ");
        GUILayout.BeginHorizontal();
        GUILayout.Space(60f);
        // The slider keeps v within min and max.
        v = GUILayout.HorizontalSlider(v, min, max, GUILayout.Width(200f));
        GUILayout.Label(string.Format("{0:F}",v));
        GUILayout.EndHorizontal();
    }

    bool showFloatValue(ref float v, string name)
    {
        bool noChange = true;
        GUILayout.Label(name);
        GUILayout.BeginHorizontal();
        GUILayout.Space(60f);
        int key = floatFieldIndex++;
        string shown;
        float kept;
        // Stored text is reused only while it still parses to the current value. With v = 1,
        // partial text like "1." survives, but unparsable text like "abc", or text typed for a
        // different value, is replaced by v.ToString() on the next pass.
        if (!floatTexts.TryGetValue(key, out shown) || !float.TryParse(shown, out kept) || !Mathf.Approximately(kept, v))
        {
            shown = v.ToString();
        }
        string value = GUILayout.TextField(shown);
        // Any edit is remembered under this field's key, but v changes only when the text parses.
        if (!value.Equals(shown))
        {
            floatTexts[key] = value;
            float df = 0f;
            if (float.TryParse(value, out df))
            {
                v = df;
                noChange = false;
            }
        }
        GUILayout.EndHorizontal();
        // True means v was left as it was.
        return noChange;
    }

    bool showV3(ref Vector3 v, string name)
    {
        Vector3 old = v;
        bool noChange = true;
        GUILayout.Label(name);
        GUILayout.BeginHorizontal();
        GUILayout.Space(60f);
        // &= does not short-circuit, so all three fields are drawn even after one reports a
        // change, and the result is true only if none changed.
        noChange &= showFloatValue(ref v.x, "x: ");
        noChange &= showFloatValue(ref v.y, "y: ");
        noChange &= showFloatValue(ref v.z, "z: ");
        GUILayout.EndHorizontal();
        return noChange;
    }
}
