/*
 * Runs one 3D background scene that lives behind the UI and persists across scene loads.
 * InitInstance loads it from a prefab asynchronously, caches it, and queues callers' callbacks
 * until the load ends; Instance then hands out the component. Show3DBackground picks a section
 * through its toggle, finds that section's camera, anchors, lights and model shower, attaches the
 * car or character models, and plays a camera transition. Enter3DView and Exit3DView switch to an
 * interactive model view by disabling the UI camera and starting the shower and finger-click
 * handler. They restore both when the shower raises its end event; Exit3DViewUnusual restores
 * everything at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI3DBgSubViewCtrl : MonoBehaviour {
    
    public GameObject NGUIPath;
    private UI3DModelShower _UI3DModelShower;
    public System.Action callbackOfExit3DView;

    /// <summary>
    /// Root transform of the instantiated prefab, set by the load callback in InitInstance and read
    /// there when the cached object is reused.
    /// </summary>
    public static Transform Transform3DBgSub
    {
        get
        {
            return tranform3DBgSub;
        }
        set
        {
            tranform3DBgSub = value;
        }
    }

    /// <summary>
    /// Queues a callback only while a load is running (inInit); at any other time the callback is
    /// dropped and never invoked.
    /// </summary>
    public static void DoFinished(System.Action finished = null)
    {
        if (inInit)
        {
            if (null == OnFinished)
            {
                OnFinished = () => { };
            }
            if (null != finished)
            {
                // Removing before adding keeps the same delegate from being queued twice if a
                // caller asks more than once.
                OnFinished -= finished;
                OnFinished += finished;
            }
        }
    }

    /// <summary>
    /// Three paths: if _instance exists, finished runs at once; if the cache already holds the
    /// object, _instance is taken from Transform3DBgSub and finished runs at once; otherwise
    /// finished is queued on OnFinished and the method returns before it runs, and the queued
    /// callbacks fire when the prefab load completes.
    /// </summary>
    public static void InitInstance(System.Action finished = null)
    {
        if (null == _instance)
        {
            GameObject temp = CacheObject.Instance().GetCacheObject(CacheType.SubBg3d);
            if (null == temp)
            {
                if (null == OnFinished)
                {
                    OnFinished = () => { };
                }
                if (null != finished)
                {
                    OnFinished -= finished;
                    OnFinished += finished;
                }
                // Only the first caller starts the load; calls made while it is running just add
                // their callbacks, so the prefab is instantiated once.
                if (false == inInit) {
                	inInit = true;
                	UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/Common/3DBgSub", (GameObject obj, object userData) =>
					{
						temp = GameObject.Instantiate(obj) as GameObject;
	                	// The component is searched in the children, so it need not be on the
	                	// prefab root that becomes Transform3DBgSub.
	                	_instance = temp.GetComponentInChildren<UI3DBgSubViewCtrl>();
	                
	                	// Keeps the background alive across scene changes; it is removed only
	                	// through OnRelease or OnApplicationQuit.
	                	GameObject.DontDestroyOnLoad(temp);
	                
	                	Transform3DBgSub = temp.transform;
	                	CacheObject.Instance().SetCacheObject(CacheType.SubBg3d, temp);
	                    // Every queued callback runs once and the delegate is then nulled; the
	                    // next InitInstance or DoFinished recreates an empty delegate before
	                    // adding to it.
	                    if (null != OnFinished)
	                    {
	                        OnFinished();
	                        OnFinished = null;
	                    }
	                    inInit = false;
					});
                }
                return;
            }
            else
            {
                // Reached when the cache holds the object but _instance was cleared, for example
                // after OnRelease.
                _instance = Transform3DBgSub.GetComponent<UI3DBgSubViewCtrl>();
            }
        }
        if (null != finished)
        {
            finished();
        }
    }
    
    /// <summary>
    /// Logs an error but still returns null when no instance exists, so callers must wait for
    /// InitInstance's callback before using it.
    /// </summary>
    public static UI3DBgSubViewCtrl Instance
    {
        get{
            if ( null == _instance ) {
                D.LogError("Call UI3DBgSubViewCtrl InitInstance First");
            }
            return _instance;
        }
    }

    private static UI3DBgSubViewCtrl _instance = null;
    private static Transform tranform3DBgSub = null;
    private static bool inInit = false;
    /// <summary>
    /// Starts as an empty lambda so invoking it with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    private static System.Action OnFinished = () => { };

    public UI3DModelShower GetCurModelShower
    {
        get
        {
            return _UI3DModelShower;
        }
    }
    
    public static bool HasInstanceValue()
    {
        return _instance != null;
    }
    
    void Awake()
    {
    }

    /// <summary>
    /// Detaches each attached model from this hierarchy before dropping the reference; destroying
    /// this object would otherwise destroy the models with it as children.
    /// </summary>
    public void Destroy()
    {
        if (generateAttach != null)
        {
            if (generateAttach.BaseObjectInstance)
            {
                generateAttach.BaseObjectInstance.transform.parent = null;
                generateAttach.BaseObjectInstance.SetActive(false);
            }
            generateAttach = null;
        }
        if (generateAttachCar != null)
        {
            if (generateAttachCar.BaseObjectInstance != null)
            {
                generateAttachCar.BaseObjectInstance.transform.parent = null;
                generateAttachCar.BaseObjectInstance.SetActive(false);
            }
            generateAttachCar = null;
        }
        if (generateAttachCharactor != null)
        {
            if (generateAttachCharactor.BaseObjectInstance != null)
            {
                generateAttachCharactor.BaseObjectInstance.transform.parent = null;
                generateAttachCharactor.BaseObjectInstance.SetActive(false);
            }
            generateAttachCharactor = null;
        }
    }
    
    void OnDestroy(){
        OnRelease();
    }
    
    /// <summary>
    /// Static so it can be called without an instance; after it clears _instance, the next
    /// InitInstance goes through the cache or a fresh load.
    /// </summary>
    public static void OnRelease(){
        D.Log("====================== UI3DBgSub OnDestory");
        if (_instance != null)
        {
            _instance.Destroy();

            if (null != _instance.gameObject)
            {
                GameObject.Destroy(_instance.gameObject);
            }

            _instance = null;
        }
    }

    /// <summary>
    /// After a reconnect an open 3D view is closed through the normal Exit3DView path.
    /// </summary>
    public static void OnResetShowerWhenReconnet()
    {
        if (UI3DBgSubViewCtrl.HasInstanceValue() && _instance.isEnter3DView)
        {
            _instance.Exit3DView();
        }
    }

    /// <summary>
    /// Set by Enter3DView and cleared by either exit; OnResetShowerWhenReconnet and
    /// Exit3DViewUnusual act only while it is true.
    /// </summary>
    private bool isEnter3DView = false;
    private Animation animCameraStand;
    private bool isLoadingModel = false;
    /// <summary>
    /// UI cameras disabled on entering the 3D view; every exit path re-enables them and clears the
    /// list.
    /// </summary>
    public List<UICamera> mCameraList = new List<UICamera>();
    
    public UIPlaySound soundEnter3DView;
    
    public Animation aniToPlayer;
    public Animation aniToCar;

    public ImageOutline outLine;
    
    /// <summary>
    /// The pauses on guild rank navigation and PvP invitations, the flag and the sound happen
    /// before the shower checks, so they hold even when the method returns early; the exits resume
    /// them under the same "3DBgSub" key.
    /// </summary>
    public void Enter3DView()
    {
        GuildDefine.PauseGoToGuildRank("3DBgSub", "3DBgSub");
        PvpInvitationAlert.Pause("3DBgSub");

        isEnter3DView = true;
        soundEnter3DView.Play();

        UI3DModelShower shower = _UI3DModelShower;
        // currentCamera is set by InitParamData, so Show3DBackground must have run before this
        // call.
        animCameraStand = currentCamera.GetComponent<Animation>();

        if (shower == null)
        {
            return;
        }
        if (shower.IsPlaying == true)
        {
            return;
        }
        
        // The main UI camera is turned off while the 3D view is open and kept in mCameraList so
        // the exits can turn it back on.
        UICamera uiCamera = Utils.GetCamera( "UI", "UIRoot");
        if ( uiCamera != null )
        {
            uiCamera.gameObject.GetComponent<Camera>().enabled = false;
            uiCamera.enabled = false;
            mCameraList.Add(uiCamera);
        }
        
        SetFingerClick(true, shower.ShowCamera);
        shower.Play();
        if (NGUIPath != null)
        {
            NGUIPath.SetActive(true);
        }

        // The standing camera animation stays disabled for the whole 3D view and is re-enabled
        // only when an exit restores the cameras.
        animCameraStand.enabled = false;
    }

    public Camera GetShowCamera()
    {
        return currentCamera;
    }
    
    /// <summary>
    /// If the shower is still playing, only the pauses and the flag are undone and the view stays
    /// as it is. Otherwise the cameras, the standing animation and the UI camera are restored
    /// later, by the handler the shower raises as OnEndAnimationEvent; callbackOfExit3DView runs
    /// right away, before that restore.
    /// </summary>
    public void Exit3DView()
    {
        GuildDefine.ResumeGoToGuildRank("3DBgSub");
        PvpInvitationAlert.Resume("3DBgSub");

        isEnter3DView = false;

        UI3DModelShower shower = _UI3DModelShower;
        if (shower == null)
        {
            return;
        }
        if (shower.IsPlaying == true)
        {
            return;
        }

        // The handler unsubscribes itself after running so a later event does not repeat the
        // restore.
        shower.OnEndAnimationEvent = () =>
        {
            foreach (var uiCamera in mCameraList)
            {
                if ( uiCamera != null )
                {
                    uiCamera.enabled = true;
                    uiCamera.GetComponent<Camera>().enabled = true;
                }
            }

            mCameraList.Clear();
            
            if (animCameraStand != null)
            {
                animCameraStand.enabled = true;
            }
            shower.OnEndAnimationEvent = null;
        };
        
        SetFingerClick(false);
        shower.Stop();
        if (NGUIPath != null)
        {
            NGUIPath.SetActive(false);
        }
        if (callbackOfExit3DView != null)
        {
            callbackOfExit3DView();
        }
    }

    /// <summary>
    /// Restores the UI cameras, camera animation and NGUIPath immediately instead of waiting for
    /// the shower's end event, and does not call shower.Stop.
    /// </summary>
    public static void Exit3DViewUnusual()
    {
        if (UI3DBgSubViewCtrl.HasInstanceValue() && _instance.isEnter3DView)
        {
            GuildDefine.ResumeGoToGuildRank("3DBgSub");
            PvpInvitationAlert.Resume("3DBgSub");

            _instance.isEnter3DView = false;

            UI3DModelShower shower = _instance._UI3DModelShower;

            // Clearing the pending end handler keeps an earlier Exit3DView from running its
            // restore a second time later.
            shower.OnEndAnimationEvent = null;
            _instance.SetFingerClick(false);
            foreach (var uiCamera in _instance.mCameraList)
            {
                if ( uiCamera != null )
                {
                    uiCamera.enabled = true;
                    uiCamera.GetComponent<Camera>().enabled = true;
                }
            }

            _instance.mCameraList.Clear();
            if (_instance.animCameraStand != null)
            {
                _instance.animCameraStand.enabled = true;
            }
            if (_instance.NGUIPath != null)
            {
                _instance.NGUIPath.SetActive(false);
            }
            if (_instance.callbackOfExit3DView != null)
            {
                _instance.callbackOfExit3DView();
            }
        }
    }

    /// <summary>
    /// Showing the background first syncs the mirror under the instance with
    /// GlobalConfig.MainSceneMirror; that child path must exist or the lookup throws before the
    /// object is activated.
    /// </summary>
    public bool Visable
    {
        get
        {
            return NGUITools.GetActive(gameObject);
        }
        set
        {
            if (value == true)
            {
                Mirror mirror = _instance.transform.Find("UIsence_main/Model/CKSC/CKSC_05").GetComponent<Mirror>();
                if (null != mirror)
                {
                    mirror.enabled = GlobalConfig.MainSceneMirror;
                }
            }
            NGUITools.SetActive(gameObject, value);
        }
    }

    /// <summary>
    /// Uses the car anchor of the section last chosen by Show3DBackground; it is null before the
    /// first call.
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
            tranCharactorAnchor.gameObject.SetActive(value);
        }
    }

    public Transform CharactorAnchor
    {
        get
        {
            return tranCharactorAnchor;
        }
    }

    /// <summary>
    /// 根据当前设备的宽高比，来调整camera的FieldOfView
    /// </summary>
    void SetFieldOfViewByAspect()
    {
        float propor1_27 = 1280 / 1024.0f;
        float propor1_33 = 1280 / 960.0f;
        float propor1_51 = 3 / 2.0f;
        float propor1_6 = 1280 / 800.0f;
        float propor1_7778 = 16 / 9.0f;

        // Example: a 2340x1080 screen gives 2.17, which passes the first test; 2048x1536 gives
        // exactly 4:3 and lands in the 4:3 branch.
        float temp_w = Screen.width;
        float temp_h = Screen.height;
        float propor = temp_w / temp_h;

        if (propor >= propor1_7778)     //16:9的屏幕		1280*720
        {
            // The four values go, in order, to the main scene, shop car, shop player and garage
            // cameras in SetFieldOfViewToCamera.
            fieldOfViewList = new List<float> { 45f, 42f, 37f, 50f };
        }
        else if (propor >= propor1_6)       //16:10的屏幕	1280*800
        {
            fieldOfViewList = new List<float> { 45f, 45f, 40f, 50f };
        }
        else if (propor >= propor1_51)      //3:2的屏幕		1280*854
        {
            fieldOfViewList = new List<float> { 45f, 48f, 42f, 52f };
        }
        else if (propor >= propor1_33)      //4:3的屏幕		1280*960
        {
            fieldOfViewList = new List<float> { 48f, 55f, 45f, 55f };
        }
        else if (propor >= propor1_27)      //5:4的屏幕		1280*1024
        {
            fieldOfViewList = new List<float> { 50f, 58f, 50f, 60f };
        }
        else								//1280*1200
        {
            fieldOfViewList = new List<float> { 50f, 55f, 50f, 60f };
        }
    }

    /// <summary>
    /// Null until SetFieldOfViewByAspect fills it.
    /// </summary>
    List<float> fieldOfViewList = null;
    
    /// <summary>
    /// 3D背景中摄像机的视野大小，（横屏的情况下）越大表示场景可以看到的范围越大，
    /// 场景中的对象也会变小。反之，则会变大
    /// </summary>
    void SetFieldOfViewToCamera()
    {
        //游戏场景  商店场景(车)   商店场景(角色)   修理场景
        Camera mainSceneCamera = transform.Find("UIsence_main/MainScene/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
        Camera shopCarCamera = transform.Find("UIsence_main/ShopCar/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
        Camera shopPlayerCamera = transform.Find("UIsence_main/ShopPlayer/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
        Camera garageSceneCamera = transform.Find("UIsence_main/GarageScene/Anchors/CameraAnchor/Camera").GetComponent<Camera>();
		
        // Indexing needs SetFieldOfViewByAspect to have run first; each of the four camera paths
        // must also exist.
        mainSceneCamera.fieldOfView = fieldOfViewList[0];
        shopCarCamera.fieldOfView = fieldOfViewList[1];
        shopPlayerCamera.fieldOfView = fieldOfViewList[2];
        garageSceneCamera.fieldOfView = fieldOfViewList[3];
		
        AddPostCameraEffect(mainSceneCamera);
        AddPostCameraEffect(shopCarCamera);
        AddPostCameraEffect(shopPlayerCamera);
        AddPostCameraEffect(garageSceneCamera);
    }

    /// <summary>
    /// 3D背景中摄像机添加特效
    /// </summary>
    void AddPostCameraEffect(Camera camera)
    {
        // Each background camera gets bloom and antialiasing through the performance effects
        // manager.
        Singleton<PerformanceEffectsManager>.Instance.AddBloomEffect(camera);
        Singleton<PerformanceEffectsManager>.Instance.AddAntialiasionEffect(camera);
    }
    
    /// <summary>
    /// Each light is switched on only when its target transform exists, and then copies that
    /// target's position and rotation; a section without a car or character anchor therefore has
    /// that light switched off.
    /// </summary>
    void InitTransformLights(Transform tLightPlayer, Transform tLightCar, Transform tPlayer, Transform tCar)
    {
        bool useCarLight = tCar != null;
        tLightCar.gameObject.SetActive(useCarLight);

        bool usePlayerLight = tPlayer != null;
        tLightPlayer.gameObject.SetActive(usePlayerLight);

        if (useCarLight)
        {
            tLightCar.position = tCar.position;
            tLightCar.eulerAngles = tCar.eulerAngles;
        }
        if (usePlayerLight)
        {
            tLightPlayer.position = tPlayer.position;
            tLightPlayer.eulerAngles = tPlayer.eulerAngles;
        }
    }

    /// <summary>
    /// Replaces the current car and moves it onto the car anchor of the section last shown, which
    /// must already be set by Show3DBackground.
    /// </summary>
    public void ShowCar(BaseGenerate generateCar = null)
    {
        if (generateCar != null)
        {
            generateAttachCar = generateCar;
            AttachCar(generateCar.BaseObjectInstance.transform, tranCarAnchor);
            SetCarAnimation(generateAttachCar);
            generateCar.BaseObjectInstance.SetActive(true);
        }
        else
        {
            D.LogError("[U3DBgSubViewCtrl] showCar Param is null");
        }
    }

    /// <summary>
    /// Detaches and hides the generic and car models and drops their references, so a later attach
    /// starts empty.
    /// </summary>
    public void RemoveCarReferenceCount()
    {
        if (generateAttach != null)
        {
            generateAttach.BaseObjectInstance.transform.parent = null;
            generateAttach.BaseObjectInstance.SetActive(false);
            generateAttach = null;
        }
        if (generateAttachCar != null)
        {
            generateAttachCar.BaseObjectInstance.transform.parent = null;
            generateAttachCar.BaseObjectInstance.SetActive(false);
            generateAttachCar = null;
        }
    }

    /// <summary>
    /// Only deactivates the car; the reference and parent stay, so Attach3DModel or ShowCar can
    /// show it again.
    /// </summary>
    public void HideCar()
    {
        if (generateAttachCar != null)
        {
            generateAttachCar.BaseObjectInstance.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike ShowCar, no car animation or finger-click setup is done for a character.
    /// </summary>
    public void ShowCharactor(BaseGenerate generateCharactor = null)
    {
        if (generateCharactor != null)
        {
            generateAttachCharactor = generateCharactor;
            AttachCharactor(generateAttachCharactor.BaseObjectInstance.transform, tranCharactorAnchor);
            generateAttachCharactor.BaseObjectInstance.SetActive(true);
        }
        else
        {
            D.LogError("[UI3dBgSubViewCtrl] ShowCharacter param is null");
        }
    }

    public void HideCharactor()
    {
        if (generateAttachCharactor != null)
        {
            generateAttachCharactor.BaseObjectInstance.SetActive(false);
        }
    }

    /// <summary>
    /// Each model is released only when both the reference and its instance exist.
    /// </summary>
    public void RemoveCharacterReference()
    {
        if (generateAttach != null && generateAttach.BaseObjectInstance != null)
        {
            generateAttach.BaseObjectInstance.transform.parent = null;
            generateAttach.BaseObjectInstance.SetActive(false);
            generateAttach = null;
        }
        if (generateAttachCharactor != null && generateAttachCharactor.BaseObjectInstance != null)
        {
            generateAttachCharactor.BaseObjectInstance.transform.parent = null;
            generateAttachCharactor.BaseObjectInstance.SetActive(false);
            generateAttachCharactor = null;
        }
    }

	private BaseGenerate generateAttach;
	/// <summary>
	/// Car and character models last set by ShowCar, ShowCharactor or Show3DBackground;
	/// Attach3DModel reattaches from them.
	/// </summary>
	private BaseGenerate generateAttachCar;
    private BaseGenerate generateAttachCharactor;
    
	private Scene3DType current3DType = Scene3DType.None;
    private UIToggle currentToggle = null;
    private Camera currentCamera = null;
    
    private Transform tranCarAnchor;
    private Transform tranCharactorAnchor;
    public Transform tranDoor;
    
	public UIToggle toggleGarageScene;
    public UIToggle toggleShopPlayer;
    public UIToggle toggleShopCar;
    public UIToggle toggleHideCarAndCharactor;

    /// <summary>
    /// 显示传入type位置的背景
    /// </summary>
    public void Show3DBackground(Scene3DType type, BaseGenerate generate = null)
    {
        // The type decides which model field is replaced and which section toggle is used; for any
        // other type toggle stays null and InitParamData fails on it.
        UIToggle toggle = null;
        current3DType = type;

        switch (current3DType)
        {
            case Scene3DType.GarageScene:
                // A null generate clears the stored car, and the attach step below is then
                // skipped.
                generateAttachCar = generate;
                toggle = toggleGarageScene;
                break;
            case Scene3DType.ShopPlayer:
                generateAttachCharactor = generate;
                toggle = toggleShopPlayer;
                break;
            case Scene3DType.ShopCar:
                generateAttachCar = generate;
                toggle = toggleShopCar;
                break;
            default:
                D.LogError("=========== 3D Background type is wrong");
                break;
        }
        // Acts on the static instance rather than this component.
        if (!GameObjectTools.GetActive(_instance.gameObject))
        {
            _instance.gameObject.SetActive(true);
        }

        // Must run before Attach3DModel, because it sets the anchors of the chosen section.
        InitParamData(toggle);

        //需要将model挂在对应的模型anchor点上
        if (generate != null)
        {
            Attach3DModel();
        }

        CameraAnimation(type);
    }

    /// <summary>
    /// Section shown last, used to choose a camera transition; ResetShowType clears it so the next
    /// show plays none.
    /// </summary>
    Scene3DType oldType = Scene3DType.None;
    Vector3 doorVecFrom, doorVecTo;
    float doorTime;

    /// <summary>
    /// Only ShopCar to ShopPlayer and ShopPlayer to ShopCar play an animation; any other pair just
    /// records the new type.
    /// </summary>
    void CameraAnimation(Scene3DType type)
    {
        // The door's current rotation becomes the start of the lerp in InvokeCameraAnchor.
        doorVecFrom = tranDoor.localEulerAngles;

        if (oldType == Scene3DType.ShopCar && type == Scene3DType.ShopPlayer)
        {
            aniToPlayer.Play("CarToActor");
        }
        else if (oldType == Scene3DType.ShopPlayer && type == Scene3DType.ShopCar)
        {
            aniToCar.Play("ActorToCar");
        }

        oldType = type;
    }

    /// <summary>
    /// Meant to run repeatedly through Invoke; each call advances the door by the frame's
    /// Time.deltaTime and cancels itself by name once doorTime reaches 1.
    /// </summary>
    void InvokeCameraAnchor()
    {
        if (doorTime >= 1.0f)
        {
            doorTime = 0.0f;

            CancelInvoke("InvokeCameraAnchor");

            return;
        }

        // Vector3.Lerp clamps t, so a step from 0.98 to 1.01 leaves the door exactly at doorVecTo;
        // the next call then sees 1.01, resets to 0 and stops.
        doorTime += Time.deltaTime * 1.0f;
        tranDoor.localEulerAngles = Vector3.Lerp(doorVecFrom, doorVecTo, doorTime);
    }

    public void ResetShowType()
    {
        oldType = Scene3DType.None;
    }
    
    /// <summary>
    /// 初始化参数
    /// </summary>
    /// <param name="toggle"></param>
    void InitParamData(UIToggle toggle)
    {
        // UIToggle.current is saved, cleared while the toggle is switched on, and restored, so
        // code reading it afterwards still sees its earlier value.
        UIToggle tempUIToggle = UIToggle.current;
        UIToggle.current = null;
        toggle.value = true;
        UIToggle.current = tempUIToggle;

        Transform tranAnchors = toggle.transform.Find("Anchors");
        // Each path below must exist under the toggle's Anchors child; Find returns null otherwise
        // and the following calls throw.
        currentCamera = tranAnchors.Find("CameraAnchor/Camera").GetComponent<Camera>();

        //一下anchor都必须是toggle的线节点，否则viewbase3dbg无法获取
        tranCarAnchor = tranAnchors.Find("CarAnchor");
        tranCharactorAnchor = tranAnchors.Find("CharactorAnchor");
        // The shower lives on the Anchors transform and is enabled each time its section is
        // chosen.
        _UI3DModelShower = tranAnchors.GetComponent<UI3DModelShower>();
        _UI3DModelShower.enabled = true;

        // Lights sit under the toggle's parent, so all sections share the same two lights.
        Transform tLightPlayer = toggle.transform.parent.Find("LightAnchor/LightPlayer");
        Transform tLightCar = toggle.transform.parent.Find("LightAnchor/LightCar");

        InitTransformLights(tLightPlayer, tLightCar, tranCharactorAnchor, tranCarAnchor);
    }

    /// <summary>
    /// Attaches whichever of the car and character exists, provided the chosen section has the
    /// matching anchor.
    /// </summary>
    void Attach3DModel()
    {
        //加载car
        if (tranCarAnchor != null && generateAttachCar != null)
        {
            AttachCar(generateAttachCar.BaseObjectInstance.transform, tranCarAnchor);
            SetCarAnimation(generateAttachCar);
        }
        if (tranCharactorAnchor != null && generateAttachCharactor != null)
        {
            AttachCharactor(generateAttachCharactor.BaseObjectInstance.transform, tranCharactorAnchor);
        }
    }

    /// <summary>
    /// Destroys every other child of the anchor so one car remains, then sets the model at the
    /// anchor's origin with unit scale and zero rotation.
    /// </summary>
    void AttachCar(Transform model, Transform anchor)
    {
        if (model != null)
        {
            // GameObject.Destroy is deferred to the end of the frame, so childCount and indices
            // stay stable during this loop.
            for (int i = 0; i < anchor.childCount; i++)
            {
                if (anchor.GetChild(i) != model)
                {
                    GameObject.Destroy(anchor.GetChild(i).gameObject);
                }
            }
            model.parent = anchor;
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            model.transform.localEulerAngles = Vector3.zero;
            CarView view = model.GetComponent<CarView>();

            //为了把方向盘上的label设置为可见
            NGUITools.SetActive(model.gameObject , true);

            // NGUITools.SetLayer puts the model and all its children on the anchor's layer.
            NGUITools.SetLayer(model.gameObject, anchor.gameObject.layer);

            if (view != null)
            {
                Utils.LoadCarLight(view);
                Utils.LoadCarRearLamp(view);
            }

        }
    }

    /// <summary>
    /// Unlike AttachCar, other children of the anchor are left in place.
    /// </summary>
    void AttachCharactor(Transform model, Transform anchor)
    {
        if (model != null)
        {
            model.parent = anchor;
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            model.transform.localEulerAngles = Vector3.zero;

            //为了把方向盘上的label设置为可见
            NGUITools.SetActive(model.gameObject, true);

            NGUITools.SetLayer(model.gameObject, anchor.gameObject.layer);
        }
    }

    /// <summary>
    /// Destroying the object triggers OnDestroy, which runs OnRelease.
    /// </summary>
    void OnApplicationQuit()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Applies Utils.ChangeCarWithPRS to the car and binds the finger-click handler to its
    /// CarAnimationController.
    /// </summary>
    private void SetCarAnimation(BaseGenerate bg)
    {
        if (bg == null)
        {
            return;
        }

        var carView = bg.BaseObjectInstance.GetComponent<CarView>();
        if (carView == null)
        {
            return;
        }

        Utils.ChangeCarWithPRS(carView);
        if (fingerClick != null)
        {
            // The click target is shown only when CarAnimationCfgVo.CanToPerson allows it for this
            // car's id.
            fingerClick.gameObject.SetActive(CarAnimationCfgVo.CanToPerson(carView.CarId));
            fingerClick.CarAnimController = carView.GetComponent<CarAnimationController>();
        }
    }

    /// <summary>
    /// Optional reference set in the inspector; every use checks it for null.
    /// </summary>
    [SerializeField]
    protected FingerColliderClick fingerClick;

    protected ITransformMover _cameraMover;

    /// <summary>
    /// Opening binds the given camera and starts the handler; closing only stops it and leaves the
    /// subscription.
    /// </summary>
    private void SetFingerClick(bool isOpen, Camera camera = null)
    {
        if (fingerClick == null)
        {
            return;
        }

        if (isOpen)
        {
            fingerClick.SetCamera(camera);
            fingerClick.Play();
            // Removing before adding keeps one subscription after repeated Enter3DView calls.
            fingerClick.AcClick -= OnCarEvolutionClick;
            fingerClick.AcClick += OnCarEvolutionClick;
        }
        else
        {
            fingerClick.Stop();
        }
    }

    /// <summary>
    /// Click handler for the car model; it does nothing without a bound animation controller.
    /// </summary>
    protected void OnCarEvolutionClick()
    {
        if (fingerClick == null)
        {
            return;
        }

        if (fingerClick.CarAnimController == null)
        {
            return;
        }

        var carAnimationCtrl = fingerClick.CarAnimController;

        if (carAnimationCtrl == null)
        {
            D.LogError("变形车动画控制器不见了");
            return;
        }

        // Clicks during a running evolution are ignored; otherwise the current IsInEvolution state
        // is passed to PlayEvolution.
        if (carAnimationCtrl.IsPlayingEvolution())
        {
            return;
        }

        carAnimationCtrl.PlayEvolution(carAnimationCtrl.IsInEvolution());
    }

    /// <summary>
    /// Prefers the component on the attached car and falls back to the one on this object; returns
    /// null if neither has it.
    /// </summary>
    public CarPartToCameraShowPos GetCameraShowPos()
    {
        CarPartToCameraShowPos t = null;
        if (generateAttachCar != null && generateAttachCar.BaseObjectInstance!=null)
        {
             t = generateAttachCar.BaseObjectInstance.GetComponent<CarPartToCameraShowPos>();
        }
        if (t == null)
        {
            return GetComponent<CarPartToCameraShowPos>();
        }
        return t;
    }

    /// <summary>
    /// Needs currentCamera from InitParamData and an Animation on it.
    /// </summary>
    public void SetCurrentCemaraEnable(bool isEnable)
    {
        currentCamera.GetComponent<Animation>().enabled = isEnable;
    }

    /// <summary>
    /// Needs an attached car and a model shower from an earlier Show3DBackground; moves the
    /// shower's camera toward the given car part.
    /// </summary>
    public void ShowCarPartAni(CarPart carPart)
    {
        var carPartToCameraShowPos = GetCameraShowPos();
        var modelTranform = generateAttachCar.BaseObjectInstance.transform;
        Utils.MoveViewToCarPart(_UI3DModelShower.ShowCamera, modelTranform, carPartToCameraShowPos, carPart);
    }
}
