/*
 * Draws an IMGUI tuning menu for the car held in selfCar. Once that car exists and is enabled, the
 * menu shows wheel measurements, a button that swaps the nitro gas and airflow effects for prefabs
 * loaded from asset bundles, and editable fields for the car model and for static drift, race and
 * touch parameters. A CarModelInfo built from the car can be written as text to a file under the
 * persistent data path, and the file's first line can be read back into the car. Each effect
 * replacement is a chain of asynchronous loads: the gas callback rebuilds its effect group and
 * only then starts the airflow load that parents into that group.
 */
using UnityEngine;
using System.IO;
using CarLogic;
using System.Collections.Generic;

public class CarModelDemo : AIDemo
{
    /// <summary>
    /// Scroll position shared by the scroll view in drawMenu and the one in the static
    /// drawCarConfig. Because it is static, every instance scrolls together.
    /// </summary>
    private static Vector2 sc = Vector2.zero;
    /// <summary>
    /// File name typed in the save box. It is combined with Application.persistentDataPath at click
    /// time.
    /// </summary>
    private string _carConfigSaveName = string.Empty;
    private string _carConfigLoadName = string.Empty;
    /// <summary>
    /// Default prefab names, editable through drawReplaceEffect. Each is appended to
    /// "RaceEffects/Scene/" to form the asset path.
    /// </summary>
    protected string gasEffectName = "dapen_xiugai";
    protected string airflowName = "Airflow01_xunhuan2";
    public CarModelDemo(AbstractView v) : base(v)
    {
    }
    /// <summary>
    /// Wheel collider transforms keyed by object name. drawWheelsInfo clears and refills this on
    /// every GUI pass, so it only holds the latest car's wheels.
    /// </summary>
    static Dictionary<string, Transform> _wheelColliders = new Dictionary<string, Transform>();
    /// <summary>
    /// Visibility toggle for the wheel readout. It is static, so it keeps its value across
    /// instances.
    /// </summary>
    static bool _showWheelInfos = true;

    /// <summary>
    /// Draws the save controls. The file is written only on the frame the button reports a click,
    /// and only if selfCar is set. Otherwise an error is logged and nothing is written.
    /// </summary>
    void drawSaveConfigMenu()
    {
        GUILayout.Box("Save Name:");
        _carConfigSaveName = GUILayout.TextField(_carConfigSaveName);
        if (GUILayout.Button("Save Car Config"))
        {
            if (selfCar != null)
            {
                CarModelInfo carModelInfo = new CarModelInfo(selfCar);
                string savePath = PathExtensions.Combine(Application.persistentDataPath, _carConfigSaveName);
                // WriteAllText replaces any existing file with the same name rather than appending
                // to it.
                File.WriteAllText(savePath, carModelInfo.ConvertToString());
                Debug.Log("save file: " + savePath);
            }else
            {
                D.LogError("self Car is null");
            }
        }
    }

    /// <summary>
    /// Draws the load controls. A missing file and a missing car are each logged as errors. An
    /// existing but empty file is ignored without a message.
    /// </summary>
    void drawLoadConfigMenu()
    {
        GUILayout.Box("Load Name:");
        _carConfigLoadName = GUILayout.TextField(_carConfigLoadName);
        if (GUILayout.Button("Load Car Config"))
        {
            if (selfCar != null)
            {
                string loadPath = PathExtensions.Combine(Application.persistentDataPath, _carConfigLoadName);
                if (File.Exists(loadPath))
                {
                    // Only lines[0] is passed on, so the saved data must fit on one line. Any
                    // further lines are ignored.
                    string[] lines = File.ReadAllLines(loadPath);
                    if (lines != null && lines.Length > 0)
                    {
                        // The CarModelInfo is built from the current car and then overwritten from
                        // the text; LoadModelFromString receives selfCar as its target.
                        CarModelInfo carModelInfo = new CarModelInfo(selfCar);
                        carModelInfo.LoadModelFromString(lines[0], selfCar);
                    }
                }else
                {
                    D.LogError("file is not exists: " + loadPath);
                }

            }
            else
            {
                D.LogError("self Car is null");
            }
        }
    }
    /// <summary>
    /// Rebuilds the big nitro effect. One prefab copy is placed at each BigN2GasAnchors pose under
    /// a new "N2Gas" object on the car, the group is handed to car.SetUpGasEffect, and then the
    /// airflow load is started. Nothing changes if the asset fails to load.
    /// </summary>
    void ReplaceN2GasEffect(CarView car, string effectName)
    {
        string prefabpath = "RaceEffects/Scene/" + effectName;
        // The callback runs after the load completes, possibly frames later. By then it reads
        // car.ExGas and the anchors as they are at that moment.
        AssetBundleLoader.AsyncLoadMainAsset<Object>(prefabpath, (Object effectObj, object userData) =>
            {
                if (null != effectObj)
                {
                    if (null != car.ExGas)
                    {
                        // Unity's Object.Destroy takes effect at the end of the frame, so the old
                        // gas object still exists while the rest of this callback runs.
                        Object.Destroy(car.ExGas.gameObject);
                    }
                    // The group root sits at the car's origin with no rotation, so each anchor's
                    // local pose is also its pose relative to the car.
                    Transform gasTransform = new GameObject("N2Gas").transform;
                    gasTransform.parent = car.transform;
                    gasTransform.localPosition = Vector3.zero;
                    gasTransform.localRotation = Quaternion.identity;

                    CarLogic.EffectAnchor[] anchors = car.BigN2GasAnchors;
                    if (null != anchors)
                    {
                        for (int i = 0; i < anchors.Length; i++)
                        {
                            // One instance per anchor: for example, three anchors give three
                            // copies of the prefab under N2Gas.
                            GameObject gasObject = Object.Instantiate(effectObj) as GameObject;
                            gasObject.transform.parent = gasTransform;
                            gasObject.transform.localPosition = anchors[i].Position;
                            gasObject.transform.localRotation = anchors[i].Rotation;
                        }
                        car.SetUpGasEffect(gasTransform);
                        // The toggle is read from car.ExGas after SetUpGasEffect, re-initialised
                        // so it sees the new children, and left inactive.
                        var effectToggle = car.ExGas.GetComponent<EffectToggleBase>();
                        if (null != effectToggle)
                        {
                            effectToggle.Reinit();
                            effectToggle.Active = false;
                        }
                        // The airflow load starts only here, after the gas group has been handed
                        // to the car. This keeps the airflow from parenting to the ExGas that was
                        // just destroyed.
                        ReplaceN2GasAirflow(car, airflowName);
                    }
                }
            },null);
    }

    /// <summary>
    /// Adds the airflow prefab under car.ExGas. The gas replacement starts it once the new gas
    /// group is set up.
    /// </summary>
    void ReplaceN2GasAirflow(CarView car, string effectName)
    {
        string prefabpath = "RaceEffects/Scene/" + effectName;
        // The same airflow name is loaded separately by this method and by the small-gas chain.
        // Each chain instantiates its own copy.
        AssetBundleLoader.AsyncLoadMainAsset<Object>(prefabpath, (Object effectObj, object userData) =>
        {
            if (null != effectObj)
            {
                GameObject gasObject = Object.Instantiate(effectObj) as GameObject;
                gasObject.transform.parent = car.ExGas;
                gasObject.transform.localPosition = Vector3.zero;
                gasObject.transform.localRotation = Quaternion.identity;
                // Reinit runs again after the airflow child is added, and the toggle is set back
                // to inactive.
                var effectToggle = car.ExGas.GetComponent<EffectToggleBase>();
                if (null != effectToggle)
                {
                    effectToggle.Reinit();
                    effectToggle.Active = false;
                }
            }
        }, null);
    }

    /// <summary>
    /// Rebuilds the small nitro effect from SmallN2GasAnchors. Unlike the big effect, it creates
    /// its own EffectToggleBase on a new "Simple" root instead of using a car setup call.
    /// </summary>
    void ReplaceSimpleN2Gas(CarView car, string effectName)
    {
        string prefabpath = "RaceEffects/Scene/" + effectName;
        AssetBundleLoader.AsyncLoadMainAsset<Object>(prefabpath, (Object effectObj, object userData) =>
        {
            if (null != effectObj)
            {
                // The old small effect is destroyed as soon as the asset loads, before the anchors
                // are checked.
                if (null != car.SimpleN2Effect)
                {
                    Object.Destroy(car.SimpleN2Effect.gameObject);
                }


                CarLogic.EffectAnchor[] anchors = car.SmallN2GasAnchors;
                // With a null or empty anchor array, no new group, toggle or airflow is created.
                if (null != anchors && anchors.Length > 0)
                {
                    Transform simpleI = new GameObject("Simple").transform;
                    simpleI.parent = car.transform;
                    simpleI.localPosition = Vector3.zero;
                    simpleI.localRotation = Quaternion.identity;

                    for (int i = 0; i < anchors.Length; i++)
                    {
                        Transform gasObjectTest = ((GameObject)Object.Instantiate(effectObj)).transform;
                        gasObjectTest.parent = simpleI;
                        gasObjectTest.localPosition = anchors[i].Position;
                        gasObjectTest.localRotation = anchors[i].Rotation;
                    }
                    // A freshly added component is set up with Init, not Reinit, and assigned to
                    // car.SimpleN2Effect. ReplaceSimpleN2Airfow relies on this assignment.
                    car.SimpleN2Effect = simpleI.gameObject.AddComponent<EffectToggleBase>();
                    car.SimpleN2Effect.Init();
                    car.SimpleN2Effect.Active = false;
                    // Chained here so the airflow parents under the SimpleN2Effect assigned just
                    // above.
                    ReplaceSimpleN2Airfow(car, airflowName);
                }
            }
        }, null);
    }

    void ReplaceSimpleN2Airfow(CarView car, string effectName)
    {
        string prefabpath = "RaceEffects/Scene/" + effectName;
        AssetBundleLoader.AsyncLoadMainAsset<Object>(prefabpath, (Object effectObj, object userData) =>
        {
            if (null != effectObj)
            {
                GameObject gasObject = Object.Instantiate(effectObj) as GameObject;
                // The airflow is parented to the SimpleN2Effect current when this load finishes.
                gasObject.transform.parent = car.SimpleN2Effect.transform;
                gasObject.transform.localPosition = Vector3.zero;
                gasObject.transform.localRotation = Quaternion.identity;
                // GetComponent on SimpleN2Effect finds that same component. Reinit therefore
                // refreshes the toggle that now includes the airflow child.
                var effectToggle = car.SimpleN2Effect.GetComponent<EffectToggleBase>();
                if (null != effectToggle)
                {
                    effectToggle.Reinit();
                    effectToggle.Active = false;
                }
            }
        }, null);
    }

    /// <summary>
    /// Starts two asynchronous gas loads, each of which loads its airflow once the new gas group
    /// exists. The gas and airflow names are reused for both the big and the small effect.
    /// </summary>
    void drawReplaceEffect()
    {
        drawPropLine("Gas Effect", ref gasEffectName, 0, 0);
        drawPropLine("Airflow Effect", ref airflowName, 0, 0);
        // The big and small chains run independently, so either may finish first. Each chain's
        // airflow load still follows its own gas.
        if (GUILayout.Button("Replace Gas Effect"))
        {
            ReplaceN2GasEffect(selfCar, gasEffectName);
            ReplaceSimpleN2Gas(selfCar, gasEffectName);
        }
    }


    /// <summary>
    /// The menu has three states. With no car, only the car checker is drawn. With a disabled car,
    /// only the locate controls and a Free Move button are drawn. With an enabled car, the full
    /// tuning menu is drawn. This ordering is what lets the later calls use selfCar without null
    /// checks.
    /// </summary>
    protected override void drawMenu()
    {
        if (selfCar == null)
        {
            drawCarChecker();
            return;
        }
        if (!selfCar.enabled)
        {
            drawLocate();
            if (GUILayout.Button("Free Move"))
            {
                // Free Move acts on DemoBase.car, not selfCar. It enables that car and calls
                // EnableMovement.
                DemoBase.car.enabled = true;
                DemoBase.car.EnableMovement();
            }
            return;
        }
        drawReplaceEffect();
        drawWheelsInfo(selfCar);
        GUILayout.Box("   车辆设置");
        // The config, save and load sections share one scroll view, whose position is stored in
        // the static sc.
        sc = GUILayout.BeginScrollView(sc);
        drawCarConfig();
        drawSaveConfigMenu();
        drawLoadConfigMenu();
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Static variant for callers that pass the car explicitly. It opens and closes its own scroll
    /// view on the shared sc. The curve-apply button appears only when an engine curve exists for
    /// the index.
    /// </summary>
    public static void drawCarConfig(CarView selfCar)
    {
        sc = GUILayout.BeginScrollView(sc);
        // carModel is used by reference, so each showFloatValue edit changes this car's model
        // directly.
        CarModel carModel = selfCar.carModel;

        GUILayout.BeginHorizontal();
        showFloatValue(ref carModel.CarWeight, "车重（kg）");
        showFloatValue(ref carModel.Gravity, "重力加速度");
        GUILayout.EndHorizontal();
        seperate(" ");
        showV3(ref carModel.DragMultiplier, "各方向空气阻力");
        seperate(" ");

        // Labels for up to four engine forces. EngineForces may have at most four entries, or
        // txts[i] throws.
        string[] txts = new string[]{ "正常", "大喷额外增加的", "小喷额外增加的", "第二次小喷额外增加的" };
        for (int i = 0; i < carModel.EngineForces.Length; i++)
        {
            // CalculateTopSpeed is multiplied by 3.6, as for metres per second to km/h, and the UI
            // figure is multiplied by 3 again. A result of 30 reads as 108 km/h, shown as 324
            // km/h; "f0" drops the decimals.
            string n = "最大线速度"+(3.6f * CarView.CalculateTopSpeed(carModel, i)).ToString("f0") + "km/h 界面显示为" + (3.6f * 3.0f * CarView.CalculateTopSpeed(carModel, i)).ToString("f0") + "km/h";
            showFloatValue(ref carModel.EngineForces[i], txts[i] + "引擎推力 " + n);
            if (i < carModel.EngineCurves.Length)
            {
                showCurve(carModel.EngineCurves[i], txts[i] + "引擎加速曲线：(x代表当前线速度与最\n高速度比值,y代表当前推力与设定值比例)");
                if (GUILayout.Button("应用曲线数值"))
                {
                    // UpdateMaxSpeeds runs only when this button is clicked, so edited curves or
                    // forces do not reach the controller until then.
                    selfCar.Controller.UpdateMaxSpeeds();
                }
            }
            seperate(" ");
        }
        showFloatValue(ref carModel.GroundFrictionFactor, "地面摩擦系数");
        seperate(" ");
        showFloatValue(ref carModel.AirFrictionFactor, "空气阻力系数");
        showFloatValue(ref carModel.N2DownFactor, "大喷结束减速时阻力系数");
        showFloatValue(ref carModel.SmallN2DownFactor, "小喷结束减速时阻力系数");
        showFloatValue(ref carModel.AngularDrag, "转动摩擦系数（这个数越大转向就\n需要越大的转向动力，并且转动惯性看起来就更小）");
        seperate(" ");
        showFloatValue(ref carModel.MaximumTurn, "最大转向动力");
        showFloatValue(ref carModel.MinimumTurn, "最小转向动力");
        showCurve(carModel.SteerCurve, "转向曲线：（x代表当前线速度/280kmh的值,y代表\n minTurn至maxTurn的插值）");
        showFloatValue(ref carModel.FullRotateTime, "转向满值时间");
        showRangeFloat(ref carModel.MinRoateRotio, 0, 1f, "转向时间底限");
        showFloatValue(ref carModel.MinAngularSpeed, "赋予该车的最小转弯速度");
        seperate(" ");
        showRangeFloat(ref carModel.MinDriftableSpeedRatio, 0, 1f, "可以启动漂移的最小线速度百分比");
        showFloatValue(ref carModel.MinDriftRadius, "漂移时的最小半径");
        showFloatValue(ref carModel.PerfectDriftTime, "完美漂移最短时间");
        // Only this call uses showFloatValue's return value. A false result resets the drift
        // parameters on DemoBase.car.
        if (!showFloatValue(ref DriftController.ROTATE_0_90_TIME, "漂移完全打横需要的时间（公共参数）"))
        {
            DemoBase.car.ResetDriftParams();
        }
        // DriftController, RaceConfig and RaceCallback fields are accessed through their type
        // names, so they are static. Editing them here changes every user of those fields, not
        // just this car.
        showFloatValue(ref DriftController.REMAIN_FIXTIME, "漂移结束后标准的惯性时间系数（公共参数）");
        showFloatValue(ref DriftController.ROTATE_TO_CIRCLE_SPEED, "漂移打横后开始加速的最小速度m/s（公共参数）");
        showFloatValue(ref DriftController.CIRCLE_FIXTIME, "漂移打横后加速时间（公共参数）");
        showFloatValue(ref DriftController.CIRCLE_TO_ROTATE_SPEED, "漂移打横后加速结束的最大速度m/s（公共参数）");
        showFloatValue(ref DriftController.REMAIN_STOP_SPEED, "漂移惯性阶段终止的速度m/s（公共参数）");
        showFloatValue(ref DriftController.GAS_TRIGGER_SPEED, "漂移触发小喷横向速度m/s（公共参数）");
        showFloatValue(ref DriftController.SLIDING_AIRDRAG_FACTOR, "打横阶段阻力削减倍数（公共参数）");
        showCurve(DriftController.SLIDING_GF_FACTOR_CURVE, "漂移地面阻力系数曲线");
        showFloatValue(ref DriftController.ROTATE_SIDEWAY_FRICRION, "漂移打横侧向摩擦力系数");
        showCurve(DriftController.MIN_DRIFT_RADIUS_CURVE, "漂移最小半径系数曲线");
        showFloatValue(ref DriftController.SPEED_DOWN_FORCE_FACTOR, "漂移减速系数");
        // The label shows the reference speed scaled by 3.6 and 3 without rounding: 20 gives 216
        // kmh.
        showFloatValue(ref DriftController.DRIFT_DOWN_SPEED_MAX, "漂移减速参考速度" + (DriftController.DRIFT_DOWN_SPEED_MAX * 3.6f * 3.0f) + "kmh");
        showCurve(DriftController.DRIFT_SPEED_DWON_CURVE, "漂移减速系数曲线");
        showFloatValue(ref carModel.CentrifulgalForce, "漂移向心力");
        showFloatValue(ref DriftController.ROTATE_AIRDRAG_FACTOR, "打横后空气阻力削减倍数（公共参数）");
        showFloatValue(ref DriftController.ROTATE_GF_FACTOR, "打横后地面摩擦削减倍数（公共参数）");
        showFloatValue(ref DriftController.MIN_DRIFT_SPEED, "漂移提供引擎推力,小于" + (DriftController.MIN_DRIFT_SPEED * 3.6f * 3.0f) + "kmh");
        showFloatValue(ref DriftController.DRIFT_ENGINE_FROCE_FACTOR, "漂移引擎推力系数");
        showFloatValue(ref DriftController.DRIFT_ROTATING_ROTATE_FACTOR, "漂移滑行阶段旋转角度");
        showFloatValue(ref DriftController.DRIFT_SLIDING_ROTATE_FACTOR, "漂移打横阶段旋转角度");
        showCurve(DriftController.DRIFT_FRONT_SIDEWAY_FACTOR_CURVE, "漂移结束前轮摩擦力系数曲线");
        // Slider bounds keep these gas times between 0.05 and 2 seconds in this menu.
        showRangeFloat(ref carModel.SmallN2ForceTime, 0.05f, 2f, "小喷时间");
        showRangeFloat(ref carModel.SmallN2ForceTime2, 0.05f, 2f, "第二次小喷时间");
        showRangeFloat(ref carModel.SECOND_SMALL_GAS_WAIT_TIME, 0.05f, 2f, "第二次小喷有效触发时间");

        showFloatValue(ref DriftController.SECOND_SMALL_GAS_ANGLE, "第二次小喷触发漂移角度");

        showFloatValue(ref carModel.N2ForceTime, "大喷时间");
        showFloatValue(ref carModel.GasFactor, "Gas参数");
        showCurve(carModel.GasFactorDfsCurve, "集气曲线参数(漂移距离)");
        showCurve(carModel.GasFactorDmvCurve, "集气曲线参数(速度差)");
        showFloatValue(ref RaceConfig.SpeedUpTime, "加速带的持续时间");
        showFloatValue(ref RaceConfig.SpeedUpInterval, "加速带触发间隔");
        showFloatValue(ref RaceCallback.TOUCH_COOLDOWN_TIME, "双喷点击转向冷却时间");
        seperate(" ");
        drawAirGroundConfig(selfCar);
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Instance variant used by drawMenu inside its scroll view. Here the curve-apply button is
    /// drawn for every engine force, even when no curve exists at that index.
    /// </summary>
    void drawCarConfig()
    {
        CarModel carModel = selfCar.carModel;

        GUILayout.BeginHorizontal();
        showFloatValue(ref carModel.CarWeight, "车重（kg）");
        showFloatValue(ref carModel.Gravity, "重力加速度");
        GUILayout.EndHorizontal();
        seperate(" ");
        showV3(ref carModel.DragMultiplier, "各方向空气阻力");
        seperate(" ");

        string[] txts = new string[]{ "正常", "大喷额外增加的", "小喷额外增加的", "第二次小喷额外增加的" };
        for (int i = 0; i < carModel.EngineForces.Length; i++)
        {
            string n = "最大线速度" + (3.6f * CarView.CalculateTopSpeed(carModel, i)).ToString("f0") + "km/h 界面显示为" + (3.6f * 3.0f * CarView.CalculateTopSpeed(carModel, i)).ToString("f0") + "km/h";
            showFloatValue(ref carModel.EngineForces[i], txts[i] + "引擎推力 " + n);
            if (i < carModel.EngineCurves.Length)
            {
                showCurve(carModel.EngineCurves[i], txts[i] + "引擎加速曲线：(x代表当前线速度与最\n高速度比值,y代表当前推力与设定值比例)");
            }
            // The button sits outside the curve check, so each engine-force row gets its own apply
            // button that calls UpdateMaxSpeeds.
            if (GUILayout.Button("应用曲线数值"))
            {
                selfCar.Controller.UpdateMaxSpeeds();
            }
            seperate(" ");
        }
        showFloatValue(ref carModel.GroundFrictionFactor, "地面摩擦系数");
        seperate(" ");
        showFloatValue(ref carModel.AirFrictionFactor, "空气阻力系数");
        showFloatValue(ref carModel.N2DownFactor, "大喷结束减速时阻力系数");
        showFloatValue(ref carModel.SmallN2DownFactor, "小喷结束减速时阻力系数");
        showFloatValue(ref carModel.AngularDrag, "转动摩擦系数（这个数越大转向就\n需要越大的转向动力，并且转动惯性看起来就更小）");
        seperate(" ");
        showFloatValue(ref carModel.MaximumTurn, "最大转向动力");
        showFloatValue(ref carModel.MinimumTurn, "最小转向动力");
        // The steer curve's x axis is described as speed over 80 m/s, which is 80 × 3.6 = 288
        // km/h, shown in the UI as 288 × 3.
        showCurve(carModel.SteerCurve, "转向曲线：（x代表当前线速度/288kmh(80米每秒*3.6, 界面实际显示288*3)的值,y代表\n minTurn至maxTurn的插值）");
        showFloatValue(ref carModel.FullRotateTime, "转向满值时间");
        showRangeFloat(ref carModel.MinRoateRotio, 0, 1f, "转向时间底限");
        showFloatValue(ref carModel.MinAngularSpeed, "赋予该车的最小转弯速度");
        seperate(" ");
        showRangeFloat(ref carModel.MinDriftableSpeedRatio, 0, 1f, "可以启动漂移的最小线速度百分比");
        showFloatValue(ref carModel.MinDriftRadius, "漂移时的最小半径");
        showFloatValue(ref carModel.PerfectDriftTime, "完美漂移最短时间");
        if (!showFloatValue(ref DriftController.ROTATE_0_90_TIME, "漂移完全打横需要的时间（公共参数）"))
        {
            DemoBase.car.ResetDriftParams();
        }
        showFloatValue(ref DriftController.REMAIN_FIXTIME, "漂移结束后标准的惯性时间系数（公共参数）");
        showFloatValue(ref DriftController.ROTATE_TO_CIRCLE_SPEED, "漂移打横后开始加速的最小速度m/s（公共参数）");
        showFloatValue(ref DriftController.CIRCLE_FIXTIME, "漂移打横后加速时间（公共参数）");
        showFloatValue(ref DriftController.CIRCLE_TO_ROTATE_SPEED, "漂移打横后加速结束的最大速度m/s（公共参数）");
        showFloatValue(ref DriftController.REMAIN_STOP_SPEED, "漂移惯性阶段终止的速度m/s（公共参数）");
        showFloatValue(ref DriftController.GAS_TRIGGER_SPEED, "漂移触发小喷横向速度m/s（公共参数）");
        showFloatValue(ref DriftController.SLIDING_AIRDRAG_FACTOR, "打横阶段阻力削减倍数（公共参数）");
        showCurve(DriftController.SLIDING_GF_FACTOR_CURVE, "漂移地面阻力系数曲线");
        showFloatValue(ref DriftController.ROTATE_SIDEWAY_FRICRION, "漂移打横侧向摩擦力系数");
        showCurve(DriftController.MIN_DRIFT_RADIUS_CURVE, "漂移最小半径系数曲线");
        showFloatValue(ref DriftController.SPEED_DOWN_FORCE_FACTOR, "漂移减速系数");
        showFloatValue(ref DriftController.DRIFT_DOWN_SPEED_MAX, "漂移减速参考速度" + (DriftController.DRIFT_DOWN_SPEED_MAX * 3.6f * 3.0f) + "kmh");
        showCurve(DriftController.DRIFT_SPEED_DWON_CURVE, "漂移减速系数曲线");
        showFloatValue(ref carModel.CentrifulgalForce, "漂移向心力");
        showFloatValue(ref DriftController.ROTATE_AIRDRAG_FACTOR, "打横后空气阻力削减倍数（公共参数）");
        showFloatValue(ref DriftController.ROTATE_GF_FACTOR, "打横后地面摩擦削减倍数（公共参数）");
        showFloatValue(ref DriftController.MIN_DRIFT_SPEED, "漂移提供引擎推力,小于" + (DriftController.MIN_DRIFT_SPEED * 3.6f * 3.0f) + "kmh");
        showFloatValue(ref DriftController.DRIFT_ENGINE_FROCE_FACTOR, "漂移引擎推力系数");
        showFloatValue(ref DriftController.DRIFT_ROTATING_ROTATE_FACTOR, "漂移滑行阶段旋转角度");
        showFloatValue(ref DriftController.DRIFT_SLIDING_ROTATE_FACTOR, "漂移打横阶段旋转角度");
        showCurve(DriftController.DRIFT_FRONT_SIDEWAY_FACTOR_CURVE, "漂移结束前轮摩擦力系数曲线");
        showRangeFloat(ref carModel.SmallN2ForceTime, 0.05f, 2f, "小喷时间");
        showRangeFloat(ref carModel.SmallN2ForceTime2, 0.05f, 2f, "第二次小喷时间");
        showRangeFloat(ref carModel.SECOND_SMALL_GAS_WAIT_TIME, 0.05f, 2f, "第二次小喷有效触发时间");

        showFloatValue(ref DriftController.SECOND_SMALL_GAS_ANGLE, "第二次小喷触发漂移角度");

        showFloatValue(ref carModel.N2ForceTime, "大喷时间");
        showFloatValue(ref carModel.GasFactor, "Gas参数");
        showCurve(carModel.GasFactorDfsCurve, "集气曲线参数(漂移距离)");
        showCurve(carModel.GasFactorDmvCurve, "集气曲线参数(速度差)");
        showFloatValue(ref RaceConfig.SpeedUpTime, "加速带的持续时间");
        showFloatValue(ref RaceConfig.SpeedUpInterval, "加速带触发间隔");
        showFloatValue(ref RaceCallback.TOUCH_COOLDOWN_TIME, "双喷点击转向冷却时间");
        seperate(" ");
        // Air and ground settings belong to this car's carState, unlike the static drift fields
        // above.
        drawAirGroundConfig(selfCar);
    }

    /// <summary>
    /// Edits the car's air and ground gas fields in place. Sliders bound the hold times to 0.05–2
    /// and the drop height to 0.05–200.
    /// </summary>
    static void drawAirGroundConfig(CarView car)
    {
        showFloatValue(ref car.carState.AirGround.AIR_GAS_EXTRAC_GRAVITY, "空喷时的重力");
        showRangeFloat(ref car.carState.AirGround.AIR_HOLD_TIME, 0.05f, 2f, "空喷有效触发时间");
        showRangeFloat(ref car.carState.AirGround.GROUND_HOLD_TIME, 0.05f, 2f, "落地喷有效触发时间");
        showRangeFloat(ref car.carState.AirGround.DROP_DOWN_HEIGHT, 0.05f, 200f, "落地喷有效触发坠落高度");
    }

    /// <summary>
    /// Shows wheel layout measurements computed from the collider transforms. The values are local
    /// copies passed by ref, so editing them in the UI does not move any wheel.
    /// </summary>
    static void drawWheelsInfo(CarView car)
    {
        if (car == null)
            return;

        _showWheelInfos = GUILayout.Toggle(_showWheelInfos, "Show Wheels Info");
        if (!_showWheelInfos)
            return;

        // The car must have a child named "WheelColliders" with children "fl", "fr", "bl" and
        // "br". Otherwise Find returns null or the dictionary lookups below throw.
        Transform wheelCollidersRoot = car.transform.Find("WheelColliders");
        // Passing true includes inactive objects. GetComponentsInChildren also returns the root's
        // own Transform, which the name check below skips.
        Transform[] wheelColliders = wheelCollidersRoot.GetComponentsInChildren<Transform>(true);
        _wheelColliders.Clear();
        for (int i = 0; i < wheelColliders.Length; i++)
        {
            if (wheelColliders[i].name.Equals("WheelColliders"))
                continue;
            // Indexer assignment means a duplicated child name keeps the last transform found
            // rather than throwing.
            _wheelColliders[wheelColliders[i].name] = wheelColliders[i];
        }

        float wheelZPos = wheelCollidersRoot.localPosition.z;
        // Track widths are the x gaps between left and right wheels: for example, fl.x = -0.8 and
        // fr.x = 0.8 give 1.6.
        float frontLeftRightPosSpace = Mathf.Abs(_wheelColliders["fl"].localPosition.x - _wheelColliders["fr"].localPosition.x);
        float backLeftRightPosSpace = Mathf.Abs(_wheelColliders["bl"].localPosition.x - _wheelColliders["br"].localPosition.x);
        // The wheelbase uses only the left side: for fl.z = 1.5 and bl.z = -1.3 it is 2.8.
        float allWheelSpace = Mathf.Abs(_wheelColliders["fl"].localPosition.z - _wheelColliders["bl"].localPosition.z);
        // These add the root's local z to each wheel's z to get a distance from the car origin.
        // With root z = -0.2, the front is |1.3| and the back is |-1.5| = 1.5. This matches car
        // space only when the root is unrotated and unscaled.
        float frontWheelCenterSpace = Mathf.Abs((wheelCollidersRoot.localPosition.z + _wheelColliders["fl"].localPosition.z));
        float backWheelCenterSpace = Mathf.Abs((wheelCollidersRoot.localPosition.z + _wheelColliders["bl"].localPosition.z));

        showFloatValue(ref wheelZPos, "WheelColliders Z Pos");
        showFloatValue(ref frontLeftRightPosSpace, "前轮之间距离");
        showFloatValue(ref backLeftRightPosSpace, "后轮之间距离");
        showFloatValue(ref allWheelSpace, "前后轮轴距");
        showFloatValue(ref frontWheelCenterSpace, "前轮到中心距离");
        showFloatValue(ref backWheelCenterSpace, "后轮到中心距离");

    }
}
