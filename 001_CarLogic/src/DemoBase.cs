/*
 * Shared base for debug panels drawn with Unity's immediate-mode GUILayout. Each subclass
 * overrides drawMenu, and OnDraw wraps it in a vertical group only while showMenu is set. The car
 * reference and speedRaceLoader are static, so all panels share one car and the loader built by
 * the first panel constructed. The helpers draw a label box beside a text field or slider, write
 * the edited value back through a ref parameter, and report whether it changed. loadCar reuses a
 * CarView already in the scene, or otherwise creates one asynchronously from carId.
 */
using System;
using UnityEngine;
using CarLogic;

public class DemoBase
{
    /// <summary>
    /// Reassigned on every GUI pass by DemoManager.OnGUI, which makes it true only for the selected
    /// panel.
    /// </summary>
    public bool showMenu = true;
    /// <summary>
    /// When true, DemoManager calls onBlock instead of OnDraw, so drawMenu is skipped entirely.
    /// </summary>
    public bool block = false;

    /// <summary>
    /// Kept as text because drawPropLine edits it in a text field; loadCar parses it to an int.
    /// </summary>
    protected static string carId = "300";

    /// <summary>
    /// Static, so every panel sees the same car; it is filled by GetCar or by the loadCar creation
    /// callback.
    /// </summary>
    protected static CarView car;
    protected AbstractView view;

    protected bool resetable = false;
    protected bool useNewSync = false;
    protected bool useNewMove = false;
    /// <summary>
    /// Created once by whichever panel is constructed first. Later panels reuse it, so it keeps
    /// that first panel's view.
    /// </summary>
    protected static CarRaceLogic.SpeedRaceLoader speedRaceLoader;
    public DemoBase(AbstractView v)
    {
        view = v;
        if (speedRaceLoader == null)
        {
            CarRaceLogic.RaceData data = new CarRaceLogic.RaceData();
            speedRaceLoader = new CarRaceLogic.SpeedRaceLoader(data, null, v);
        }
    }
    public virtual void OnDraw()
    {
        if (showMenu)
        {
            GUILayout.BeginVertical();
            drawMenu();
            GUILayout.EndVertical();
        }
    }

    public virtual void OnUpdate()
    {

    }

    protected virtual void drawMenu()
    {

    }

    public virtual void onBlock()
    { }

    /// <summary>
    /// A found CarView is cached. If none exists, null is stored and the scene is searched again on
    /// the next call.
    /// </summary>
    public CarView GetCar()
    {
        if (car != null)
        {
            return car;
        }
        car = GameObject.FindObjectOfType(typeof(CarView)) as CarView;
        return car;
    }

    protected virtual void drawCarChecker()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("加载赛车"))
        {
            loadCar();
        }
        drawPropLine("赛车 Id", ref carId);
        resetable = GUILayout.Toggle(resetable, "Resetable");

        // Each static controller flag is written only when its toggle flips, so an untouched
        // toggle never overwrites the flag. The toggles start false whatever the flags' initial
        // values are.
        bool old = useNewSync;
        useNewSync = GUILayout.Toggle(useNewSync, "传说中的新同步算法");
        if (old != useNewSync)
        {
            CarLogic.SyncMoveController.OpenNewForeCast = useNewSync;
        }
        old = useNewMove;
        useNewMove = GUILayout.Toggle(useNewMove, "传说中的新预测");
        if (old != useNewMove)
        {
            CarLogic.SyncMoveController.OpenNewForecastOnlybyMoveMsg = useNewMove;
        }
        GUILayout.EndHorizontal();
    }

    protected virtual void hideMenu()
    {
        // Hiding works only when the hosting view is a DemoManager. For any other view the cast
        // gives null and nothing happens.
        DemoManager dm = view as DemoManager;
        if (dm)
        {
            dm.HideAll();
        }
    }

    /// <summary>
    /// A width of 0 or less means natural sizing, with the text field kept at least 40 wide. The
    /// method returns true, and updates text, only when the field's content differs from the
    /// incoming text.
    /// </summary>
    protected virtual bool drawPropLine(string name, ref string text, int nameBoxWidth = 0, int textBoxWidth = 0)
    {
        GUILayout.BeginHorizontal();
        if (0 < nameBoxWidth)
        {
            GUILayout.Box(name, GUILayout.Width(nameBoxWidth));
        }
        else
        {
            GUILayout.Box(name);
        }
        string afterInput = string.Empty;
        if (0 < textBoxWidth)
        {
            afterInput = GUILayout.TextField(text, GUILayout.Width(textBoxWidth));
        }
        else
        {
            afterInput = GUILayout.TextField(text, GUILayout.MinWidth(40));
        }
        GUILayout.EndHorizontal();
        if (!afterInput.Equals(text))
        {
            text = afterInput;
            return true;
        }
        return false;
    }
    /// <summary>
    /// The text is rebuilt from val on every pass. Input that fails to parse, such as "1.2.",
    /// leaves val as it was, so the field shows the old value again next frame. The return value
    /// reports a text change, not a change in val.
    /// </summary>
    protected virtual bool drawFloatPropLine(string name, ref float val, int nameBoxWidth = 0, int textBoxWidth = 0)
    {
        string text = val.ToString();
        float f = val;
        bool ret = drawPropLine(name, ref text, nameBoxWidth, textBoxWidth);
        if (float.TryParse(text, out f))
        {
            val = f;
        }
        return ret;
    }


    /// <summary>
    /// strValue caches the value shown beside the slider. When it is null or empty and the slider
    /// has not moved, it is filled from val; for example, 0.5 gives "0.50". A null strValue
    /// therefore hides the box only on the first pass.
    /// </summary>
    protected virtual bool drawSlider(string name, float min, float max, ref float val, ref string strValue, float width = 100f)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Box(name);
        float fv = GUILayout.HorizontalSlider(val, min, max, GUILayout.MinWidth(width));
        if (strValue != null)
        {
            GUILayout.Box(strValue);
        }
        GUILayout.EndHorizontal();

        if (fv != val)
        {
            val = fv;
            strValue = fv.ToString("f2");
            return true;
        }
        else
        {
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = val.ToString("f2");
            }
        }
        return false;
    }

    /// <summary>
    /// If no car is found, one is created from carId. A non-numeric id shows a message and aborts.
    /// After creation the car is disabled and its sync is turned off, so it sits idle in the scene.
    /// </summary>
    protected virtual void loadCar()
    {
        if (car == null)
        {
            car = GetCar();
        }
        if (car == null)
        {
            int carid = 1;
            if (!int.TryParse(carId, out carid))
            {
                MsgBox.Show("Car id error.");
                return;
            }
            Singleton<ResourcesManager>.Instance.CreatBase(
                CarGenerate.GetCarPath(carid),
               (bg, o) =>
               {
                   if (bg.BaseObjectInstance != null)
                   {
                       GameObject car_ = bg.BaseObjectInstance;
                       // TransformDirection rotates (0,0,3) into world space without adding the
                       // camera's position, so the car lands 3 units from the world origin along
                       // the camera's facing.
                       car_.transform.position = Camera.main.transform.TransformDirection(new Vector3(0, 0, 3));
                       car = car_.GetComponent<CarView>();
                       car.carState.Rank = 0;
                       car.enabled = false;
                       car.SyncEnable = false;
                   }
                   else
                   {
                       D.LogError("CarGenerate loadCar error!");
                   }
               }
            );
        }
    }

    protected static void seperate(string name = " ")
    {
        GUILayout.Label(name);
    }
    /// <summary>
    /// Returns true only when none of x, y or z was edited, because showFloatValue returns false
    /// after an edit and the results are ANDed.
    /// </summary>
    protected static bool showV3(ref Vector3 v, string name)
    {
        bool ret = true;
        GUILayout.BeginHorizontal();
        GUILayout.Box(name);
        ret &= showFloatValue(ref v.x, "x: ");
        ret &= showFloatValue(ref v.y, "y: ");
        ret &= showFloatValue(ref v.z, "z: ");
        GUILayout.EndHorizontal();
        return ret;
    }

    /// <summary>
    /// Edits are made on copies from curve.keys and written back as one array only if a time or
    /// value changed. Add and Delete act on the curve directly within the same pass.
    /// </summary>
    protected static void showCurve(AnimationCurve curve, string name)
    {
        GUILayout.Box(name);
        Keyframe[] frames = curve.keys;
        bool isChanged = false;
        for (int i = 0; i < frames.Length; i++)
        {
            Keyframe k = frames[i];
            GUILayout.BeginHorizontal();
            GUILayout.Box("关键点 " + (i + 1));
            bool ret = true;
            float d = k.time;
            if (!showFloatValue(ref d, "x "))
            {
                k.time = d;
                ret = false;
            }
            float value = k.value;
            if (!showFloatValue(ref value, "y "))
            {
                k.value = value;
                ret = false;
            }
            if (GUILayout.Button("Add"))
            {
                // The new key goes 0.001 after the current key's time with the same value, for
                // example (1, 2) gives (1.001, 2).
                curve.AddKey(k.time + 0.001f, k.value);
            }
            if (GUILayout.Button("Delete"))
            {
                curve.RemoveKey(i);
                i--;
            }
            else if (!ret)
            {
                isChanged = true;
                frames[i] = k;
            }
            GUILayout.EndHorizontal();
        }
        if (isChanged)
        {
            curve.keys = frames;
        }
        GUILayout.BeginHorizontal();
        string text = string.Empty;
        // Builds a summary such as "(0,0);(1,1.5)", with each time and value rounded to 3
        // decimals.
        foreach (Keyframe k in curve.keys)
        {
            if (!text.Equals(string.Empty))
            {
                text += ";";
            }
            text += "(" + Math.Round(k.time, 3) + "," + Math.Round(k.value, 3) + ")";
        }
        GUILayout.TextArea(text);
        GUILayout.EndHorizontal();
    }

    protected static void showRangeFloat(ref float v, float min, float max, string name)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Box(name + "   ");
        v = GUILayout.HorizontalSlider(v, min, max, GUILayout.Width(200));
        // The "{0:F}" format shows two decimals, for example 0.456 gives "0.46".
        GUILayout.Box(string.Format("{0:F}", v));
        GUILayout.EndHorizontal();
    }


    /// <summary>
    /// Same slider as the float overload. The value is cast to float for the slider and cast back
    /// to Float afterwards.
    /// </summary>
    protected static void showRangeFloat(ref Float v, float min, float max, string name)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Box(name + "   ");
        v = (Float)GUILayout.HorizontalSlider((float)v, min, max, GUILayout.Width(200));
        GUILayout.Box(string.Format("{0:F}", v));
        GUILayout.EndHorizontal();
    }
    /// <summary>
    /// 显示tf，用户可修改返回false。
    /// </summary>
    protected static bool showFloatValue(ref float v, string name, int dot = 3, params GUILayoutOption[] ops)
    {
        // Returns true when untouched and false only after a parsed edit. Input that fails to
        // parse, such as a lone "-", is dropped, and the field shows v again next frame.
        bool ret = true;
        GUILayout.BeginHorizontal();
        GUILayout.Box(name, ops);
        string input = GUILayout.TextField(v.ToString("f" + dot), GUILayout.Width(100));
        // Comparing against the same formatted text means only a real keystroke triggers parsing.
        // For example, with dot = 3 and v = 2, "2.000" is not re-parsed.
        if (!input.Equals(v.ToString("f" + dot)))
        {
            float f = 0f;
            if (float.TryParse(input, out f))
            {
                v = f;
                ret = false;
            }
            else
            {
                //非法输入，不解析
            }
        }
        GUILayout.EndHorizontal();
        return ret;
    }
    /// <summary>
    /// 显示tf，用户可修改返回false。
    /// </summary>
    protected static bool showFloatValue(ref Float v, string name, int dot = 3, params GUILayoutOption[] ops)
    {
        // Same as the float overload, except that the parsed float is cast to Float before it is
        // stored.
        bool ret = true;
        GUILayout.BeginHorizontal();
        GUILayout.Box(name, ops);
        string input = GUILayout.TextField(v.ToString("f" + dot), GUILayout.Width(100));
        if (!input.Equals(v.ToString("f" + dot)))
        {
            float f = 0f;
            if (float.TryParse(input, out f))
            {
                v = (Float)f;
                ret = false;
            }
            else
            {
                //非法输入，不解析
            }
        }
        GUILayout.EndHorizontal();
        return ret;
    }

}
