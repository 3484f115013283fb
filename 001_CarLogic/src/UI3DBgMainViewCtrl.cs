/*
 * Keeps a single backdrop scene alive across scene loads and shows the player's character and
 * current car on anchors inside it. Two static loaders build it asynchronously: each instantiates
 * the prefab, stores the component found in its children as _instance and marks the root
 * DontDestroyOnLoad. OnRelease tears it down again. Show fetches both models from
 * PersonalShowCache, attaches them and starts a one-shot animation only after both have arrived.
 * Enter3DView and the two exit methods switch an interactive model view on and off, sharing
 * isEnter3DView and mCameraList to hide and later restore the UI camera.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CarRaceGlobal;
using DG.Tweening;

public class UI3DBgMainViewCtrl : MonoBehaviour 
{
    /// <summary>
    /// Prefab path used only by Load3DBackMain; InitInstance passes its own full asset path
    /// instead.
    /// </summary>
    private const string main3dPath = "ResUIPrefabs/Common/3DBgMain";
    /// <summary>
    /// Multicast delegate collecting every Load3DBackMain caller while no instance exists; it is
    /// invoked once with the backdrop object and then set to null, so each callback runs once.
    /// </summary>
    private static Action<GameObject> _callBack = null;

    /// <summary>
    /// Count of Load3DBackMain loads in flight; a new load starts only when it is 0, and OnRelease
    /// forces it back to 0.
    /// </summary>
    private static int nLoadingModelNum = 0;
    /// <summary>
    /// The one live controller, assigned by whichever loader finishes and cleared only by
    /// OnRelease.
    /// </summary>
    private static UI3DBgMainViewCtrl _instance = null;

    /// <summary>
    /// Root that drag input rotates and ResetPara straightens; its parent must also hold the Night
    /// and QX_Night children that Awake looks up.
    /// </summary>
    public Transform tranAnchorParent;

    public Transform tranAnchorCar;
    /// <summary>
    /// Car currently parented under tranAnchorCar; Destroy detaches it so it is not destroyed along
    /// with the backdrop.
    /// </summary>
    private BaseGenerate refModelCar = null;

    public Transform tranAnchorPlayer;
    private CharacterGenerate refModelPlayer = null;

    public Transform tranNewYearEffect;
    private GameObject gObjGmaeNight;
    private GameObject gObjQiXiNight;
    /// <summary>
    /// True from Enter3DView until an exit method runs; reconnect handling and Exit3DViewUnusual
    /// act only while it is set.
    /// </summary>
    private bool isEnter3DView = false;

    /// <summary>
    /// Shown while the 3D view is active and hidden by both exit paths.
    /// </summary>
    public GameObject NGUIPath;
    public UI3DModelShower _UI3DModelShower;
    public UIPlaySound soundEnter3DView;

    /// <summary>
    /// Invoked by Exit3DView and Exit3DViewUnusual right away, before any deferred camera restore.
    /// </summary>
    public Action callbackOfExit3DView;

    /// <summary>
    /// Guard for Show: it is cleared only in LoadModels' completion callback, so it stays set until
    /// both models have been delivered.
    /// </summary>
    private bool isLoadingModel = false;

    /// <summary>
    /// The 21 clothing strings last applied to the loaded character, compared entry by entry in
    /// NeedReloadCharacterModel.
    /// </summary>
    private string[] cachePlayerAppear = new string[21];
    /// <summary>
    /// Car id of the last car LoadCarModel loaded; reset to 0 before a reload and compared with the
    /// player's current car id.
    /// </summary>
    private int cacheCarId = 0;

    /// <summary>
    /// Disabled while the 3D view is open and re-enabled when either exit path restores the
    /// cameras.
    /// </summary>
    public Animation animCameraStand;

    /// <summary>
    /// Click target for triggering the car's evolution animation; SetCarAnimation turns it on only
    /// for cars whose config allows it.
    /// </summary>
    [SerializeField]
    protected FingerColliderClick fingerClick;

    [SerializeField]
    protected float[] carCameraFov = new float[]{35,45};


    #region 可以开放的参数
    // 按键时的转动因子
    public float rotateFactor = 1;

    #endregion



    #region init

    /// <summary>
    /// If the instance already exists, finished runs synchronously. Otherwise it runs after the
    /// prefab is instantiated, the component is taken from its children and Init has attached the
    /// car anchor. Unlike Load3DBackMain, this path neither sets Visable nor changes the active
    /// state.
    /// </summary>
    public static void InitInstance(Action finished = null)
    {
        if (null == _instance)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/Common/3DBgMain", delegate(GameObject obj, System.Object userData)
                {
                    GameObject newObj = GameObject.Instantiate(obj) as GameObject;

                    _instance = newObj.GetComponentInChildren<UI3DBgMainViewCtrl>();
                    _instance.Init();

                    GameObject.DontDestroyOnLoad(newObj);

                    if (null != finished)
                    {
                        finished();
                    }
                });
        }
        else
        {
            if (null != finished)
            {
                finished();
            }
        }
    }

    public static UI3DBgMainViewCtrl Instance
    {
        get 
        {
            return _instance;
        }
    }

    public static bool IsLoad
    {
        get
        {
            return null != _instance;
        }
    }

    /// <summary>
    /// The callback is queued first, so every caller waits in _callBack. Without an instance, only
    /// the first caller starts a load, and later callers just wait for it. With an instance, queued
    /// callbacks run and the object's active state is set to bShow. If nothing is queued, the
    /// active state is left unchanged.
    /// </summary>
    public static void Load3DBackMain(Action<GameObject> callBack = null, bool bShow = false)
    {
        if (null != callBack)
        {
            _callBack += callBack;
        }

        if (null == _instance)
        {
            if (nLoadingModelNum == 0)
            {
                nLoadingModelNum++;

                D.Log("================== load3DBackMain start");
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(main3dPath, delegate(GameObject prefab, System.Object userData)
                {
                    D.Log("================== load3DBackMain finish");
                    // The guard keeps the counter from going negative when OnRelease has already
                    // reset it to 0 while this load was pending.
                    if (nLoadingModelNum > 0)
                    {
                        nLoadingModelNum--;
                    }
                    if (null != _instance)
                    {
                        // Another load already created the backdrop; reuse it instead of making a second one.
                        if (null != _callBack)
                        {
                            _callBack(_instance.gameObject);
                            _callBack = null;
                        }
                        return;
                    }
                    GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    if (null != go)
                    {
                        // The object is activated before Visable and Init run, then hidden again
                        // below when bShow is false, so callbacks may receive an inactive object.
                        go.transform.position = Vector3.zero;
                        go.SetActive(true);
                        _instance = go.GetComponentInChildren<UI3DBgMainViewCtrl>();
                        _instance.Visable = true;
                        _instance.Init();
                        GameObject.DontDestroyOnLoad(go);

                        if (bShow == false)
                        {
                            go.SetActive(false);
                        }


                        // Callbacks get the instantiated root here, whereas the reuse paths pass
                        // _instance.gameObject, the object carrying this component, which may be a
                        // child of that root.
                        if (null != _callBack)
                        {
                            _callBack(go);
                            _callBack = null;
                        }
                    }
                    else
                    {
                        D.LogError("[Load3DbackMain]加载失败！");
                    }
                });
            }
            else
            {
                // Only a log: the callback already joined _callBack above and runs when the
                // pending load finishes.
                D.LogError("========== 这一次还没加载完 下一次又开始了，待加载完一起回调所有的callback");
            }
        }
        else if (null != _callBack)
        {
            _callBack(_instance.gameObject);
            // The callbacks run before SetActive(bShow), so they see the previous active state.
            _instance.gameObject.SetActive(bShow);
            _callBack = null;
        }
    }

    public static bool HasInstanceValue()
    {
        return (_instance != null);
    }

    #endregion


    #region Unity MB function

    void Awake () 
    {
        // Both night objects are looked up by name under the anchor parent's parent; a missing
        // child makes Find return null and this line throw.
        gObjGmaeNight = this.tranAnchorParent.parent.Find("Night").gameObject;
        gObjQiXiNight = this.tranAnchorParent.parent.Find("QX_Night").gameObject;
	}

    /// <summary>
    /// Re-evaluated each time the backdrop is enabled: the QiXiNight setting shows both night
    /// objects; otherwise QX_Night is hidden and the regular night follows IsGameNight.
    /// </summary>
    void OnEnable()
    {
        if(GlobalConfig.Get<bool>("QiXiNight"))
        {
            gObjGmaeNight.SetActive(true);
            gObjQiXiNight.SetActive(true);
        }
        else
        {
            gObjQiXiNight.SetActive(false);
            gObjGmaeNight.SetActive(GlobalConfig.IsGameNight());
        }
    }

    /// <summary>
    /// A plain method, not a Unity message; OnRelease calls it. Each model is deactivated and
    /// unparented so destroying the backdrop hierarchy does not destroy it too, and both references
    /// are dropped.
    /// </summary>
    void Destroy()
    {
        if (null != refModelPlayer)
        {
            if (null != refModelPlayer.BaseObjectInstance)
            {
                refModelPlayer.BaseObjectInstance.SetActive(false);
                refModelPlayer.BaseObjectInstance.transform.parent = null;
            }
            refModelPlayer = null;
        }

        if (null != refModelCar)
        {
            if (null != refModelCar.BaseObjectInstance)
            {
                refModelCar.BaseObjectInstance.SetActive(false);
                refModelCar.BaseObjectInstance.transform.parent = null;
            }
            refModelCar = null;
        }
    }

    /// <summary>
    /// Destroying any instance runs the static OnRelease. When OnRelease itself caused the destroy,
    /// _instance is already null by then, so only the counter is reset.
    /// </summary>
    void OnDestroy()
    {
        OnRelease();
    }

    #endregion


    #region base function

    /// <summary>
    /// Reparents the car anchor's parent under the rotating root without changing layers, so the
    /// car turns with drag input; AttachModel also zeroes its local position, rotation and scale.
    /// </summary>
    void Init()
    {
        AttachModel(tranAnchorCar.parent, tranAnchorParent, false);
    }

    /// <summary>
    /// Callbacks still waiting in _callBack are not cleared here; they run on the next successful
    /// Load3DBackMain.
    /// </summary>
    public static void OnRelease()
    {
        nLoadingModelNum = 0;

        if (null != _instance)
        {
            D.Log("====================== UI3DBgMain OnDestory");
            _instance.Destroy();

            if (null != _instance.gameObject)
            {
                GameObject.Destroy(_instance.gameObject);
            }
            _instance = null;
        }
    }

    /// <summary>
    /// Uses the normal Exit3DView, which returns early without restoring cameras while the shower
    /// is still playing.
    /// </summary>
    public static void OnResetShowerWhenReconnet()
    {
        if (HasInstanceValue() == false)
            return ;

        if (_instance.isEnter3DView)
        {
            _instance.Exit3DView();
        }
    }

#endregion

    #region 用户操作

    /// <summary>
    /// Only yaw changes: with y at 30 and delta.x 5, the new y is 25.
    /// </summary>
    public void OnDrag3DRect(GameObject go, Vector2 delta)
    {
        Vector3 localEulerAngles = this.tranAnchorParent.localEulerAngles;
        localEulerAngles.y -= delta.x * rotateFactor;

        this.tranAnchorParent.localEulerAngles = localEulerAngles;
    }

    /// <summary>
    /// Guild-rank navigation and PVP invites are paused, the flag is set and the sound plays before
    /// the shower checks, so they happen even when the view then returns early. Past the checks,
    /// the UI camera is hidden and stored in mCameraList, finger clicks use the shower's camera,
    /// and the stand animation is stopped.
    /// </summary>
    public void Enter3DView()
    {
        GuildDefine.PauseGoToGuildRank("3DBgMain", "3DBgMain");
        PvpInvitationAlert.Pause("3DBgMain");

        isEnter3DView = true;

        soundEnter3DView.Play();

        UI3DModelShower _UI3DModelShower = this._UI3DModelShower;
        if(null == _UI3DModelShower)
        {
            return;
        }

        if(_UI3DModelShower.IsPlaying)
        {
            return;
        }

        // Both the UICamera component and its Camera are disabled; the exit paths re-enable both
        // from mCameraList.
        UICamera preCamera = Utils.GetCamera("UI", "UIRoot", 2, false);
        if(null != preCamera)
        {
            preCamera.gameObject.GetComponent<Camera>().enabled = false;
            preCamera.enabled = false;
            mCameraList.Add(preCamera);
        }

        SetFingerClick(true, _UI3DModelShower.ShowCamera);

        _UI3DModelShower.Play();

        if(null != NGUIPath)
        {
            NGUIPath.SetActive(true);
        }

        animCameraStand.enabled = false;

    }

    /// <summary>
    /// Resumes what Enter3DView paused and clears the flag at once. The camera and stand-animation
    /// restore is deferred to the shower's end-animation event after Stop, while
    /// callbackOfExit3DView fires immediately.
    /// </summary>
    public void Exit3DView()
    {
        GuildDefine.ResumeGoToGuildRank("3DBgMain");
        PvpInvitationAlert.Resume("3DBgMain");

        isEnter3DView = false;

        UI3DModelShower _UI3DModelShower = this._UI3DModelShower;
        if(null == _UI3DModelShower)
        {
            return;
        }

        if(_UI3DModelShower.IsPlaying)
        {
            return;
        }

        // The handler captures the local shower and removes itself after running, so the restore
        // happens once per exit.
        _UI3DModelShower.OnEndAnimationEvent = delegate( )
        {
            foreach(UICamera uiCamera in this.mCameraList)
            {
                if(null != uiCamera)
                {
                    uiCamera.enabled = true;
                    uiCamera.GetComponent<Camera>().enabled = true;
                }
            }
            this.mCameraList.Clear();
            
            if(null != this.animCameraStand)
            {
                this.animCameraStand.enabled = true;
            }

            _UI3DModelShower.OnEndAnimationEvent = null;
        };

        SetFingerClick(false, null);
        _UI3DModelShower.Stop();

        if(null != NGUIPath)
        {
            NGUIPath.SetActive(false);
        }

        if(null != callbackOfExit3DView)
        {
            callbackOfExit3DView();
        }
        
    }

    /// <summary>
    /// Exit path that skips the shower's stop and end animation: it restores cameras and animation
    /// immediately. It clears OnEndAnimationEvent so a restore already scheduled by Exit3DView
    /// cannot run a second time.
    /// </summary>
    public static void Exit3DViewUnusual()
    {
        if (null == _instance)
        {
            return;
        }

        if(false == _instance.isEnter3DView)
        {
            return;
        }

        GuildDefine.ResumeGoToGuildRank("3DBgMain");
        PvpInvitationAlert.Resume("3DBgMain");

        _instance.isEnter3DView = false;

        _instance.SetFingerClick(false, null);

        UI3DModelShower _UI3DModelShower =_instance._UI3DModelShower;
        _UI3DModelShower.OnEndAnimationEvent = null;

        foreach (UICamera uiCamera in _instance.mCameraList)
        {
            if (null != uiCamera)
            {
                uiCamera.enabled = true;
                uiCamera.GetComponent<Camera>().enabled = true;
            }
        }
        _instance.mCameraList.Clear();

        if (null != _instance.animCameraStand)
        {
            _instance.animCameraStand.enabled = true;
        }

        if (null != _instance.NGUIPath)
        {
            _instance.NGUIPath.SetActive(false);
        }

        if (null != _instance.callbackOfExit3DView)
        {
            _instance.callbackOfExit3DView();
        }

    }

    #endregion

    #region 属性
    /// <summary>
    /// Showing applies the mirror setting, the new-year effect and the camera FOV before
    /// activation; hiding only deactivates. The mirror lookup relies on that exact child path.
    /// </summary>
    public bool Visable
    {
        set 
        {
            if (value == true)
            {
                Mirror curScreenMirrorComponent = transform.Find("UIsence_main/ModelScene/DTBJ/DTBJ_03_taiz01").GetComponent<Mirror>();
                if (null != curScreenMirrorComponent)
                {
                    curScreenMirrorComponent.enabled = GlobalConfig.MainSceneMirror;
                }

                tranNewYearEffect.gameObject.SetActive(GlobalConfig.IsShowNewYearEffect);

                SetCameraFov();
            }

            // 设置显示或隐藏
            NGUITools.SetActive(this.gameObject, value);
        }

        get { return NGUITools.GetActive(this.gameObject); }
    }

    /// <summary>
    /// Setting does nothing when no car is attached, and reading then returns false; the same holds
    /// for VisablePlayer.
    /// </summary>
    public bool VisableCar
    {
        set { if (null != refModelCar) { refModelCar.BaseObjectInstance.SetActive(value); } }
        get { if (null != refModelCar) { return GameObjectTools.GetActive(refModelCar.BaseObjectInstance); } return false; }
    }

    public bool VisibleCarAnchor
    {
        set { tranAnchorCar.gameObject.SetActive(value); }
        get { return GameObjectTools.GetActive(tranAnchorCar.gameObject); }
    }

    public bool VisablePlayer
    {
        set { if (null != refModelPlayer) { refModelPlayer.BaseObjectInstance.SetActive(value); } }
        get { if (null != refModelPlayer) { return GameObjectTools.GetActive(refModelPlayer.BaseObjectInstance); } return false; }
    }

    #endregion

    #region 模型

    /// <summary>
    /// Attaches models supplied by the caller instead of loading them. The player gets the
    /// MainScene animation group and the car is restarted through SetCarAnimation, which also
    /// configures finger clicks.
    /// </summary>
    public void AttachModels(CharacterGenerate player, BaseGenerate carBg)
    {
        refModelPlayer = player;
        AttachModel(player.BaseObjectInstance.transform, tranAnchorPlayer, true);
        PersonalShowCache.Instance.PlayerDressUpVisible = true;
        SetAnimation(refModelPlayer);


        refModelCar = carBg;
        AttachModel(carBg.BaseObjectInstance.transform, tranAnchorCar, true);

        PersonalShowCache.Instance.CarVisibale = true;

        SetCarAnimation(refModelCar);
    }

    /// <summary>
    /// Rejects reentry while a load is pending. The completion callback adds an AnimationPlayer if
    /// needed and plays the MallScene group once, overriding nothing that LoadModels sets, since
    /// LoadModels does not call SetAnimation.
    /// </summary>
    public void Show()
    {
        if (true == isLoadingModel)
        {
            D.LogError(" ========== UI3DBgViewCtrl ERROR !!! call show function when isLoadingModel's value is true !");
            return;
        }
        isLoadingModel = true;

        ResetPara();

        LoadModels(delegate()
        {
            AnimationPlayer ap = refModelPlayer.BaseObjectInstance.GetComponent<AnimationPlayer>();

            if (null == ap)
            {
                ap = refModelPlayer.BaseObjectInstance.AddComponent<AnimationPlayer>();
            }

            if (ap != null)
            {
                ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
                ap.PlayAnimationOnce();
            }

            isLoadingModel = false;
        });
    }


    /// <summary>
    /// Each model's callback sets its own bit (0x01 player, 0x02 car), and completion fires when
    /// the flag reaches 0x03, whatever the arrival order. For example, car first gives 0x02 and
    /// nothing happens; the player then gives 0x03 and finishCallBack runs. A callback with a null
    /// model or anchor sets no bit.
    /// </summary>
    private void LoadModels(Action finishCallBack = null)
	{

        byte finishFlag = 0;
        Action finishChecker = delegate()
        {
            if (finishFlag == 0x03)
            {
                if (finishCallBack != null)
                {
                    finishCallBack();
                }
            }
        };

        // 加载角色
        PersonalShowCache.Instance.GetCurPlayerModel(delegate(CharacterGenerate player)
            {
                if (player != null && tranAnchorPlayer != null)
                {
                    refModelPlayer = player;
                    AttachModel(player.BaseObjectInstance.transform, tranAnchorPlayer, true);
                    PersonalShowCache.Instance.PlayerDressUpVisible = true;

                    finishFlag |= 0x01;
                    finishChecker();
                }
            }
        );

        // 加载赛车
        PersonalShowCache.Instance.GetCurCarModel(delegate(BaseGenerate bg, System.Object o)
            {
                if (tranAnchorCar != null && bg != null)
                {
                    refModelCar = bg;
                    AttachModel(bg.BaseObjectInstance.transform, tranAnchorCar, true);

                    PersonalShowCache.Instance.CarVisibale = true;

                    finishFlag |= 0x02;
                    finishChecker();
                }
            }
        );


	}

    /// <summary>
    /// Zeroes only the yaw that drag input changed, leaving X and Z rotation as they were.
    /// </summary>
    void ResetPara()
    {
        {
            Vector3 currentEulerAngles = tranAnchorParent.localEulerAngles;
            currentEulerAngles.y = 0;
            tranAnchorParent.localEulerAngles = currentEulerAngles;
        }
    }

    /// <summary>
    /// Reloads when there is no car, no car object, or the current car id differs from cacheCarId.
    /// The old car is released first and the cache cleared, so a failed load leaves no stale car.
    /// Otherwise it calls back at once.
    /// </summary>
    private void LoadCarModel(System.Action finishCallback = null)
    {

        if ((null == refModelCar) || 
            (null == refModelCar.BaseObjectInstance) ||
            NeedReloadCarModel())
        {
            if (null != refModelCar)
            {
                refModelCar.OnDestory(0);
            }
            refModelCar = null;
            cacheCarId = 0;

            D.Log("================ UI3DBgMainViewCtrl LoadCar start");
            string carPath = CarGenerate.GetCarPath(Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id, true);

            int nAssetId = Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id;

            CarGenerate.getInstance().LoadCar(nAssetId, true /* in case we need to exit by click the car model */, 
                delegate(BaseGenerate bg, System.Object o)
                {
                    // The loaded id comes back through the callback's user data, and the (int)
                    // unboxing requires it to be a boxed int.
                    cacheCarId = (int)o;
                    refModelCar = bg;

                    CarView cv = refModelCar.BaseObjectInstance.transform.GetComponent<CarView>();
                    if (cv != null)
                    {
                         Utils.LoadCarLight(cv);
                         Utils.LoadCarRearLamp(cv);
                    }

                    CarGenerate.getInstance().RotateTheWhellForShow(refModelCar.BaseObjectInstance.transform);

                    if (finishCallback != null)
                    {
                        finishCallback();
                    }
                },
                false, 
                -1,
                nAssetId
            ); 
        }
        else
        {
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
    }

    /// <summary>
    /// Three cases: with no character, a new one is built from the current clothes; with changed
    /// clothes, the existing ActorView swaps them in place; otherwise it finishes immediately. Each
    /// path ends with cachePlayerAppear matching what was applied.
    /// </summary>
    private void LoadCharacterModel(System.Action finishCallback = null)
    {

        if ((null == refModelPlayer) || (null == refModelPlayer.BaseObjectInstance))
        {
            if (null != refModelPlayer)
            {
                refModelPlayer.OnDestory(0);
            }
            refModelPlayer = null;

            D.Log("================ UI3DBgMainViewCtrl Load Character start");
            // 如果还没显示说明刚刚进入
            Singleton<ResourcesManager>.Instance.Character(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, delegate(CharacterGenerate cg, System.Object o)
                {
                    D.Log("================ UI3DBgMainViewCtrl Load Character finish");
                    string[] paramsChache = o as string[];
                    if (null == cachePlayerAppear)
                    {
                        cachePlayerAppear = new string[21];
                    }
                    
                    // Copies exactly 21 entries, so the user data must be a string array of at
                    // least that length.
                    Array.Copy(paramsChache, cachePlayerAppear, 21);
                    
                    refModelPlayer = cg;

                    SetAnimation(refModelPlayer);

                    if (finishCallback != null)
                    {
                        finishCallback();
                    }
                }, Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes
            );
        }
        else if (NeedReloadCharacterModel())
        {
            D.Log("================ UI3DBgMainViewCtrl change Character clothes start");
            ActorView actorView = refModelPlayer.BaseObjectInstance.GetComponent<ActorView>();
            actorView.ResetClothes(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, false, delegate()
                {
                    D.Log("================ UI3DBgMainViewCtrl change Character clothes finish");

                    if (null == cachePlayerAppear)
                    {
                        cachePlayerAppear = new string[21];
                    }

                    Array.Copy(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, cachePlayerAppear, 21);

                    if (finishCallback != null)
                    {
                        finishCallback();
                    }
                }
            );
        }
        else
        {
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
    }

    /// <summary>
    /// With the cache reset to 0 and a current car id of 1005, this returns true and a reload
    /// follows.
    /// </summary>
    private bool NeedReloadCarModel()
    {
        return !(cacheCarId == Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id);
    }

    /// <summary>
    /// A null cache counts as changed. Otherwise the current clothes are compared by string value
    /// at each index up to their own length, which relies on them having no more than the cache's
    /// 21 entries.
    /// </summary>
    private bool NeedReloadCharacterModel()
    {
        if (null == cachePlayerAppear)
        {
            return true;
        }

        string[] playerClothes = Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes;
        for (int i = 0; i < playerClothes.Length; ++i)
        {
            if (playerClothes[i] != cachePlayerAppear[i])
                return true;
        }

        return false;
    }

    /// <summary>
    /// Ensures an AnimationPlayer exists and selects the MainScene group without starting playback.
    /// </summary>
    private void SetAnimation(CharacterGenerate cg)
    {
        AnimationPlayer ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
        if (null == ap)
        {
            ap = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene);
    }

    /// <summary>
    /// Parents the model, resets its local transform and activates it. The anchor's layer is copied
    /// only when isSetSameLayer is true; Init passes false.
    /// </summary>
    private void AttachModel(Transform model, Transform anchor, bool isSetSameLayer=true)
    {
        if (null != model)
        {
            model.parent = anchor;
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            model.transform.localEulerAngles = Vector3.zero;
            NGUITools.SetActive(model.gameObject, true);
            if (isSetSameLayer == true)
            {
                NGUITools.SetLayer(model.gameObject, anchor.gameObject.layer);
            }
        }
    }

    #endregion

    /// <summary>
    /// Destroying here leads to OnDestroy and so to OnRelease, clearing the static state on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Toggling the car's object off and on makes Unity rerun OnDisable and OnEnable on its
    /// components. Finger clicks stay active only when the car's config allows transforming, and
    /// they drive that car's CarAnimationController.
    /// </summary>
    void SetCarAnimation(BaseGenerate bg)
    {
        if (bg == null)
            return;

        CarView view = bg.BaseObjectInstance.GetComponent<CarView>();
        if (view == null)
            return;

        view.gameObject.SetActive(false);
        view.gameObject.SetActive(true);

        Utils.ChangeCarWithPRS(view, 1);

        if (fingerClick != null)
        {
            fingerClick.gameObject.SetActive(CarAnimationCfgVo.CanToPerson(view.CarId));
            fingerClick.CarAnimController = view.GetComponent<CarAnimationController>();
        }
    }

    /// <summary>
    /// A car that can transform gets carCameraFov[1] (45 by default), and any other car gets
    /// carCameraFov[0] (35).
    /// </summary>
    void SetCameraFov()
    {
        bool canAnimate = CarAnimationCfgVo.CanToPerson(Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id);

        if (this._UI3DModelShower != null &&
            this._UI3DModelShower.ShowCamera != null)
            this._UI3DModelShower.ShowCamera.fieldOfView = carCameraFov[canAnimate ? 1 : 0];
    }

    #region FingerClick

    /// <summary>
    /// Opening removes the handler before adding it, so repeated opens never register it twice.
    /// Closing only stops the component and leaves the handler attached.
    /// </summary>
    void SetFingerClick(bool isOpen, Camera camera = null)
    {
        if (fingerClick == null)
            return;

        if (isOpen)
        {
            fingerClick.SetCamera(camera);
            fingerClick.Play();
            fingerClick.AcClick -= OnCarEvolutionClick;
            fingerClick.AcClick += OnCarEvolutionClick;
        }
        else
            fingerClick.Stop();
    }

    /// <summary>
    /// Clicks are ignored while an evolution is playing; otherwise the current IsInEvolution state
    /// is passed to PlayEvolution.
    /// </summary>
    protected void OnCarEvolutionClick()
    {
        if (fingerClick == null)
            return;

        if (fingerClick.CarAnimController == null)
            return;

        CarAnimationController animCtrl = fingerClick.CarAnimController;
        if (animCtrl == null)
        {
            D.LogError("变形车动画控制器不见了");
            return;
        }

        if (animCtrl.IsPlayingEvolution())
            return;

        animCtrl.PlayEvolution(animCtrl.IsInEvolution());
    }

    #endregion

    // 镜头缓存列表
    public List<UICamera> mCameraList = new List<UICamera>();
}
