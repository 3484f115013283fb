/*
 * Manages a single 3D backdrop prefab for UI screens. The prefab is loaded once on demand and kept
 * across scene loads. A show call picks one of four scene objects (main, garage, shop player, shop
 * car) by switching on its toggle, then mounts car and character models on that scene's anchors.
 * For the main scene the component loads the player's current car and outfit itself and caches
 * them, reloading only when the car id or a clothing entry changes; other scenes take a model from
 * the caller, and this component then destroys it when replaced. Entering 3D view turns off the
 * UI-layer NGUI cameras, which come back when the model shower's end animation finishes after
 * exit. A show call must run before Enter3DView, because camera, anchors and shower are only found
 * there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Glow11;
using CarRaceGlobal;

/// <summary>
/// UI 展示 3D背景
/// !!!目前此类主要是为了主界面服务，若要用于其他界面，需要重写类
/// </summary>
public class UI3DBlackground : MonoBehaviour
{
    #region Property

    /// <summary>
    /// Switched on by Enter3DView and off by Exit3DView; both check it for null, so it may stay
    /// unassigned.
    /// </summary>
    public GameObject NGUIPath;
    /// <summary>
    /// InitParamData replaces this with the UI3DModelShower on the selected scene's Anchors object,
    /// so an inspector value only matters before the first show call.
    /// </summary>
    public UI3DModelShower _UI3DModelShower;
    /// <summary>
    /// Exit3DView runs this right after starting the close animation, not when that animation ends.
    /// </summary>
    public Action callbackOfExit3DView;
    /// <summary>
    /// Enter3DView overwrites this with the Animation on currentCamera. It is disabled while in 3D
    /// view and re-enabled by the exit animation handler.
    /// </summary>
    public Animation animCameraStand;

    /// <summary>
    /// Holds the UI cameras that Enter3DView turned off. The exit handler turns each back on and
    /// then empties the list.
    /// </summary>
    public List<UICamera> mCameraList = new List<UICamera>();

    /// <summary>
    /// Copy of the clothing array the cached character was built from; NeedReloadCharactorModel
    /// compares it entry by entry. The load callback copies exactly 21 entries, so the loaded
    /// appearance array needs at least that many.
    /// </summary>
    private string[] cachePlayerAppear = new string[21];

    /// <summary>
    /// Set by GetCurrent once the prefab has loaded, and cleared by Destroy3DBackgroundForMainScene
    /// so the next request loads a fresh prefab.
    /// </summary>
    private static UI3DBlackground _Current;
    /// <summary>
    /// Set while the asynchronous main-scene load runs, so repeated Attach3DModel calls don't start
    /// a second load before both models arrive.
    /// </summary>
    private bool isLoadingModel = false;

    /// <summary>
    /// 主界面"零部件"进入按钮 或则 "车辆外形"进入按钮
    /// </summary>
    public UIPlaySound soundEnter3DView;

    #endregion

    #region Editor field

    /// <summary>
    /// Four fields of view in the order main, shop car, shop player, garage, the order
    /// SetFieldOfViewToCamera reads them.
    /// </summary>
    private List<float> fieldOfViewList;

    /// <summary>
    /// The transform of each scene toggle holds the Anchors child that InitParamData searches, and
    /// its parent holds LightAnchor.
    /// </summary>
    public UIToggle toggleMainScene;
    public UIToggle toggleGarageScene;
    public UIToggle toggleShopPlayer;
    public UIToggle toggleShopCar;

    public UIToggle toggleHideCarAndCharactor;

    #endregion

    #region SelfData

    /// <summary>
    /// 场景类型
    /// </summary>
    private Scene3DType current3DType;

    /// <summary>
    /// 当前toggle
    /// </summary>
    private UIToggle currentToggle;

    /// <summary>
    /// 当前Camera
    /// 可以通过这个获得场景里的其他物体，如留白区域
    /// </summary>
    private Camera currentCamera;

    /// <summary>
    /// generate：{0}   
    /// </summary>
    private BaseGenerate generateAttach;

    /// <summary>
    /// generate：{0,1}   
    /// </summary>
    private BaseGenerate generateAttachCar;
    /// <summary>
    /// generate：{0,1}    
    /// </summary>
    private BaseGenerate generateAttachCharactor;

    /// <summary>
    /// Found under the current scene's Anchors and null if that scene lacks the child. ShowCar,
    /// HideCar, ShowCharactor, HideCharactor and the visibility setters need them non-null.
    /// </summary>
    private Transform tranCarAnchor;
    private Transform tranCharactorAnchor;

    //主界面暂时使用缓存机制
    private BaseGenerate cacheCar;
    /// <summary>
    /// Main-scene models kept across show calls. They are destroyed only when a reload is needed or
    /// in Destroy3DBackgroundForMainScene.
    /// </summary>
    private CharacterGenerate cacheCharactor;
    /// <summary>
    /// Car id reported by the loader callback. It is zero while a load is pending, so
    /// NeedReloadCarModel asks for a reload.
    /// </summary>
    private int cacheCarId;

    #endregion

    #region 静态获得引用
    /// <summary>
    /// Hands the instance to callBack. If one already exists this happens synchronously; otherwise
    /// it happens after the asynchronous prefab load.
    /// </summary>
    public static void GetCurrent(Action<UI3DBlackground> callBack)
    {
        if (_Current == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Common/3DBackground", (obj,data) =>
            {
                var go = Instantiate(obj) as GameObject;
                // Searches children because the component may sit below the prefab root.
                // DontDestroyOnLoad is applied to the root so the whole prefab survives scene
                // changes.
                _Current = go.GetComponentInChildren<UI3DBlackground>();
                DontDestroyOnLoad(go);
                callBack(_Current);
            }, null);
        }
        else
        {
            callBack(_Current);
        }
    }
    #endregion

    #region separate logic

    /// <summary>
    /// Fields of view are computed before they are applied, because SetFieldOfViewToCamera indexes
    /// fieldOfViewList.
    /// </summary>
    private void Awake()
    {
        SetFieldOfViewByAspect();
        SetFieldOfViewToCamera();
    }
    /// <summary>
    /// Lent out by HiJackedCamera to render into a caller's RenderTexture, and taken back by
    /// ClosetHiJackedCamera.
    /// </summary>
    public Camera TagHiJackedCamera; // 劫持相机

    #region 3D视图切换

    /// <summary>
    /// The sound plays and currentCamera is read before the shower checks, so a prior show call is
    /// needed even when this method returns early. If the shower is already animating, nothing else
    /// changes.
    /// </summary>
    public void Enter3DView()
    {
        soundEnter3DView.Play();

        UI3DModelShower showModel = _UI3DModelShower;
        animCameraStand = currentCamera.GetComponent<Animation>();

        if (showModel == null)
        {
            return;
        }

        if (showModel.IsPlaying)
        {
            return;
        }

        // Camera.allCameras lists only enabled cameras. Of those, only UI-layer cameras carrying a
        // UICamera are switched off. Both the UICamera and the Camera are disabled, so NGUI input
        // and rendering both stop.
        int uiLayerIndex = LayerMask.NameToLayer("UI");
        var allcameras = Camera.allCameras;

        foreach (var camera in allcameras)
        {
            if (camera.gameObject.layer == uiLayerIndex)
            {
                UICamera uiCamera = camera.gameObject.GetComponent<UICamera>();
                if (uiCamera != null)
                {
                    uiCamera.enabled = false;
                    camera.enabled = false;

                    mCameraList.Add(uiCamera);
                }
            }
        }


        showModel.Play();
        //开启路径
        if (NGUIPath != null)
        {
            NGUIPath.SetActive(true);
        }
        //关闭呼吸相机
        animCameraStand.enabled = false;
    }

    // 退出事件--外部调用
    public void Exit3DView()
    {
        // Returns without change when there is no shower or it is still animating, mirroring
        // Enter3DView.
        UI3DModelShower showModel = _UI3DModelShower;
        if (showModel == null)
        {
            return;
        }

        if (showModel.IsPlaying)
        {
            return;
        }
        // Restoring is deferred to the shower's end-animation event, so UI cameras and the idle
        // camera animation return only after the close animation. The handler is assigned before
        // Stop is called, and it removes itself so it runs once.
        showModel.OnEndAnimationEvent = delegate
        {

            foreach (var item in mCameraList)
            {
                item.enabled = true;
                item.GetComponent<Camera>().enabled = true;
            }

            // Emptying the list lets the next Enter3DView collect a fresh set of cameras.
            mCameraList.Clear();




            if (animCameraStand != null)
            {
                animCameraStand.enabled = true;
            }


            showModel.OnEndAnimationEvent = null;
        };

        showModel.Stop();

        //关闭路径
        if (NGUIPath != null)
        {
            NGUIPath.SetActive(false);
        }

        // Runs immediately, so listeners fire before the deferred camera restore.
        if (callbackOfExit3DView != null)
        {
            callbackOfExit3DView();
        }

    }
    #endregion

    /// <summary>
    /// Shows or hides the whole backdrop object through NGUITools.
    /// </summary>
    public bool Visable
    {

        get { return NGUITools.GetActive(gameObject); }
        set { NGUITools.SetActive(gameObject, value); }
    }

    /// <summary>
    /// The getter goes through GameObjectTools; the setter needs tranCarAnchor to be set.
    /// </summary>
    public bool CarAnchorVisable
    {
        get
        {
            return GameObjectTools.GetActive(tranCarAnchor);
        }
        set
        {
            tranCarAnchor.gameObject.SetActive(value);
        }
    }

    public bool CharactorAnchorVisable
    {
        get
        {
            return GameObjectTools.GetActive(tranCharactorAnchor);
        }
        set
        {
            D.LogError("2:" + value);
            tranCharactorAnchor.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Destroys the whole backdrop and clears its caches and the instance, rather than just hiding
    /// it.
    /// </summary>
    public void OnRelease()
    {
        Destroy3DBackgroundForMainScene();
    }

    //根据屏幕比例调整Camera的Fov值
    private void SetFieldOfViewByAspect()
    {
        // Thresholds in ascending order are 1.25, 1.333, 1.5, 1.6 and 1.778. The checks run from
        // widest down, and the first threshold the aspect meets or exceeds picks the list. For
        // 1920x1080 the aspect is 1.778, which meets the 16:9 threshold and gives main 45, shop
        // car 42, shop player 37, garage 50. For 2048x1536 the aspect is 1.333, which meets 4:3
        // and gives 48, 55, 45, 55. Anything below 1.25, such as portrait, falls to the last list.
        float limitAspect1_25 = 1280.0f / 1024;
        float limitAspect4_3 = 1024.0f / 768;
        float limitAspect1_5 = 1.5f; //可能是HD机型
        float limitAspect16_10 = 1.6f;
        float limitAspect16_9 = 1280.0f / 720;

        // Width and height are stored as floats so the division is not integer; 1024/768 in
        // integers would give 1.
        float wide = Screen.width;
        float height = Screen.height;
        float aspect = wide / height;

        if (aspect >= limitAspect16_9)
        {
            fieldOfViewList = new List<float>() { 45f, 42f, 37f, 50f };
        }
        else if (aspect >= limitAspect16_10)
        {
            fieldOfViewList = new List<float>() { 45f, 45f, 40f, 50f };
        }
        else if (aspect >= limitAspect1_5)
        {
            fieldOfViewList = new List<float>() { 45f, 48f, 42f, 52f };
        }
        else if (aspect >= limitAspect4_3)
        {
            fieldOfViewList = new List<float>() { 48f, 55f, 45f, 55f };
        }
        else if (aspect >= limitAspect1_25)
        {
            fieldOfViewList = new List<float>() { 50f, 58f, 50f, 60f };
        }
        else
        {
            fieldOfViewList = new List<float>() { 50f, 55f, 50f, 60f };
        }
    }

    private void AddPostCameraEffect(Camera camera)
    {
    }
    private void AddAntialiasionEffect(Camera camera)
    {
        // Reuses an existing component or adds one, then forces the FXAA preset, so repeated calls
        // don't stack components.
        AntialiasingAsPostEffect post = camera.GetComponent<AntialiasingAsPostEffect>();
        if (post == null)
        {
            post = camera.gameObject.AddComponent<AntialiasingAsPostEffect>();
        }
        post.mode = AAMode.FXAA1PresetB;
    }
    private void AddBloomEffect(Camera camera)
    {
        // Reuses or adds the bloom component and overwrites every setting on each call.
        BloomOptimized bom = camera.GetComponent<BloomOptimized>();
        if (bom == null)
        {
            bom = camera.gameObject.AddComponent<BloomOptimized>();
        }
        bom.threshold = 0.71f;
        bom.intensity = 1f;
        bom.blurSize = 0.93f;
        bom.blurIterations = 4;
        bom.blurType = BloomOptimized.BlurType.Standard;
    }

    private void SetFieldOfViewToCamera()
    {
        // Paths are fixed under UIsence_main. If any path is renamed, Find returns null and
        // GetComponent throws a NullReferenceException.
        Camera cameraMain = transform.Find("UIsence_main/MainScene/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
        Camera cameraShopCar = transform.Find("UIsence_main/ShopCar/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
        Camera cameraShopPlayer = transform.Find("UIsence_main/ShopPlayer/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
        Camera cameraGarage = transform.Find("UIsence_main/GarageScene/Anchors/CameraAnchor/Camera").GetComponent<Camera>();

        // This assignment order gives each fieldOfViewList entry its meaning.
        cameraMain.fieldOfView = fieldOfViewList[0];
        cameraShopCar.fieldOfView = fieldOfViewList[1];
        cameraShopPlayer.fieldOfView = fieldOfViewList[2];
        cameraGarage.fieldOfView = fieldOfViewList[3];

        AddPostCameraEffect(cameraMain);
        AddPostCameraEffect(cameraShopCar);
        AddPostCameraEffect(cameraShopPlayer);
        AddPostCameraEffect(cameraGarage);
    }

    public void Show3DBackgroundForMainScene()
    {
        // The main-scene type is set first so InitParamData selects its anchors. Destory3DModel
        // removes only caller-supplied models; cached main-scene models are reused or reloaded by
        // Attach3DModel.
        current3DType = Scene3DType.MainScene;
        InitParamData();
        Destory3DModel();
        Attach3DModel();
    }
    public void ShowCar(BaseGenerate generateCar = null)
    {
        // With a model: a different previously attached car is destroyed, the new one is taken
        // over and mounted on the car anchor, and the anchor is shown. Without a model, the anchor
        // is only shown.
        if (generateCar != null)
        {
            if (generateAttachCar != null && generateAttachCar != generateCar)
            {
                generateAttachCar.OnDestory(0);
            }
            generateAttachCar = generateCar;
            AttachCar(generateCar.BaseObjectInstance.transform, tranCarAnchor);

            tranCarAnchor.gameObject.SetActive(true);
        }
        else
        {
            tranCarAnchor.gameObject.SetActive(true);
        }
    }
    public void HideCar()
    {
        tranCarAnchor.gameObject.SetActive(false);
    }
    public void ShowCharactor(BaseGenerate generateCharactor = null)
    {
        // Same flow as ShowCar for the character slot. It mounts through AttachCar, which also
        // loads lamps if the model has a CarView.
        if (generateCharactor != null)
        {
            if (generateAttachCharactor != null && generateAttachCharactor != generateCharactor)
            {
                generateAttachCharactor.OnDestory(0);
            }
            generateAttachCharactor = generateCharactor;
            AttachCar(generateAttachCharactor.BaseObjectInstance.transform, tranCharactorAnchor);

            tranCharactorAnchor.gameObject.SetActive(true);
        }
        else
        {
            tranCharactorAnchor.gameObject.SetActive(true);
        }
    }
    public void HideCharactor()
    {
        tranCharactorAnchor.gameObject.SetActive(false);
    }
    public void Destroy3DBackgroundForMainScene()
    {
        // After the object is destroyed, the cached models are destroyed and the instance is
        // cleared, so GetCurrent loads a new prefab. UnloadUnusedAssets then frees assets nothing
        // references any more.
        DestroyImmediate(gameObject);
        if (cacheCar != null)
        {
            cacheCar.OnDestory(0f);
        }
        if (cacheCharactor != null)
        {
            cacheCharactor.OnDestory(0f);
        }

        cacheCar = null;
        cacheCharactor = null;
        _Current = null;
        Resources.UnloadUnusedAssets();
    }

    public void Show3DBackground(Scene3DType type, BaseGenerate generate)
    {
        // Returns without change when the model or its instance is missing. Otherwise every
        // previously attached model is destroyed before the new one is stored.
        if (generate == null || generate.BaseObjectInstance == null)
        {
            D.LogError("3D Model is null");
            return;
        }

        Destory3DModel();
        current3DType = type;

        generateAttach = generate;
        // Garage and ShopCar treat the model as a car, and ShopPlayer treats it as a character.
        // Any other type keeps it only in generateAttach.
        switch (current3DType)
        {
            case Scene3DType.GarageScene:
                generateAttachCar = generate;
                break;
            case Scene3DType.ShopPlayer:
                generateAttachCharactor = generate;
                break;
            case Scene3DType.ShopCar:
                generateAttachCar = generate;
                break;
            default:
                D.LogError("3D Background type is wrong");
                break;
        }

        InitParamData();
        Attach3DModel();
    }

    public void Hide3DModel()
    {
        // Null-checked way to hide both anchors.
        if (tranCarAnchor != null)
        {
            tranCarAnchor.gameObject.SetActive(false);
        }
        if (tranCharactorAnchor != null)
        {
            D.LogError("1");
            tranCharactorAnchor.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 根据传入的场景类型，初始化一系列相关参数
    /// </summary>
    private void InitParamData()
    {
        //先将别的toggle开关激活的toggle给关闭，这样这里的改变不会调用指定toggle上面的函数，否则会由于Destory
        UIToggle target = null;
        // Maps the scene type to the toggle whose object holds that scene.
        switch (current3DType)
        {
            case Scene3DType.MainScene:
                target = toggleMainScene;
                break;
            case Scene3DType.GarageScene:
                target = toggleGarageScene;
                break;
            case Scene3DType.ShopPlayer:
                target = toggleShopPlayer;
                break;
            case Scene3DType.ShopCar:
                target = toggleShopCar;
                break;
            default:
                D.LogError("3D Background type is wrong");
                break;
        }

        // The previous UIToggle.current is restored afterwards, so a toggle handler that led to
        // this call still sees its own toggle.
        UIToggle backToggle = UIToggle.current;
        UIToggle.current = null;
        target.value = true;
        UIToggle.current = backToggle;

        // Each scene keeps its camera, anchors and UI3DModelShower under Anchors. The camera and
        // shower must exist; either anchor may be absent.
        Transform tanchor = target.transform.Find("Anchors");

        //放置载具
        currentCamera = tanchor.Find("CameraAnchor/Camera").GetComponent<Camera>();
        tranCarAnchor = tanchor.Find("CarAnchor");
        tranCharactorAnchor = tanchor.Find("CharactorAnchor");
        _UI3DModelShower = tanchor.GetComponent<UI3DModelShower>();
        _UI3DModelShower.enabled = true;


        // Anchors hidden by an earlier HideCar or Hide3DModel are shown again each time a scene is
        // selected.
        if (tranCarAnchor != null)
        {
            tranCarAnchor.gameObject.SetActive(true);
        }
        if (tranCharactorAnchor != null)
        {
            tranCharactorAnchor.gameObject.SetActive(true);
        }

        // Both light objects sit under the toggle's parent and must exist, because
        // InitTransformLights uses them without checks.
        Transform tLightPlayer = target.transform.parent.Find("LightAnchor/LightPlayer");
        Transform tLightCar = target.transform.parent.Find("LightAnchor/LightCar");
        InitTransformLights(tLightPlayer, tLightCar, tranCharactorAnchor, tranCarAnchor);

        // While the PVE focus tutorial is below step 3, the car anchor is hidden again right after
        // activation. This goes through the singleton, which is this object when it was obtained
        // through GetCurrent.
        if (TipManager.Instance.CurrentStep(FocusId.PVEFocus) < 3)
        {
            GetCurrent(obj =>
            {
                obj.CarAnchorVisable = false;
            });
        }

    }

    /// <summary>
    /// 初始化灯光属性（有些角度的光影效果并不好，需要美工处理）
    /// </summary>
    private void InitTransformLights(Transform tLightPlayer, Transform tLightCar, Transform tPlayer, Transform tCar)
    {
        // Each light is on only when its anchor exists, and it then copies that anchor's world
        // position and rotation, so lights follow any anchor placement.
        bool existVehicleLight = tCar != null;
        tLightCar.gameObject.SetActive(existVehicleLight);

        bool existPlayerLight = tPlayer != null;
        tLightPlayer.gameObject.SetActive(existPlayerLight);

        if (existVehicleLight)
        {
            tLightCar.position = tCar.position;
            tLightCar.eulerAngles = tCar.eulerAngles;
        }

        if (existPlayerLight)
        {
            tLightPlayer.position = tPlayer.position;
            tLightPlayer.eulerAngles = tPlayer.eulerAngles;
        }
    }
    /// <summary>
    /// 动态创建，并放置载具
    /// </summary>
    private void Attach3DModel()
    {
        // The main scene loads its own cached models; other scenes mount the models handed to
        // Show3DBackground.
        switch (current3DType)
        {
            case Scene3DType.MainScene:
                if (!isLoadingModel)
                {
                    // The flag is set before the call because the load callbacks may run later. It
                    // is cleared only when both models are done.
                    isLoadingModel = true;
                    AttachCarAndCharactor();
                }

                break;

            default:
                if (tranCarAnchor != null && generateAttachCar != null)
                {
                    AttachCar(generateAttachCar.BaseObjectInstance.transform, tranCarAnchor);
                }
                if (tranCharactorAnchor != null && generateAttachCharactor != null)
                {
                    AttachCharactor(generateAttachCharactor.BaseObjectInstance.transform, tranCharactorAnchor);
                }
                break;
        }
    }

    private void AttachCar(Transform model, Transform anchor)
    {

        // Reparenting and resetting the local position, scale and rotation put the model exactly
        // on the anchor. Copying the anchor's layer keeps it visible to that scene's camera.
        // Models with a CarView also get headlights and rear lamps loaded.
        if (model != null)
        {
            model.parent = anchor;
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            model.transform.localEulerAngles = Vector3.zero;
            CarView cc = model.GetComponent<CarView>();
            NGUITools.SetActive(model.gameObject, true);
            NGUITools.SetLayer(model.gameObject, anchor.gameObject.layer);

            if (cc != null)
            {// 车外形的展示
                Utils.LoadCarLight(cc);
                Utils.LoadCarRearLamp(cc);
            }
        }
    }

    private void AttachCharactor(Transform model, Transform anchor)
    {
        // Same placement as AttachCar without the lamp loading.
        if (model != null)
        {
            model.parent = anchor;
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            model.transform.localEulerAngles = Vector3.zero;
            NGUITools.SetActive(model.gameObject, true);
            NGUITools.SetLayer(model.gameObject, anchor.gameObject.layer);
        }
    }

    private void AttachCarAndCharactor()
    {
        LoadCarAndCharactorModel(() =>
        {
            isLoadingModel = false;
        });
    }

    private void LoadCharactorModel(Action finishCallback = null)
    {
        // The cache is reused when the instance still exists and no clothing entry changed.
        // Otherwise the old model is destroyed and a new one is requested. The callback runs
        // synchronously on reuse, or from the loader callback after a load.
        if (cacheCharactor == null || cacheCharactor.BaseObjectInstance == null || NeedReloadCharactorModel())
        {
            if (cacheCharactor != null)
            {
                cacheCharactor.OnDestory(0f);
            }
            cacheCharactor = null;
            ResourcesManager.Instance.Character(GlobalData.Instance.PlayerInfo.PlayerClothes, (cg, o) =>
            {
                var appear = o as string[];
                if (cachePlayerAppear == null)
                {
                    cachePlayerAppear = new string[21];
                }
                Array.Copy(appear, cachePlayerAppear, 21);
                cacheCharactor = cg;
                // The animation group is set on the new character according to the current scene
                // type.
                SetAnimation(cacheCharactor);
                if (finishCallback != null)
                {
                    finishCallback();
                }
            }, GlobalData.Instance.PlayerInfo.PlayerClothes, false, false);
        }
        else
        {
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
    }

    private void SetAnimation(CharacterGenerate cg)
    {
        AnimationPlayer ap = null;
        // Main, Garage and ShopCar all pick the MainScene group with false. ShopPlayer picks the
        // same group with true.
        switch (current3DType)
        {
            case Scene3DType.MainScene:
                ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
                if (ap == null)
                {
                    ap = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                }
                ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, false);
                break;
            case Scene3DType.GarageScene:
            case Scene3DType.ShopCar:
                ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
                if (ap == null)
                {
                    ap = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                }
                ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, false);
                break;
            case Scene3DType.ShopPlayer:
                ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
                if (ap == null)
                {
                    ap = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                }
                ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, true);
                break;
            default:
                D.LogError("3D Background type is wrong");
                break;
        }
    }

    /// <summary>
    /// 加载主界面3D车辆（目前禁用换车）；
    /// 换车时不再通过缓存来调用
    /// </summary>
    private void LoadCarModel(Action finishCallback = null)
    {
        // A reload happens when there is no cache, its instance is gone, or the player's current
        // car id differs from cacheCarId. cacheCarId is reset to 0 until the loader reports the
        // id, which is unboxed as an int.
        if (cacheCar == null || cacheCar.BaseObjectInstance == null || NeedReloadCarModel())
        {
            if (cacheCar != null)
            {
                cacheCar.OnDestory(0f);
            }
            cacheCar = null;
            cacheCarId = 0;

            string path = CarGenerate.GetCarPath(GlobalData.Instance.PlayerInfo.currentCar.car_id, true);

            ResourcesManager.Instance.CreatBase(path, (bg, o) =>
            {
                cacheCarId = (int)o;
                cacheCar = bg;
                // The wheels are rotated into their display pose once the car has loaded.
                CarGenerate.getInstance().RotateTheWhellForShow(cacheCar.BaseObjectInstance.transform);
                if (finishCallback != null)
                {
                    finishCallback();
                }
            }, GlobalData.Instance.PlayerInfo.currentCar.car_id, true, false, true, false, false);
        }
        else
        {
            if (finishCallback != null)
            {
                finishCallback();
            }
        }


    }

    private void LoadCarAndCharactorModel(Action finishCallBack = null)
    {
        // Bit flags: the character sets 1 and the car sets 2, and the callback fires only at 3, in
        // either order. For example, car first gives 2 and then the character gives 3. If both
        // models are cached, both callbacks run synchronously and the method finishes before
        // returning.
        byte finishFlag = 0;

        Action finishChecker = delegate
        {
            if (finishFlag == 3)
            {
                if (finishCallBack != null)
                {
                    finishCallBack();
                }
            }
        };

        LoadCharactorModel(delegate
        {
            if (tranCharactorAnchor != null)
            {
                AttachCharactor(cacheCharactor.BaseObjectInstance.transform, tranCharactorAnchor);
            }
            finishFlag |= 1;
            finishChecker();
        });

        LoadCarModel(delegate
        {
            if (tranCarAnchor != null)
            {
                AttachCar(cacheCar.BaseObjectInstance.transform, tranCarAnchor);
            }
            finishFlag |= 2;
            finishChecker();
        });

    }
    private bool NeedReloadCarModel()
    {
        // Also true for 0 after a reset, since no player car is expected to have id 0.
        return !(cacheCarId == GlobalData.Instance.PlayerInfo.currentCar.car_id);
    }
    private bool NeedReloadCharactorModel()
    {
        // Compares each current clothing entry with the cached copy by string equality. For
        // example, if only index 3 differs, it returns true at i = 3.
        if (cachePlayerAppear == null)
        {
            return true;
        }
        string[] nowAppear = GlobalData.Instance.PlayerInfo.PlayerClothes;
        for (int i = 0; i < nowAppear.Length; i++)
        {
            if (nowAppear[i] != cachePlayerAppear[i])
            {
                return true;
            }
        }
        return false;
    }

    private void Destory3DModel()
    {
        // Destroys and forgets each caller-supplied model. The cached main-scene models stay.
        if (generateAttach != null)
        {
            generateAttach.OnDestory(0);
            generateAttach = null;
        }
        if (generateAttachCar != null)
        {
            generateAttachCar.OnDestory(0);
            generateAttachCar = null;
        }
        if (generateAttachCharactor != null)
        {
            generateAttachCharactor.OnDestory(0);
            generateAttachCharactor = null;
        }
    }
    // 劫持相机
    public Camera HiJackedCamera(RenderTexture rtc)
    {
        // Activates the camera, resets its pose relative to its parent and points its output at
        // the caller's RenderTexture.
        TagHiJackedCamera.gameObject.SetActive(true);
        TagHiJackedCamera.transform.localPosition = Vector3.zero;
        TagHiJackedCamera.transform.localRotation = Quaternion.identity;
        TagHiJackedCamera.targetTexture = rtc;
        return TagHiJackedCamera;
    }

    public void ClosetHiJackedCamera()
    {
        // Deactivates the camera and clears targetTexture, so the texture is no longer referenced
        // here.
        TagHiJackedCamera.gameObject.SetActive(false);
        TagHiJackedCamera.targetTexture = null;
    }
    #endregion
}
