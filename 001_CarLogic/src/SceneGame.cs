using System;
using UnityEngine;

/// <summary>
/// 场景基类: one entry of scenes_config. LoadScene loads the prefab at ScenePath (scenes from Main on
/// live in the Unity level "UIScene"), then OnEnter sets the top and bottom widgets as configured.
/// </summary>
public class SceneGame
{
    public enum GameSceneType
    {
        Scene,
        Pop,
        SubScene,
        SubPop,
    }

    public const string UI_SCENE = "UIScene";

    /// <summary>
    /// 任意场景进入完成
    /// </summary>
    public static event Action<SceneGame> OnEnterScene;

    /// <summary>
    /// UIScene关卡加载完成
    /// </summary>
    public static event Action OnUISceneLoaded;

    public SceneId Id;
    public string GId;
    public GameSceneType SceneType;
    public string ScenePath;
    public byte DestroyWeight;
    public string Title;
    public bool BackgroundVisable;
    public string BackgroundMusic;
    public bool TopWidgetGoBack;
    public bool TopWidgetMenu;
    public bool ChatMiniVisable;
    public bool ChatMiniExtraVisable;
    public bool ShortCutVisable;
    public bool PopTopWidget;
    public bool ShowLoading;

    public int subId;
    public GameObject TargetObject;

    public Action<bool> OnLoadableEvent;
    public Action<GameObject> OnEnterEvent;
    public Action<GameObject> OnCloseEvent;
    public Action OnExitEvent;
    public Action OnReleaseEvent;
    public Action OnUpdateConfigEvent;

    public bool IsScene { get { return SceneType == GameSceneType.Scene || SceneType == GameSceneType.SubScene; } }
    public bool IsPop { get { return SceneType == GameSceneType.Pop || SceneType == GameSceneType.SubPop; } }
    public bool IsSubType { get { return SceneType == GameSceneType.SubScene || SceneType == GameSceneType.SubPop; } }

    public SceneGame PreviousScene { get { return Singleton<SceneManager>.Instance.Previous(this); } }

    /// <summary>
    /// 所在的完整场景(Scene类型), 自己是Scene时为自己
    /// </summary>
    public SceneGame ParentScene { get { return Singleton<SceneManager>.Instance.Parent(this); } }

    public SceneId ParentSceneId
    {
        get
        {
            var p = ParentScene;
            return p == null ? SceneId.None : p.Id;
        }
    }

    public virtual bool Loadable(int subId, out string msg)
    {
        msg = string.Empty;
        return true;
    }

    public virtual void LoadScene(int subId = 0)
    {
        this.subId = subId;
        if (IsSubType)
        {
            OnEnter(TargetObject);
            CallEnterEvent();
            return;
        }
        var sm = Singleton<SceneManager>.Instance;
        if (Id >= SceneId.Main && (sm.IsReloadUIScene || Application.loadedLevelName != UI_SCENE))
        {
            sm.IsReloadUIScene = false;
            Singleton<ResourcesManager>.Instance.LoadScene(UI_SCENE, () =>
            {
                if (OnUISceneLoaded != null)
                    OnUISceneLoaded();
                LoadTarget();
            });
            return;
        }
        LoadTarget();
    }

    void LoadTarget()
    {
        ScenesCreator.AsyncGetScene(this, (go, data) =>
        {
            TargetObject = go;
            // Left, or covered by a full scene, while loading: dropped as OnExit or OnBreak would have.
            var sm = Singleton<SceneManager>.Instance;
            if (!sm.Exits(this) || sm.Parent(sm.CurrentScene) != ParentScene)
            {
                DropTarget();
                return;
            }
            if (go != null)
                go.SetActive(true);
            OnEnter(go);
            CallEnterEvent();
        });
    }

    protected void CallEnterEvent()
    {
        if (OnEnterEvent != null)
            OnEnterEvent(TargetObject);
        if (OnEnterScene != null)
            OnEnterScene(this);
    }

    public virtual void OnEnter(GameObject obj)
    {
        ApplyConfig();
        UpdateAudioState();
    }

    /// <summary>
    /// A full scene opened over this one takes its place on screen; pops and sub scenes do not.
    /// </summary>
    public virtual void OnBreak(SceneGame next)
    {
        if (next != null && next.SceneType == GameSceneType.Scene)
            DropTarget();
    }

    public virtual void OnExit()
    {
        // The race runs inside the UI level: what it leaves there goes with the level's next load.
        if (Id == SceneId.CommonRace)
            Singleton<SceneManager>.Instance.IsReloadUIScene = true;
        if (OnExitEvent != null)
            OnExitEvent();
        if (OnCloseEvent != null)
            OnCloseEvent(TargetObject);
        DropTarget();
    }

    public virtual void Release()
    {
        DropTarget();
        if (OnReleaseEvent != null)
            OnReleaseEvent();
    }

    public virtual void OnBackPress()
    {
        Singleton<SceneManager>.Instance.PopScene();
    }

    public virtual void UpdateConfig()
    {
        ApplyConfig();
        UpdateAudioState();
        if (OnUpdateConfigEvent != null)
            OnUpdateConfigEvent();
    }

    /// <summary>
    /// Sub scenes show an object their caller owns; weighted scenes stay hidden in the ScenesCreator
    /// cache; the rest are destroyed.
    /// </summary>
    void DropTarget()
    {
        if (IsSubType || TargetObject == null)
            return;
        if (DestroyWeight > 0)
            TargetObject.SetActive(false);
        else
            UnityEngine.Object.Destroy(TargetObject);
    }

    /// <summary>
    /// 按配置设置顶部和底部菜单
    /// </summary>
    void ApplyConfig()
    {
        if (!Singleton<SceneManager>.Instance.IsInUIScene)
            return;
        var top = UITopWidget.Current;
        if (top != null)
        {
            top.Visable = TopWidgetGoBack || TopWidgetMenu || PopTopWidget;
            top.GoBackVisable = TopWidgetGoBack;
            top.MenuVisable = TopWidgetMenu;
            if (!string.IsNullOrEmpty(Title))
                top.Title = Singleton<UIText>.Instance.GetTextValue(Title);
        }
        var bottom = UIBottomWidget.Current;
        if (bottom != null)
        {
            bottom.Visable = ChatMiniVisable || ChatMiniExtraVisable || ShortCutVisable;
            bottom.ChatMiniVisable = ChatMiniVisable;
            bottom.ChatMiniExtraVisable = ChatMiniExtraVisable;
            bottom.ShortCutVisable = ShortCutVisable;
        }
    }

    public void UpdateAudioState()
    {
        UpdateBackgroundMusic();
    }

    protected virtual void UpdateBackgroundMusic()
    {
        var gm = Singleton<GlobalManager>.Instance;
        if (!Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicOn)
            gm.StopBgMusic();
        else if (!string.IsNullOrEmpty(BackgroundMusic))
            gm.PlayBgMusicByName(BackgroundMusic);
        else
            gm.ReplayBgMusic();
    }

    /// <summary>
    /// 主界面灯光只在赛车场景外打开
    /// </summary>
    public void UpdateGlobalLight()
    {
        var light = Singleton<GlobalManager>.Instance.GlobalLight;
        if (light != null)
            light.SetActive(Id != SceneId.CommonRace);
    }

    /// <summary>
    /// The scene on top sets the widgets again, e.g. after a window over it closed.
    /// </summary>
    public static void _UpdateConfig(SceneGame pre, SceneGame cur)
    {
        var sc = cur ?? pre;
        if (sc != null)
            sc.UpdateConfig();
    }

    /// <summary>
    /// The widgets of scene gid are set as scene key configures them.
    /// </summary>
    public static void _UpdateConfig(string gid, string key)
    {
        var sm = Singleton<SceneManager>.Instance;
        var config = sm[key];
        if (config != null && sm[gid] != null)
            config.ApplyConfig();
    }
}
