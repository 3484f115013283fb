/*
 * Draws an on-screen IMGUI test menu for the race HUD, built on DemoBase with its car and
 * speedRaceLoader. The menu moves through three stages held by loaded and inited. Load UI builds
 * the HUD objects, and Find Car creates the RaceUIManager and audio manager around the current
 * car. Only after both do the command buttons appear, each calling one RaceUIManager effect.
 * Destroy UI, Release and Delete All car step back through these stages. Once set up, the self
 * car's item callbacks toggle radial blur, and ShowRunTime feeds elapsed time to the HUD clock on
 * each update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CarLogic;
using CarRaceLogic;

public class UIDemo : DemoBase
{
    private RaceUIManager uiManager;
    private RaceAudioManager audioManager;

    private bool loaded = false;
    private bool inited = false;
    private float singlegas = 1.0f;
    private float teamgas = 1.0f;
    /// <summary>
    /// Text typed into the Item field; ShowSmallViewCarTop reuses the same text as the id it
    /// passes.
    /// </summary>
    private string itemId = "2";
    /// <summary>
    /// Must hold an exact iTween.EaseType name, because it is passed to Enum.Parse.
    /// </summary>
    private string easetype = iTween.EaseType.easeInOutSine.ToString();

    /// <summary>
    /// Filled by speedRaceLoader.LoadUI; Destroy UI calls OnDestory on each entry and then empties
    /// it.
    /// </summary>
    private List<BaseGenerate> uibg = new List<BaseGenerate>();
    private bool showRunTime = false;
    private float startRunTime = 0;
    private Vector2 scrollPos = new Vector2(0, 0);

    /// <summary>
    /// Self car recorded by findCar; onAffectByItem compares hit targets against its carState.
    /// </summary>
    private CarView _selfCar;

    public bool ShowRunTime
    {
        get { return showRunTime; }
        // Turning the clock on records the start time, so elapsed time restarts from zero; turning
        // it off leaves startRunTime unchanged.
        set
        {
            showRunTime = value;
            if (showRunTime)
                startRunTime = Time.time;
        }
    }

    public UIDemo(AbstractView v) : base(v)
    {
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Example: if the clock was switched on at Time.time 12 and it is now 20, the HUD shows 8.
        if (showRunTime && null != uiManager)
            uiManager.SetCurrentTime(Time.time - startRunTime);
    }

    protected override void drawMenu()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        base.drawMenu();

        drawSysTest();

        // Returning here closes the scroll view opened above before leaving.
        if (null == car)
        {
            GUILayout.Box("No Car Found.");
            GUILayout.EndScrollView();
            return;
        }

        // loaded and inited pick one stage: the load button first, then the car selector, then the
        // full command set plus the minimap camera controls.
        if (!loaded)
        {
            drawLoadButtons();
        }
        else if (!inited)
        {
            drawCarSelector();
        }
        else
        {
            drawCommands();

            drawMiniMapCamera();
        }

        // Input is fed to the HUD on every menu draw, in whatever stage a manager exists.
        if (null != uiManager)
            uiManager.GetInput(Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType, car.carState, true);

        GUILayout.EndScrollView();
    }

    private void drawSysTest()
    {
        GUILayout.BeginHorizontal();
        if (loaded)
        {
            if (GUILayout.Button("Destroy UI"))
            {
                // The button does nothing unless the spawned HUD object is found under this exact
                // name.
                GameObject go = GameObject.Find("SpeedRaceUI(Clone)");
                if (go)
                {
                    speedRaceLoader.DestroyGameUI();
                    foreach (var cr in uibg)
                        cr.OnDestory(0);
                    uibg.Clear();

                    // Both flags are reset so the menu returns to the Load UI stage.
                    loaded = false;
                    inited = false;
                    D.LogWarning("Destroy UI " + ((null == RaceManager.CurRaceMgr) ? "null raceMgr" : " not null"));
                }
            }
        }

        // Release drops the HUD manager and clears inited, so the car selector is shown again
        // instead of the command buttons.
        if (GUILayout.Button("Release"))
        {
            if (null != uiManager)
            {

                // The main handler's scripts, instances and listeners are cleared before UnInit
                // tears down the manager.
                if (null != uiManager.MainHandler)
                {
                    uiManager.MainHandler.ClearAllScripts();
                    uiManager.MainHandler.ClearInstance();
                    uiManager.MainHandler.ClearListener();
                }

                uiManager.UnInit();
                uiManager = null;
                inited = false;
            }

            // The generate cache is cleared on every press, even when there is no manager.
            Singleton<ResourcesManager>.Instance.ClearGenerateCache();
        }

        if (GUILayout.Button("Delete All car"))
        {
            CarView[] objs = GameObject.FindObjectsOfType(typeof(CarView)) as CarView[];
            if (null != objs)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i])
                        GameObject.Destroy(objs[i].gameObject);
                }
            }
            // With car cleared, drawMenu stops after the system buttons and the "No Car Found."
            // box from the next draw on.
            car = null;
        }

        GUILayout.EndHorizontal();
    }

    private void drawCommands()
    {
        GUILayout.Box("UI Commands");

        GUILayout.BeginHorizontal();
        GUILayout.Box("SingleGas", GUILayout.MaxWidth(80));
        float value = GUILayout.HorizontalSlider(singlegas, 0, 1f);
        // SetGasValue runs only when the slider has moved, not on every draw; the same value is
        // passed as both arguments.
        if (value != singlegas)
        {
            singlegas = value;
            uiManager.SetGasValue(GasType.Single, value, value);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Box("TeamGas", GUILayout.MaxWidth(80));
        value = GUILayout.HorizontalSlider(teamgas, 0, 1f);
        if (value != teamgas)
        {
            teamgas = value;
            uiManager.SetGasValue(GasType.Team, value, value);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        drawPropLine("Item", ref itemId);
        drawPropLine("easetype", ref easetype);
        if (GUILayout.Button("Show Headtop Icon"))
        {
            int parsedItemId;
            // A non-numeric Item field skips the icon without any message.
            if (Int32.TryParse(itemId, out parsedItemId))
            {
                iTween.EaseType e = (iTween.EaseType)Enum.Parse(typeof(iTween.EaseType), easetype);
                uiManager.ShowHTIcon(car.carState, (RaceItemId)parsedItemId, e);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("ShowSmallViewCarTop"))
            ShowSmallViewCarTop();
        // Both hide buttons dismiss with the same argument, 0.
        if (GUILayout.Button("HideSmallViewCarTop"))
            uiManager.DismissSmallView(0);

        if (GUILayout.Button("ShowSmallViewItemTop"))
            ShowSmallViewItemTop();
        if (GUILayout.Button("HideSmallViewItemTop"))
            uiManager.DismissSmallView(0);

        if (GUILayout.Button("ShowSIcon"))
        {
            uiManager.ShowRankSmallIcon(car.carState);
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("PreCountDown"))
            preCountDown();
        if (GUILayout.Button("postCountDown"))
            postCountDown();
        if (GUILayout.Button("Hide Team Gas"))
            uiManager.SetGasBarStyle(GasBarStyle.SpeedRace);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("SecondLap"))
            uiManager.ShowLap2Flag();
        if (GUILayout.Button("StopFlag"))
            uiManager.ShowStopIcon();
        if (GUILayout.Button("LastLap"))
            uiManager.ShowLastlapFlag();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Win"))
            uiManager.ShowWinFlag();
        if (GUILayout.Button("Finish"))
        {
            uiManager.ShowFinishFlag(true);
        }
        if (GUILayout.Button("Unfinish"))
        {
            uiManager.ShowFinishFlag(false);
        }
        if (GUILayout.Button("Attacked"))
        {
            uiManager.ShowAttackedIcon(car.carState);
        }
        if (GUILayout.Button("Flame"))
            speedRaceLoader.LoadWinnerFlame();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Rank Effect"))
        {
            uiManager.ShowRankSpark(car.carState);
        }
        if (GUILayout.Button("Qte tip"))
            uiManager.ShowDropDownTip();
        if (GUILayout.Button("Qte Finger"))
        {
            uiManager.ShowDropDownTipFinger(1.2f);
        }
        if (GUILayout.Button("Float Finger"))
        {
            uiManager.ShowFloaterFinger();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Dis Finger"))
            uiManager.DismissFinger();
        if (GUILayout.Button("Qte Good"))
            uiManager.ShowEffect(0);
        if (GUILayout.Button("Qte Perfect"))
            uiManager.ShowEffect(1);
        if (GUILayout.Button("Ft Spark"))
            uiManager.ShowFloaterSpark();
        if (GUILayout.Button("Ft Break"))
            uiManager.ShowFtBreak();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("StartUpQte"))
            uiManager.ShowStartupQte(4, 3, 1, 0.5f, true, true, null, null);
        if (GUILayout.Button("Long Qte"))
        {
            uiManager.ShowQteProgress(11, 7, 5, 2.5f, false, true);
        }
        if (GUILayout.Button("DismissQte"))
            uiManager.DismissQte();
        if (GUILayout.Button("SetInvalid"))
            uiManager.SetQteInvalid(0.5f);
        if (GUILayout.Button("Show RearView Mirror"))
            uiManager.SetRearViewMirrorActive(true);
        if (GUILayout.Button("Hide RearView Mirror"))
            uiManager.SetRearViewMirrorActive(false);
        GUILayout.EndHorizontal();
    }

    private void drawMiniMapCamera()
    {
        // The camera is looked up anew on each draw, so these controls appear only while such a
        // camera exists in the scene.
        UIGame_MiniMapCamera miniMapCamera = GameObject.FindObjectOfType(typeof(UIGame_MiniMapCamera)) as UIGame_MiniMapCamera;

        if (null != miniMapCamera)
        {
            GUILayout.BeginHorizontal();
            // These two fields are edited in place through ref.
            drawFloatPropLine("小地图摄像机LeanFactor: ", ref miniMapCamera._leanFactor);
            drawFloatPropLine("小地图摄像机MinimapLevel: ", ref miniMapCamera._minimapLevel);
            Camera cameraObj = miniMapCamera.gameObject.GetComponent<Camera>();
            if (null != cameraObj)
            {
                // farClipPlane is a property, so it is copied to a local and written back only
                // when drawFloatPropLine returns true.
                float farClipPlane = cameraObj.farClipPlane;
                if (drawFloatPropLine("小地图摄像机FarClip: ", ref farClipPlane))
                {
                    cameraObj.farClipPlane = farClipPlane;
                }
            }
            GUILayout.EndHorizontal();
        }
    }

    private void drawCarSelector()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Find Car"))
        {
            findCar();
            // drawMenu only reaches this stage with a car, so findCar has built uiManager before
            // SetControl uses it.
            uiManager.SetControl(Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType);
        }
        GUILayout.EndHorizontal();
    }

    private void drawLoadButtons()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Load UI"))
        {
            speedRaceLoader.LoadUI(uibg);
            // Moves the menu on to the car selector from the next draw.
            loaded = true;
        }
        GUILayout.EndHorizontal();
    }

    private RaceItemBase UseItem(RaceItemId id)
    {
        // The factory may return null; in that case no target is toggled and null is returned.
        RaceItemBase rib = RaceItemFactory.BuildItemById(id);
        if (null != rib)
        {
            ItemParams ip = new ItemParams(null, null, 0);
            Vector3 position = RaceItemFactory.GetLayPosition(id, car.carState, car.carState);
            ip.position = position;
            // The own car is both the user and the only target, so the lay position is computed
            // from the car to itself.
            ip.targets = new CarState[] { car.carState };
            ip.user = car.carState;

            foreach (var t in ip.targets)
                t.view.ToggleItemAsTarget(rib, ip);
        }
        return rib;
    }

    private void ShowSmallViewItemTop()
    {
        RaceItemId[] skillIds = new RaceItemId[]{
            (RaceItemId)NetItemId.RaceSkillMechaBlink,
            (RaceItemId)NetItemId.RaceMissile
        };

        // Random.Range with int bounds excludes the upper bound, so randId is 0 or 1.
        int randId = UnityEngine.Random.Range(0, skillIds.Length);
        RaceItemBase item = UseItem(skillIds[randId]);

        uiManager.ShowItemSmallView(null, item.ItemId);
    }

    private void ShowSmallViewCarTop()
    {
        CarView[] objs = GameObject.FindSceneObjectsOfType(typeof(CarView)) as CarView[];
        int parsedCarId = 0;

        // The id is parsed before any car search; a non-numeric field shows nothing.
        if (!Int32.TryParse(itemId, out parsedCarId))
        {
            return;
        }

        if (null != objs && objs.Length > 0)
        {
            foreach (var c in objs)
            {
                // Prefers the first car that is not the player's; if every car is Self, the first
                // car found is used.
                if (c.CarPlayerType != PlayerType.Self)
                {
                    CarView tmp = c;
                    uiManager.ShowItemSmallView(tmp.carState, (RaceItemId)parsedCarId);
                    return;
                }
            }

            uiManager.ShowItemSmallView(objs[0].carState, (RaceItemId)parsedCarId);
        }
    }

    private void findCar()
    {
        if (null == car)
            return;

        // Marks the command stage; Release clears it again.
        inited = true;

        // A SpeedRaceManager is created and made current only when no race manager exists, so the
        // GameData check below has a manager to read.
        if (null == RaceManager.CurRaceMgr)
        {
            RaceManager raceMgr = new SpeedRaceManager();
            raceMgr.SetCurrent();
        }

        if (null != RaceManager.CurRaceMgr.GameData)
            RaceManager.CurRaceMgr.GameData.SelfCar = car;

        uiManager = new RaceUIManager();
        uiManager.Init(car.carState, true, "RaceCamera");
        uiManager.SetGasBarStyle(GasBarStyle.SpeedTeamRace);
        uiManager.SetSpeedBarStyle(SpeedBarStyle.SpeedRace);
        // Both gas bars start empty; the sliders keep their own stored values until moved.
        uiManager.SetGasValue(GasType.Single, 0, 0);
        uiManager.SetGasValue(GasType.Team, 0, 0);

        audioManager = new RaceAudioManager(true);
        audioManager.Init();

        speedRaceLoader.LoadMapCamera(car.transform);

        CarView[] objs = GameObject.FindSceneObjectsOfType(typeof(CarView)) as CarView[];
        int currUICarIndex = 0;
        for (int i = 0; i < objs.Length; ++i)
        {
            // Player ids are rewritten to each car's position in the found array, so they run from
            // 0 to count-1.
            objs[i].PlayerInfo.Info<RoomMember>().Player.PlayerId = i;
            uiManager.SetCarHeadTop(objs[i], false);
            // If several cars are Self, the last one becomes _selfCar and currUICarIndex, and each
            // of them gets the handler.
            if (objs[i].CarPlayerType == PlayerType.Self)
            {
                currUICarIndex = i;
                _selfCar = objs[currUICarIndex];

                _selfCar.carState.CallBacks.OnAffectedByItem += onAffectByItem;
            }
        }
        // SetRank receives every found car and the self car's index, which is 0 when no car is
        // Self.
        uiManager.SetRank(new List<CarView>(objs), currUICarIndex);


        if (DemoManager.Instance != null)
            DemoManager.Instance.OnLoadUIFinished(uiManager);

        // Subscribed only while the callback is empty, so repeated Find Car presses do not add the
        // tip handler twice.
        if (car.carState.CallBacks.OnWaitSecondSmallGas == null)
            car.carState.CallBacks.OnWaitSecondSmallGas += uiManager.DoubleGasTipSetActive;
    }

    /// <summary>
    /// The parameter car shadows the demo's own car field inside this method.
    /// </summary>
    protected virtual void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
    {
        if (null == car || null == car.view)
        {
            D.LogWarning("Null target.");
            return;
        }

        // Only hits on the self car drive the blur: a level-1 CommonGasItem from one of the two
        // listed bombs turns it on at ShowBegan and off at ShowFinished.
        if (car == _selfCar.carState)
        {

            if (o is CommonGasItem)
            {
                CommonGasItem item = o as CommonGasItem;
                if (item.Level == 1)
                {
                    if ((id == RaceItemId.RaceBombBomb_Smaller) || (id == RaceItemId.RaceBomb_Grass))
                    {
                        if (ItemCallbackType.ShowBegan == type)
                        {
                            uiManager.SetRadialBlurEnabled(true);
                        }

                        if (ItemCallbackType.ShowFinished == type)
                        {
                            uiManager.SetRadialBlurEnabled(false);
                        }
                    }
                }
            }
        }
    }

    private void preCountDown()
    {
        uiManager.PreCountDown();
    }

    private void postCountDown()
    {
        Action OnPostCountDown = () =>
            {
                if (null != audioManager)
                {

                    AudioClip clip = audioManager.Sound_daoshu2;
                    // A separate object plays the clip so it survives scene loads; it is destroyed
                    // once the clip's length has passed.
                    GameObject go = new GameObject("Sound_daoshu2");
                    GameObject.DontDestroyOnLoad(go);
                    AudioSource src = go.AddComponent<AudioSource>();
                    src.loop = false;
                    src.clip = clip;
                    src.PlayDelayed(0);

                    GameObject.Destroy(go, clip.length);
                }
            };

        // The sound plays when PostCountDown invokes the callback; without an audio manager the
        // callback plays nothing.
        uiManager.PostCountDown(OnPostCountDown);
    }
}
