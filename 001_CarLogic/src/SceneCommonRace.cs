/*
 * Scene classes for a scene manager. The race scene is the main one. Loadable gates entry.
 * LoadScene clears menu-side objects and loads a map path bundle, which leads to PreLoad, then a
 * chain of prefab loads, and finally OnEnter and OnLoadFinish. Release destroys what that chain
 * created and rebuilds the menu models, lights and cursor. The load stages share pathBundle,
 * RaceGo and RaceCamera, which Release and FreePathAssetbundle clear. The smaller scenes gate
 * entry on feature or matching state, reload audio on config changes, or open friend windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Glow11;
using CarRaceLogic;
using CarRaceGlobal;
using CarLogic;

/// <summary>
///  赛车 场景
/// </summary>
public class SceneCommonRace : SceneGame
{
    /// <summary>
    /// Set by assetBundleLoaded and kept until the next OnLevelLoaded event runs
    /// FreePathAssetbundle, which unloads it and sets it back to null.
    /// </summary>
    private AssetBundle pathBundle;
    /// <summary>
    /// When true, LoadScene loads the map path bundle and runs the preload chain. When false, it
    /// loads the "SpeedRaceGame" scene and goes straight to loadPrefabs.
    /// </summary>
    public static bool UseAbPath = true;

    /// <summary>
    /// Starts as an empty delegate. Release sets it to null, so loadPrefabs checks for null before
    /// invoking.
    /// </summary>
    public Action OnLoadFinish = delegate{};
	
    /// <summary>
    /// Checks run in order: same scene already current, season match in progress, gateway
    /// disconnected. Only the duplicate-scene case returns an empty msg. The network case also has
    /// side effects before returning false: it clears the back wait, reports the error and switches
    /// to the main scene.
    /// </summary>
    public override bool Loadable (int subId, out string msg)
    {
        if (Singleton<SceneManager>.Instance.CurrentScene != null)
        {
            if (Singleton<SceneManager>.Instance.CurrentScene.Id == Id)
            {
                D.LogWarning("Current Scene is already SceneCommonRace!! You can't load twice!");
                msg = string.Empty;
                return false;
            }
        }

        if (Singleton<GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("MatchRaceData_Season_Matching");
            return false;
        }
        // 网络不ok
        if (!NetManager.GateWay.IsConnected())
        {
            msg = Singleton<UIText>.Instance.GetTextValue("SYSTEM_BACKGROUND_NETWORK_ERROR");
            Singleton<GlobalManager>.Instance.ClearBackWait();
            Singleton<GlobalManager>.Instance.OnNetError(msg);
            Singleton<SceneManager>.Instance.SetScene(SceneId.Main, 0);
            return false;
        }
        return base.Loadable (subId, out msg);
    }

    /// <summary>
    /// Menu-only objects are released first: cursor, 3D backgrounds, speaker messages, voice files,
    /// cached models. Top and bottom widgets are hidden. In bundle mode, a 0.5 second delay
    /// precedes loading the path named by the room's mapId, and assetBundleLoaded receives the
    /// result. CarReflectScale is 2 during the race, and Release puts it back to 4.
    /// </summary>
    public override void LoadScene (int subId)
    {
        //  房间信息
        UIMouse.Destroy();
        UI3DBgMainViewCtrl.OnRelease();
        UI3DBgSubViewCtrl.OnRelease();
        ChatSpeakerPool.Instance.ClearSuperSpeakerMsgs();

        VoiceManager.DeleteFilesDir();

        CacheObject.Instance().ClearCacheObjects();
        PersonalShowCache.Instance.DestroyCarModel();
        PersonalShowCache.Instance.DestroyPlayerModel();
        PersonalShowCache.Instance.DestroyPetModel();

        UITopWidget.Current.Visable = false;
        UIBottomWidget.Current.Visable = false;
        //  防止一键配置时，loading界面存在，拦着入口
        Loading.DismissImmediate(LoadingKey.Global);
        if (UseAbPath)
        {
            ResLoading.Instance.ShowLoading(3);
            Singleton<GlobalDelegate>.Instance.View.CallDelay(
                    () =>
                    {
                        SpeedRaceLoader.LoadPath(MapConfig.GetMapPathName(Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.mapId), assetBundleLoaded);
                    },
                    0.5f);
        }
        else
        {
            Singleton<ResourcesManager>.Instance.LoadScene("SpeedRaceGame", loadPrefabs, 0.5f, true);
        }

        RaceConfig.CarReflectScale = 2;

        CallEnterEvent();
    }

    /// <summary>
    /// Waits one frame so the level-loaded handler that started this has returned. Unload(true)
    /// also unloads objects already loaded from the bundle, and UnloadUnusedAssets then frees
    /// whatever is left unreferenced.
    /// </summary>
    private IEnumerator FreePathAssetbundle()
    {
        yield return null;

        if (pathBundle != null)
        {
            D.Log("Unload path >>>>>> " + pathBundle);
            pathBundle.Unload(true);
            GameObject.DestroyImmediate(pathBundle);
            pathBundle = null;
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// A null bundle ends loading with a message box. In that case none of the lights, lightmaps or
    /// preload below are set up, and the early return skips the unload hook.
    /// </summary>
    private void assetBundleLoaded(AssetBundle ab)
    {
        D.LogWarning("Assetbundle path loaded.");
        pathBundle = ab;
        if (ab != null)
        {
            // Fog stays on only if it was already on and GlobalConfig.RaceFogOn allows it.
            RenderSettings.fog = RenderSettings.fog && GlobalConfig.RaceFogOn;
            // Item assets are preloaded for item mode or couple races. Either condition alone is
            // enough.
            PreLoad(Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.gameMode == GameMode.Item
                || Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.raceMode == RaceMode.CoupleRace);

            ChatNoticeInstance.Instance.MultiTouch = true;
        }
        else
        {
            ResLoading.DismissLoading();
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("LOAD_PATH_ERROR"),
                MsgBoxType.OK_ONLY,
                (e) =>
                {
                    RoomData roomData = Singleton<GlobalData>.Instance.RoomDataTmp;
                    // Friend, bounty and qualifying rooms first tell the server the player left,
                    // sending the player id, then pop with 0. Every other mode pops with the
                    // default argument.
                    if (roomData.roomHallVo.raceMode == RaceMode.FriendRace
                        || roomData.roomHallVo.raceMode == RaceMode.BountyRace
                        || roomData.roomHallVo.raceMode == RaceMode.QualifyingRace)
                    {
                        RacePlayerExitRoom racePack = new RacePlayerExitRoom((uint)Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
                        NetManager.Instance.GSend(racePack.ToArray());
                        Singleton<SceneManager>.Instance.PopScene(0);
                    }
                    else
                    {
                        Singleton<SceneManager>.Instance.PopScene();
                    }
                });
            return;
        }

        // Declared null first so the lambda can refer to itself and unsubscribe. The bundle is
        // therefore freed once, on the first OnLevelLoaded after this point.
        Action unload = null;
        unload = () =>
        {
            Singleton<GlobalDelegate>.Instance.View.OnLevelLoaded -= unload;
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(FreePathAssetbundle());
        };
        Singleton<GlobalDelegate>.Instance.View.OnLevelLoaded += unload;

        //  关闭主界面光效
        if (Singleton<GlobalManager>.Instance.GlobalLight != null)
        {
            Singleton<GlobalManager>.Instance.GlobalLight.SetActive(false);
        }
        // The menu light is switched off first so UpdateGlobalLight works on the race state.
        // Release switches it back on.
        UpdateGlobalLight();
        //  LightMap
        if (RaceConfig.LightMapOn && RacePathManager.ActiveInstance != null)
        {
            LightMapSetting.SettingLightMap(RacePathManager.ActiveInstance.LightMaps);
        }
        //  光影效果
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                "ResPublicMisc/Lights",
                delegate(GameObject obj, object data)
                {
                    GameObject.Instantiate(obj);
                },
                null, false, false);


        //  中途加入游戏,地图不是一个地图，退出至大厅
        if (RacePathManager.ActiveInstance != null
            && Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.mapId != RacePathManager.ActiveInstance.MapId)
        {
            Singleton<GlobalDelegate>.Instance.View.CallDelay<int>(Singleton<SceneManager>.Instance.PopScene, 1f, 0);
        }
    }

    /// <summary>
    /// The base list has 7 entries, and item races add 22 for 29. With one progress step per asset,
    /// the loading bar gains 0.07 or 0.29 in total.
    /// </summary>
    private void PreLoad(bool itemRace)
    {
        List<string> list= new List<string>()
                {
                    RaceConfig.CrashSpark,
                        RaceConfig.SimpleN2Effect,
                        RaceConfig.DropDownEffect,
                        RaceConfig.SkidmarkPrefab,
                        "Effects/prefab/UI/dianji0004",
                        "Custom/ThroughCheckPoint/Prefab/ThroughRaceScoreRankView",
                        RaceConfig.TranslateQteEffect,
                };
        if (itemRace)
        {
            list.AddRange(new string[]
                {
                    RaceConfig.ItemCheatBox,
                        RaceConfig.ItemWaterBubble,
                        RaceConfig.ItemWaterSplash,
                        RaceConfig.ItemboxSpark,
                        RaceConfig.ItemSingleAngel,
                        RaceConfig.ItemTeamAngel,
                        RaceConfig.ItemSingleDefence,
                        RaceConfig.ItemTeamDefence,
                        RaceConfig.ItemAntiUFO,
                        RaceConfig.ItemBanana,
                        RaceConfig.ItemFog,
                        RaceConfig.ItemInkBottle,
                        RaceConfig.ItemInkEffect,
					    RaceConfig.ItemInkEffectSmallView,
                        RaceConfig.ItemMine,
                        RaceConfig.ItemEvil,
                        RaceConfig.ItemExplosion,
                        RaceConfig.ItemRocket,
                        RaceConfig.ItemUFO,
                        RaceConfig.ItemWaterBomb,
                        RaceConfig.ItemWaterFly,
                        RaceConfig.ItemBananaEffect,
                });
        }

        PreLoadResources(list.ToArray(), 0, PreLoadProgress, PreLoadFinished);
    }

    /// <summary>
    /// Loads names one at a time. Each load passes index + 1 as userData, and its callback reports
    /// progress and recurses with that index, so only one load is ever pending. Example with 2
    /// names: index 0 loads, its callback calls index 1, whose callback calls index 2. Index 2 is
    /// past the end, so finishedCallback runs. An empty array calls finishedCallback immediately.
    /// </summary>
    private void PreLoadResources(string[] names, int index, Action progressCallback, Action finishedCallback)
    {
        if (names != null && index < names.Length)
        {
            Action<UnityEngine.Object, object> callback = (UnityEngine.Object asset, object userData) =>
            {
                if (progressCallback != null)
                {
                    progressCallback();
                }
                int nextIndex = (int)userData;
                PreLoadResources(names, nextIndex, progressCallback, finishedCallback);
            };
            ResourcesLoader.AsyncLoad<UnityEngine.Object>(names[index], callback, index + 1);
        }

        if (index >= names.Length && finishedCallback != null)
        {
            finishedCallback();
        }
    }

    private void PreLoadProgress()
    {
        // Adds a fixed 0.01 per finished asset, whatever the list length.
        ResLoading.Progress += 0.01f;
    }

    private void PreLoadFinished()
    {
        D.LogWarning("PreLoad Finished at " + Time.time);
        // The coroutine runs on the shared GlobalDelegate view object.
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(loadManagers());
    }

    /// <summary>
    /// Waits for the end of the frame, then loads three prefabs strictly in sequence: the finger
    /// gesture initializer, then the race camera, then the game managers. Each load starts inside
    /// the previous one's callback, so loadPrefabs runs only after all three are instantiated.
    /// </summary>
    private IEnumerator loadManagers()
    {
        yield return new WaitForEndOfFrame();
        
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                FINGER_PLUGIN_PATH,
                (obj, userData) =>
                {
                    GameObject.Instantiate(obj);

                    UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                            "Assets/RawResources/Custom/Race/Prefabs/RaceMainCamera",
                            (cameraPrefab,userData2) => {
                                RaceCamera = GameObject.Instantiate(cameraPrefab) as GameObject;
                                RaceCamera.name = "RaceMainCamera";
                                // The camera's AudioListener is enabled explicitly when the prefab
                                // has one.
                                AudioListener audListener = RaceCamera.GetComponentInChildren<AudioListener>();
                                if (audListener != null)
                                {
                                    audListener.enabled = true;
                                }

                                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                                        RACE_PIPLELINE_MANAGER,
                                        (managerPrefab, userData3) => { 
                                            RaceGo = GameObject.Instantiate(managerPrefab) as GameObject;
                                            loadPrefabs();
                                        },
                                        null, false, false);
                            },
                            null, false, false);
                },
                null, false, false);
    }

    const string FINGER_PLUGIN_PATH = "Assets/RawResources/Custom/FingerControl/FingerGesturesInitializer";
    const string RACE_PIPLELINE_MANAGER = @"Assets/RawResources/Custom/Race/Prefabs/misc/GameManagers";

    /// <summary>
    /// Both load paths end here: the bundle path after the manager prefab, and the plain scene path
    /// directly. OnEnter refreshes audio, then listeners are notified.
    /// </summary>
    private void loadPrefabs()
    {
        OnEnter(null);

        if (OnLoadFinish != null)
        {
            OnLoadFinish();
        }
    }

    private GameObject RaceGo;
    private GameObject RaceCamera;

    //  从赛车切换到时分辨率要刷新.编辑器下无效.
    private void setResl(Resolution rel)
    {
        // The black overlay survives scene loads via DontDestroyOnLoad and starts fully opaque,
        // hiding the resolution change.
        BlackScreen tex = new GameObject("RaceBlackScreen").AddComponent<BlackScreen>();
        GameObject.DontDestroyOnLoad(tex.gameObject);
        tex.Alpha = 1;
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(setReso(tex, rel));
    }

    /// <summary>
    /// Waits one frame, switches to full screen at the given size, waits another frame, then fades
    /// out over three frames before destroying the overlay's root object.
    /// </summary>
    IEnumerator setReso(BlackScreen tex, Resolution rel)
    {
        int fadeCount = 1;
        yield return 0;
        Screen.SetResolution(rel.width, rel.height, true);
        yield return 0;
        //  恢复动画
        fadeCount = 3;
        // With fadeCount 3, alpha goes 1, 2/3, 1/3 on successive frames, then the object is
        // destroyed.
        for (int i = fadeCount; i > 0; --i)
        {
            tex.Alpha = i * 1.0f / fadeCount;
            yield return 0;
        }
        GameObject.Destroy(tex.transform.root.gameObject);
    }

    public override void OnExit ()
    {
        base.OnExit();
    }
    /// <summary>
    /// Undoes the race setup. It destroys the race path object, turns the menu light back on, and
    /// restores CarReflectScale to 4. It hides the race UI, destroys the camera and managers, and
    /// uninitialises race audio. It clears the loader caches, runs the base exit, drops load
    /// listeners and resets time scale to 1. Finally it rebuilds the cursor, 3D backgrounds and
    /// cached car and player models.
    /// </summary>
    public override void Release()
    {
        D.Log("SceneCommonRace.Release");
        ChatNoticeInstance.Instance.MultiTouch = false;
        Singleton<PerformanceLevelManager>.Instance.WaitForUIResolution = true;
        if (RacePathManager.ActiveInstance != null)
        {
            D.Log("GameObject.DestroyImmediate(RacePathManager.ActiveInstance.transform.gameObject) ##");
            GameObject.DestroyImmediate(RacePathManager.ActiveInstance.transform.gameObject);
        }
        //  接打开主界面光效
        if (Singleton<GlobalManager>.Instance.GlobalLight != null)
        {
            Singleton<GlobalManager>.Instance.GlobalLight.SetActive(true);
        }
        RaceConfig.CarReflectScale = 4;
        GameObject uiGo = CarRaceLogic.RaceManager.CurRaceMgr.loader.UIObject;
        if (null != uiGo)
        {
            uiGo.SetActive(false);
        }

        if (RaceCamera)
        {
            GameObject.DestroyImmediate(RaceCamera);
            RaceCamera = null;
        }
        if (RaceGo)
        {
            GameObject.DestroyImmediate(RaceGo);
        }
        // Cleared even when the object was already gone, so a later Release skips it.
        RaceGo = null;

        if (RaceAudioManager.ActiveInstance != null)
        {
            RaceAudioManager.ActiveInstance.UnInit();
        }

        Singleton<ResourcesManager>.Instance.ClearGenerateCache();
        ResourcesLoader.ClearCache();
        base.OnExit();
        OnLoadFinish = null;
        Time.timeScale = 1;
        UIMouse.Create();
        UI3DBgMainViewCtrl.Load3DBackMain();
        // The sub view is created hidden, and the reloaded car and player models are also hidden
        // once they arrive.
        UI3DBgSubViewCtrl.InitInstance(delegate() { UI3DBgSubViewCtrl.Instance.Visable = false; });
        PersonalShowCache.Instance.GetCarAndPlayerModel(delegate(BaseGenerate bg, CharacterGenerate cg) {
            D.Log("================== SceneCommonRace Load modelCache callback");
            PersonalShowCache.Instance.CarVisibale = false;
            PersonalShowCache.Instance.PlayerDressUpVisible = false;
        });
    }

    /// <summary>
    /// Back press pops the race scene with argument 6 and does no other cleanup here.
    /// </summary>
    public override void OnBackPress ()
    {
        Singleton<SceneManager>.Instance.PopScene (6);
        return;
    }

    /// <summary>
    /// Called from loadPrefabs at the end of loading. Unloading unused assets here frees what the
    /// menu left behind.
    /// </summary>
    public override void OnEnter (GameObject obj)
    {
        UpdateAudioState ();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Follows the background music setting: replay when on, stop when off.
    /// </summary>
    protected override void UpdateBackgroundMusic ()
    {
        if (Singleton<GlobalData>.Instance.GameSettings.backgroundMusicOn)
        {
            Singleton<GlobalManager>.Instance.ReplayBgMusic();
        }
        else
        {
            Singleton<GlobalManager>.Instance.StopBgMusic();
        }
    }
}

/// <summary>
/// 创建角色场景, 进入后拉去创建月角色UI
/// </summary>
public class SceneCreateCharactor : SceneGame
{
    public override void LoadScene (int subId = 0)
    {
        // Loads the scene at ScenePath and calls OnEnter(null) from the load callback.
        Singleton<ResourcesManager>.Instance.LoadScene(ScenePath, () => OnEnter(null), 1f, true);
    }

    // 在创建角色界面，进入设置，返回取消，需要更新背景音乐
    public override void UpdateConfig()
    {
        // Returning from settings in this scene refreshes the audio state, including background
        // music.
        UpdateAudioState();
    }
}

public class SceneDailySign : SceneGame { }

public class SceneDriveLicense : SceneGame 
{
    private UIDriveLicenseScene main;
    public override void OnEnter (GameObject obj)
    {
        base.OnEnter (obj);
    }
}
public class SceneFBLike : SceneGame { }

public class SceneFight : SceneGame { }


class SceneFriend : SceneGame
{
	/// <summary>
	/// Prefab path used by createFriendRecommendWindow.
	/// </summary>
	private static string recommendPath = "ResUIPrefabs/FriendWindow/FriendRecommendWindow";
    public static void createFriendWindow()
    {
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Friend);
    }

    // 建造简洁的好友选择界面//执行默认操作是打印被选好友的名称
    public static void createSimpleFriendWindow(Action<FriendVO> callback = null, bool bTipVisible = true)
    {
        // Only the chosen friend is passed to callback; the list type is ignored. With no
        // callback, the friend's name is logged.
        UISimpleFriendWindow.CreateSelect(true, 
            delegate(FriendListType type, FriendVO friend) 
            {
                if (callback != null)
                {
                    callback(friend);
                }
                else
                {
                    D.Log(friend.name);
                }
            }
        , bTipVisible);
    }

    public static void createFriendRecommendWindow()
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
            recommendPath,
            delegate(GameObject objIns, object extra)
            {
                GameObject obj = GameObject.Instantiate(objIns) as GameObject;

                // The new instance's scale is reset to one after instantiation.
                obj.transform.localScale = Vector3.one;
            },
            null, false, false
        );
    }
}

/// <summary>
/// 赌博场景
/// </summary>
public class SceneGamble : SceneGame 
{
    /// <summary>
    /// When new features are on, the diamond gamble focus check runs first, then the season
    /// matching check. Each blocks entry with its own message, and only then does the base check
    /// run.
    /// </summary>
    public override bool Loadable(int subId, out string msg)
    {
        if (GlobalConfig.IsOpenNewFeature)
        {
            if (!TipManager.CanDiamondGambleFocus())
            {
                msg = Singleton<UIText>.Instance.GetTextValue("FocusProgress_Gamble_Diamond");
                return false;
            }
        }


        if (Singleton<GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("MatchRaceData_Season_Matching");
            return false;
        }

        return base.Loadable(subId, out msg);
    }

    public override void UpdateConfig()
    {
        base.UpdateConfig();
        // The bottom widget is hidden after the base update, so it stays hidden in this scene.
        UIBottomWidget.Current.Visable = false;
    }
}
