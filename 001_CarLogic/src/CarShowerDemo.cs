/*
 * Shows a car in an IMGUI demo panel, where the user can load the model, swap its body shader,
 * tune a paint colour and write material edits back to the shared materials. drawMenu runs on
 * every GUI pass and sends button clicks to the private helpers, which all act on carView. carView
 * is filled by the asynchronous load callback in loadCarModel. Shader swaps go through
 * instanceMaterial, which records each renderer's original shared material in sharedMats before
 * Renderer.material makes a per-renderer copy. applyShaderProperties later reads that record to
 * copy the edited properties back.
 */
using UnityEngine;

public class CarShowerDemo : DemoBase
{
    #region 生命周期
    public CarShowerDemo(AbstractView v)
        : base(v)
    {
    }
    /// <summary>
    /// Stays null until the load callback assigns it, so buttons clicked during loading see null
    /// and do nothing; loadCarModel returns early while it is set.
    /// </summary>
    private CarView carView = null;
    /// <summary>
    /// Working paint colour, edited only by the sliders and pushed to the car only by "Set Color";
    /// unassigned, it starts as (0,0,0,0), and alpha is never edited.
    /// </summary>
    private Color c;
    /// <summary>
    /// Remembers the shared material each renderer had before its first instancing, because
    /// Renderer.material replaces sharedMaterial with a copy and the original would otherwise be
    /// lost.
    /// </summary>
    private System.Collections.Generic.Dictionary<Renderer, Material> sharedMats = new System.Collections.Generic.Dictionary<Renderer, Material>();
    
    protected override void drawMenu()
    {
        base.drawMenu();
        drawCarChecker();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("清除屏幕"))
        {
            clearScreen();
        }
        if (GUILayout.Button("加载车模型"))
        {
            loadCarModel();
        }
        if (GUILayout.Button("加载车前灯"))
        {
            setCarFrontLight(carView);
        }
        if (GUILayout.Button("加载车尾灯"))
        {
            setCarRearLamp(carView);
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("设置 Unlit Shader"))
        {
            setUnlitShader(carView);
        }
        if (GUILayout.Button("设置 Reflect Shader"))
        {
            setLightShader(carView);
        }
        GUILayout.EndHorizontal();
        drawColorSliders(carView);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Apply Shader Properties"))
        {
            applyShaderProperties(carView);
        }
        // The null test comes after Button, so the button is still drawn and only the click is
        // ignored when no car is loaded.
        if (GUILayout.Button("Set Color")&&carView!=null)
        {
            carView.SetColor(c, false);
        }
        GUILayout.EndHorizontal();
    }
    /// <summary>
    /// Each channel is edited on a copy and c is reassigned only if a slider moved; e.g. dragging
    /// green from 0 to 0.5 sets temp.g = 0.5 and isChg, so c becomes (r, 0.5, b, a).
    /// </summary>
    private void drawColorSliders(CarView selfCar)
    {
        if (selfCar == null)
            return;
        GUILayout.Box("Color");
        bool isChg = false;
        Color temp = c;
        float value = temp.r;
        showRangeFloat(ref value, 0, 1, "红（R）");
        if (value != temp.r)
        {
            isChg = true;
            temp.r = value;
        }

        value = temp.g;
        showRangeFloat(ref value, 0, 1, "绿（G）");
        if (value != temp.g)
        {
            temp.g = value;
            isChg = true;
        }

        value = temp.b;
        showRangeFloat(ref value, 0, 1, "蓝（B）");
        if (value != temp.b)
        {
            temp.b = value;
            isChg = true;
        }

        if (isChg)
        {
            c = temp;
        }
    }
    // 显示一行可滚动的比例float参数
    private void showRangeFloat(ref float v, float min, float max, string name)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Box(name + "   ");

        // HorizontalSlider returns the dragged value, which is written back through ref to the
        // caller's variable.
        v = GUILayout.HorizontalSlider(v, min, max, GUILayout.Width(200));
        GUILayout.Box(string.Format("{0:F}",v));

        GUILayout.EndHorizontal();
    }
    /// <summary>
    /// Only the first renderer is handled: the edited instance's properties are copied into the
    /// original material recorded by instanceMaterial, or into the current sharedMaterial if none
    /// was recorded.
    /// </summary>
    private void applyShaderProperties(CarView cView)
    {
        if (cView == null || cView.CarRenders == null|| cView.CarRenders.Length == 0)
        {
            return;
        }
        
        Renderer rn = cView.CarRenders[0];
        Material dst;
        if (!sharedMats.TryGetValue(rn, out dst))
        {
            // This must be read before rn.material is touched, because that access instantiates a
            // copy and makes it the renderer's sharedMaterial.
            dst = rn.sharedMaterial;
        }
        dst.CopyPropertiesFromMaterial(rn.material);
    }
    /// <summary>
    /// Records the shared material before reading r.material, since that read swaps in an instance;
    /// ContainsKey keeps the first, original entry on repeated shader swaps.
    /// </summary>
    private Material instanceMaterial(Renderer r)
    {
        if (!sharedMats.ContainsKey(r))
        {
            sharedMats[r] = r.sharedMaterial;
        }
        return r.material;
    }
    private void setLightShader(CarView v)
    {
        if (v == null)
        {
            return;
        }
        Shader sd = Shader.Find("CarRace/CarPaintShow5");
        // Every renderer gets its own material instance, so the shared asset keeps its shader
        // until applyShaderProperties copies back.
        foreach (Renderer r in v.CarRenders)
        {
            instanceMaterial(r).shader = sd;
        }
    }
    private void setUnlitShader(CarView v)
    {
        if (v == null)
        {
            return;
        }
        Shader sd = Shader.Find("CarRace/CarPaintSimple");
        foreach (Renderer r in v.CarRenders)
        {
            instanceMaterial(r).shader = sd;
        }
    }
    /// <summary>
    /// Routes the base class's car loading into the same guarded loader.
    /// </summary>
    protected override void loadCar()
    {
        loadCarModel();
    }
    private void loadCarModel()
    {
        if (carView != null)
            return;
        int tempCarId = 1;
        // TryParse always overwrites the initial 1 (with 0 on failure), so a non-numeric id shows
        // an error and aborts.
        if (!int.TryParse(DemoBase.carId, out tempCarId))
        {
            MsgBox.Show("Car id error.", MsgBoxType.OK_ONLY);
            return;
        }
        string path = CarGenerate.GetCarPath(tempCarId, true);
        ResourcesManager.Instance.CreatBase(path, (baseGenCar,arg2)=>{
            // Car id 804 gets extra parts attached before the combine step runs, so they are
            // already in the hierarchy.
            if (tempCarId == 804)
            {
                carAssemlbe(baseGenCar );
            }
            GameObject car = baseGenCar.BaseObjectInstance;
            // Starts empty and is replaced through ref by GetPartNeedCombine.
            Transform[] tfs=new Transform[0];
            CarGenerate.getInstance().GetPartNeedCombine(car,ref tfs );
            MeshCombiner.CombineMeshForCar(tfs);

            carView = car.GetComponent<CarView>();
            DemoBase.car = carView;

           
            ScreenShot.SetCarState(carView, Vector3.zero, 0);

            ScreenShot.SetShowCamera(Camera.main, carView.transform.position);


            // Needs carView assigned above, so it runs last in the callback.
            setCarLightEnable();
        }, null, true,true,true,false,false);
    }
    private void setCarFrontLight(CarView view)
    {
        Utils.LoadCarLight(view);
    }
    private void setCarRearLamp(CarView view)
    {
        Utils.LoadCarRearLamp(view);
    }
    private void setCarLightEnable()
    {
        // Looks for a direct child with this exact name; GetComponentsInChildren(true) also
        // returns inactive children and the light itself, so the whole subtree is activated.
        Transform light = carView.transform.FindChild("CarLight(Clone)(Clone)");
        if (light)
        {
            Transform[] trans = light.GetComponentsInChildren<Transform>(true);
            foreach (Transform tran in trans)
            {
                tran.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 清除屏幕上的模型和场景
    /// </summary>
    private void clearScreen()
    {
        // Destroy is deferred to the end of the frame, and FindObjectsOfType returns only active
        // cars.
        CarView[] cs = GameObject.FindObjectsOfType(typeof(CarView)) as CarView[];
        foreach (CarView c in cs)
        {
            GameObject.Destroy(c.gameObject);
        }
       
        if (RacePathManager.ActiveInstance != null)
            GameObject.Destroy(RacePathManager.ActiveInstance.transform.root.gameObject);
        if (CameraController.Current != null)
            CameraController.Current.enabled = false;
    }

    #endregion
    /// <summary>
    /// names[j] and resName[j] pair up by index: seat, tail, steer, then four wheels sharing one
    /// resource. E.g. a child named "RightBack" matches j = 6, gets the wheel resource, scale 100
    /// and a 180° turn about Y; "carSeat" (j = 0) keeps scale 1.
    /// </summary>
    public void carAssemlbe(BaseGenerate baseGenerate)
    {
        // Includes the root itself; every matching transform at any depth gets a part.
        Transform[] tr = baseGenerate.BaseObjectInstance.GetComponentsInChildren<Transform>();
        int len = tr.Length;
        string[] names = { "carSeat", "carTail","carSteer", "LeftFront", "LeftBack", "RightFront", "RightBack" };
        int len1 = names.Length;
        string seat = "PJ_aodi_C_CC_high";
        string wheel = "PJ_aodi_C_LF_high";
        string steer = "PJ_aodi_C_SS_high";
        string tail = "PJ_aodi_C_TT_high";
        string[] resName = { seat, tail, steer, wheel, wheel, wheel, wheel };

        for (int i = 0; i < len; i++)
        {
            Transform tran = tr[i];
            for (int j = 0; j < len1; j++)
            {
                if (tran.name.Equals(names[j]))
                {
                    string name = resName[j];
                    GameObject go = GameObject.Instantiate(Resources.Load(name)) as GameObject;
                    go.transform.parent = tran;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    if (j>=2)
                    {
                        go.transform.localScale = new Vector3(100,100,100); 
                    }
                    else
                    {
                        go.transform.localScale = Vector3.one;
                    }
                    if (j==5 || j==6)
                    {
                        go.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
                    }
                }
            }

        }
    }
}
