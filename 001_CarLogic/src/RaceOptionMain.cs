/*
 * Drives the in-race settings panel. Show loads the prefab on first use; each call then turns it
 * on, syncs the toggles from the global game settings and remembers the current control type.
 * Toggle changes reach the nested RaceOptionUI component by method name and are written to the
 * settings at once, control changes are also saved then, so OK only runs its callback, saves and
 * hides. Close and exit restore the control type remembered at Show, undoing control changes but
 * not sound changes. The right-hand toggle is visible only in the two virtual-button modes, where
 * it picks left or right.
 */
using CarLogic;
using UnityEngine;

/// <summary>
///     设置界面。
/// </summary>
public class RaceOptionMain
{
    /// <summary>
    /// Child paths below are relative to the panel root and are looked up with Transform.Find
    /// whenever they are needed.
    /// </summary>
    private const string _prefabPath = "ResUIPrefabs/RaceScene/RaceOptionMain";
    private const string _btnOkName = "RootTween/Template/ButtonSubmit";
    private const string _btnExitRaceName = "RootTween/Template/ButtonExitRace";
    private const string _toggleGravityName = "RootTween/Content/RootTweenOperationMode/ToggleGravity";
    private const string _toggleTouchName = "RootTween/Content/RootTweenOperationMode/ToggleTouch";
    private const string _toggleVirtualkey1Name = "RootTween/Content/RootTweenOperationMode/ToggleVirtualkey1";
    private const string _toggleVirtualkey2Name = "RootTween/Content/RootTweenOperationMode/ToggleVirtualkey2";
    private const string _toggleMusiceName = "RootTween/Content/SoundSetting/ToggleMusic";
    private const string _toggleEffectName = "RootTween/Content/SoundSetting/ToggleEffect";
    private const string _toggleRightControlName = "RootTween/Content/RootTweenOperationMode/RightHandModel/ToggleRightControl";
    private const string _closeButtonName = "RootTween/CloseButton";
    private const string _btnChangeBGM = "RootTween/Content/SoundSetting/ButtonChangeBGM";
    
    /// <summary>
    /// While set, Show returns without doing anything.
    /// </summary>
    private bool _disableShow;
    /// <summary>
    /// True while the prefab is loading, so a repeated Show does not start a second load.
    /// </summary>
    private bool _isLoading;

    //UI界面
    public GameObject _raceOptionGameObject;

    private ControlType _preControlType; //记录原始的控制方式。用于点取消后进行还原。
    private static GameObject _viewInstance = null;

    public bool DisableShow
    {
        get { return _disableShow; }
        set { _disableShow = value; }
    }

    /// <summary>
    /// Looked up on every access, so it needs the panel to be loaded.
    /// </summary>
    public UIToggle RightControlToggle
    {
        get { return _raceOptionGameObject.transform.Find(_toggleRightControlName).GetComponent<UIToggle>(); }
    }

    /// <summary>
    ///     打开设置界面。
    /// </summary>
    public void Show(System.Action okCallback, System.Action exitRaceCallback = null, System.Action closeRaceCallback = null, System.Action showCallback = null)
    {
        if (_disableShow)
            return;

        // Replaced on every call, even during the load, and read only when a button is clicked, so
        // the latest callbacks are the ones used.
        OnOKAction = okCallback;
        OnExitRaceAction = exitRaceCallback;
        OnCloseAction = closeRaceCallback;


        if (null == _raceOptionGameObject)
        {
            if (!_isLoading)
            {
                _isLoading = true;
                // Only the first call's showCallback runs; a later Show made before the load ends
                // has its showCallback dropped.
                Init(delegate()
                    {
                        _isLoading = false;
                        _raceOptionGameObject.SetActive(true);
                        InitToggle();
                        if (showCallback != null)
                            showCallback();
                    });
            }
        }
        else
        {
            _raceOptionGameObject.SetActive(true);
            InitToggle();
            if (showCallback != null)
                showCallback();
        }
        // Recorded right away, even while the panel is still loading; close and exit restore it.
        _preControlType = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType;
    }

    public void Hide()
    {
        if (null != _raceOptionGameObject)
            _raceOptionGameObject.SetActive(false);
    }

    public void DoDestroy()
    {
        if (_raceOptionGameObject != null)
        {
            // Destroyed at once, so the next Show loads a fresh copy.
            UnityEngine.Object.DestroyImmediate(_raceOptionGameObject);
            _raceOptionGameObject = null;
        }
    }

    /// <summary>
    ///     加载Prefab
    /// </summary>
    private void Init(System.Action finished)
    {
        // Everything below runs in the load callback, and finished is called after the wiring.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(_prefabPath, delegate(GameObject obj, object data)
        {
            //实例化弹出面板UI
            _raceOptionGameObject = UnityEngine.Object.Instantiate(obj) as GameObject;
            if (_raceOptionGameObject != null)
            {
                // The added component hosts the toggle callbacks and points back at this object.
                var mainOption = _raceOptionGameObject.AddComponent<RaceOptionUI>();
                mainOption.RaceOption = this;

                var okButton = _raceOptionGameObject.transform.Find(_btnOkName);
                UIEventListener.Get(okButton.gameObject).onClick = OnOKClick;

                var exitRaceButton = _raceOptionGameObject.transform.Find(_btnExitRaceName);
                UIEventListener.Get(exitRaceButton.gameObject).onClick = OnExitRaceClick;

                var closeButton = _raceOptionGameObject.transform.Find(_closeButtonName);
                UIEventListener.Get(closeButton.gameObject).onClick = OnCloseClick;

                var changeBGM = _raceOptionGameObject.transform.Find(_btnChangeBGM);
                UIEventListener.Get(changeBGM.gameObject).onClick = OnButtonChangeBGMClick;

                //为toggle注册事件的回调
                RegisterToggleDelegate(_toggleGravityName, "OnControlTypeToggleClick");
                RegisterToggleDelegate(_toggleTouchName, "OnControlTypeToggleClick");
                RegisterToggleDelegate(_toggleVirtualkey1Name, "OnControlTypeToggleClick");
                RegisterToggleDelegate(_toggleVirtualkey2Name, "OnControlTypeToggleClick");
                // The right-hand toggle gets its own handler; each other group shares one handler,
                // which tells its toggles apart by object name.
                RegisterToggleDelegate(_toggleRightControlName, "OnRightHandModelClick");
                RegisterToggleDelegate(_toggleMusiceName, "OnSoundToggleClick");
                RegisterToggleDelegate(_toggleEffectName, "OnSoundToggleClick");
            }

            if (finished != null)
                finished();
        }, null, false, false);
    }

    /// <summary>
    ///     初始化Toggle的状态。
    /// </summary>

    private void InitToggle()
    {
        //控制方式初始化
        Transform toggleTransform = null;
        // Both virtual-button modes map to one toggle; the right-hand toggle then shows which hand
        // is used.
        switch (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType)
        {
            case ControlType.eTiltControl:
				
                toggleTransform = _raceOptionGameObject.transform.Find(_toggleGravityName);
                break;
            case ControlType.eScreenTouch:
                toggleTransform = _raceOptionGameObject.transform.Find(_toggleTouchName);
                break;
            case ControlType.eVirtualControlJoyStick:
                toggleTransform = _raceOptionGameObject.transform.Find(_toggleVirtualkey1Name);
                break;
			case ControlType.eVirtualControlLeftButton:
			case ControlType.eVirtualControlRightButton:
                toggleTransform = _raceOptionGameObject.transform.Find(_toggleVirtualkey2Name);
                break;
        }

        // Only when the control type matched a case; otherwise no control toggle is switched on
        // here.
        if (null != toggleTransform)
        {
            ControlType controlType = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType;
            if (controlType == ControlType.eVirtualControlLeftButton || controlType == ControlType.eVirtualControlRightButton)
                RightControlToggle.value = controlType == ControlType.eVirtualControlRightButton;
            toggleTransform.GetComponent<UIToggle>().Set(true);
            // In the two button modes the right-hand toggle is set and shown; in every other mode
            // it is hidden.
            if (controlType == ControlType.eVirtualControlLeftButton
                || controlType == ControlType.eVirtualControlRightButton)
            {
                RightControlToggle.value = controlType == ControlType.eVirtualControlRightButton;
                SetRightToggleValue(controlType == ControlType.eVirtualControlRightButton);
                SetRightControlEnable(true);
            }
            else
            {
                SetRightControlEnable(false);
            }
        }

        //音乐的开关初始化
        toggleTransform = _raceOptionGameObject.transform.Find(_toggleMusiceName);
        if (null != toggleTransform)
        {
            toggleTransform.GetComponent<UIToggle>().Set(Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicOn);
        }

        //音效的开关初始化
        toggleTransform = _raceOptionGameObject.transform.Find(_toggleEffectName);
        if (null != toggleTransform)
        {
            toggleTransform.GetComponent<UIToggle>().Set(Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectOn);
        }
    }
    /// <summary>
    ///  注册按钮的回调函数
    /// </summary>
    /// <param name="buttonName"></param>
    /// <param name="methodName"></param>
    private void RegisterRightModelButtonDelegate(string buttonName, string methodName)
    {
        RaceOptionUI mainOption = _raceOptionGameObject.GetComponent<RaceOptionUI>();
        Transform buttonTransform = _raceOptionGameObject.transform.Find(buttonName);
        Transform rightHandModelTransform = _raceOptionGameObject.transform.Find(_toggleRightControlName);
        // The click calls the named RaceOptionUI method with the right-hand toggle's transform as
        // its argument.
        EventDelegate eventDelegate = new EventDelegate(mainOption, methodName);
        eventDelegate.parameters[0] = new EventDelegate.Parameter(rightHandModelTransform, "transform");

        buttonTransform.GetComponent<UIButton>().onClick.Add(eventDelegate);
    }

    /// <summary>
    ///     注册toggle的回调函数。
    /// </summary>
    private void RegisterToggleDelegate(string toggleName, string methodName)
    {
        RaceOptionUI mainOption = _raceOptionGameObject.GetComponent<RaceOptionUI>();

        Transform toggleTransform = _raceOptionGameObject.transform.Find(toggleName);
        // The named method gets the toggle's own transform as argument, which lets one handler
        // serve several toggles.
        EventDelegate eventDelegate = new EventDelegate(mainOption, methodName);
        eventDelegate.parameters[0] = new EventDelegate.Parameter(toggleTransform, "transform");
        // A toggle missing from the prefab is skipped.
        if (null != toggleTransform)
        {
            toggleTransform.GetComponent<UIToggle>().onChange.Add(eventDelegate);
        }
    }

    public void SetRightToggleValue(bool value)
    {
        var rightModelToggleTransform = _raceOptionGameObject.transform.Find(_toggleRightControlName);
        rightModelToggleTransform.GetComponent<UIToggle>().value = value;
    }

    public void SetRightControlEnable(bool value)
    {
        var rightModelToggleTransform = _raceOptionGameObject.transform.Find(_toggleRightControlName);
        // Hidden by zero scale rather than deactivation, so the object stays active.
        rightModelToggleTransform.localScale = value ? Vector3.one : Vector3.zero;
    }


    /// <summary>
    /// Empty defaults; Show may replace them with null, so every call site checks first.
    /// </summary>
    private System.Action OnExitRaceAction = delegate() { };
    private System.Action OnOKAction = delegate() { };
    private System.Action OnCloseAction = delegate() { };

    public void OnOKClick(GameObject obj)
    {
        if (OnOKAction != null)
            OnOKAction();
        // The toggles already applied their changes; OK only saves and hides.
        Singleton<GlobalManager>.Instance.SaveLocalConfig();
        Hide();
    }

    public void OnCloseClick(GameObject obj)
    {
        if (OnCloseAction != null)
            OnCloseAction();
        // Undoes control-type changes made since Show; sound changes stay as they are.
        Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = _preControlType;
        Singleton<GlobalManager>.Instance.SaveLocalConfig();
        Hide();
    }
    public void OnButtonChangeBGMClick(GameObject gObj)
    {
        Singleton<GlobalManager>.Instance.PlayBgmRandom();
    }

    /// <summary>
    /// Unlike OK and close, this does not hide the panel.
    /// </summary>
    private void OnExitRaceClick(GameObject obj)
    {
        if (OnExitRaceAction != null)
            OnExitRaceAction();
        Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = _preControlType;
        Singleton<GlobalManager>.Instance.SaveLocalConfig();
        //清空房间信息
        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo = new RoomHallVo();
        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas = new System.Collections.Generic.List<RoomMember>();
    }

    public void HideExitRaceButton()
    {
        Transform exitRaceButton = _raceOptionGameObject.transform.Find(_btnExitRaceName);
        exitRaceButton.gameObject.SetActive(false);
    }

    public GameObject GetOkButton()
    {
        return _raceOptionGameObject.transform.Find(_btnOkName).gameObject;
    }

    public bool GetActive()
    {
        // False before the first load and after DoDestroy, as well as while hidden.
        return _raceOptionGameObject != null && GameObjectTools.GetActive(_raceOptionGameObject);
    }


    public class RaceOptionUI : MonoBehaviour
    {
        public RaceOptionMain RaceOption;
        /// <summary>
        /// Skips the first notification from the right-hand toggle, so only later changes write the
        /// control type.
        /// </summary>
        private bool _isRightHandInited = false;

        public void OnRightHandModelClick(Transform rightHandToggle)
        {
            if (!_isRightHandInited)
            {
                _isRightHandInited = true;
                return;
            }
            // The toggle picks the hand: on means right buttons, off means left.
            bool isRightHand = rightHandToggle.GetComponent<UIToggle>().value;
            Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = isRightHand ? ControlType.eVirtualControlRightButton : ControlType.eVirtualControlLeftButton;
            Singleton<GlobalManager>.Instance.SaveLocalConfig();
        }

        //控制方式Toggle的状态改变的回调函数
        private void OnControlTypeToggleClick(Transform toggleObj)
        {
            // Only a toggle turning on changes the mode; a toggle turning off is ignored.
            if (!UIToggle.current.value)
                return;

            // Hidden first, then shown again only in the Virtualkey2 case.
            RaceOption.SetRightControlEnable(false);
            // Names must match the toggle object names; an unknown name leaves the mode unchanged
            // but still saves.
            switch (toggleObj.name)
            {
                case "ToggleGravity":
                    Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = ControlType.eTiltControl;
                    break;
                case "ToggleTouch":
                    Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = ControlType.eScreenTouch;
                    break;
                case "ToggleVirtualkey1":
                    Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = ControlType.eVirtualControlJoyStick;
                    break;
                case "ToggleVirtualkey2":
                    Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType =  RaceOption.RightControlToggle.value ? ControlType.eVirtualControlRightButton : ControlType.eVirtualControlLeftButton;
                    RaceOption.SetRightControlEnable(true);
                    break;
                default:
                    break;
            }
            Singleton<GlobalManager>.Instance.SaveLocalConfig();
        }

        //声音开关状态改变的回调函数。
        void OnSoundToggleClick(Transform toggleObj)
        {
            switch (toggleObj.name)
            {
                case "ToggleMusic":
                    // Written only on a real change, so UpdateAudioState runs only when the
                    // setting differs.
                    if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicOn != toggleObj.GetComponent<UIToggle>().value)
                    {
                        Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicOn = toggleObj.GetComponent<UIToggle>().value;
                        Singleton<SceneManager>.Instance.CurrentScene.UpdateAudioState();
                    }
                    break;
                case "ToggleEffect":
                    if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectOn != toggleObj.GetComponent<UIToggle>().value)
                    {
                        // Turning effects on from off resets the volume to the default, and
                        // turning them off sets it to 0, so the volume follows the switch.
                        if (!Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectOn && toggleObj.GetComponent<UIToggle>().value)
                        {
                            Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectVolumn = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectDefaultVolumn;
                        }
                        Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectOn = toggleObj.GetComponent<UIToggle>().value;
                        if (!Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectOn)
                        {
                            Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.soundEffectVolumn = 0f;
                        }
                        Singleton<SceneManager>.Instance.CurrentScene.UpdateAudioState();
                    }
                    break;
            }
        }
    }
}
