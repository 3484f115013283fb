/*
 * The lovers scene, which also acts as the static entry point for the lovers global popup.
 * EnterLoversScene requests the space info that LoversViewModel.ResponseSpaceInfo later turns into
 * a pushed scene. CanGlobalShowLoversView gates every global popup, and LoverGlobalShow loads the
 * popup prefab on first use and reuses it afterward. Pause and Resume switch that gate off and on
 * through a named lock.
 */
using UnityEngine;

public class SceneLovers : SceneGame
{
    public SceneLovers()
    {

        // 重置监听者
        Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.Global_Ring_Hide, Singleton<LoversViewModel>.Instance.OnReceiveSuperRingCloseEvent);
        // Handlers are removed before being added, so constructing the scene again does not stack
        // duplicate handlers on the shared view model singleton.
        Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener<ChatSpeakerMsgDefine>(EventSpace.EventConstant.Global_Ring_Show, Singleton<LoversViewModel>.Instance.OnReceiveSuperRingShowEvent);

        Singleton<EventSpace.EventDispatcher>.Instance.AddEventListener(EventSpace.EventConstant.Global_Ring_Hide, Singleton<LoversViewModel>.Instance.OnReceiveSuperRingCloseEvent);
        Singleton<EventSpace.EventDispatcher>.Instance.AddEventListener<ChatSpeakerMsgDefine>(EventSpace.EventConstant.Global_Ring_Show, Singleton<LoversViewModel>.Instance.OnReceiveSuperRingShowEvent);
    }

    /// <summary>
    /// A non-zero masterId means the next entry should open another player's space, identified by
    /// masterId and zoneId. EnterLoversScene uses these values once and then resets them.
    /// </summary>
    public static int masterId = 0;
    public static int zoneId = -1;

    public static LoversGlobalShowViewCtrl loversGLVC;
    public static LoversGloablShowData loversGlobalData;

    public override bool Loadable(int subId, out string msg)
    {
        msg = string.Empty;

        // With the new-feature flag off, the system-open check is skipped and the scene always
        // loads.
        if (!GlobalConfig.IsOpenNewFeature)
        {
            return true;
        }

        if (TipManager.IsSystemOpen(SystemLimitType.Lovers, out msg) != true)
            return false;
        else
            return true;
    }

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
    }

    public static void EnterLoversScene() //进入主界面时，先获取空间信息
    {
        int pid = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        var serverId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId; // zoneId;

        // 好友列表进入
        if (SceneLovers.masterId != 0)
        {
            // Switches the request to the friend's player id and zone, then resets both fields so
            // the next entry falls back to the local player.
            pid = SceneLovers.masterId;
            serverId = SceneLovers.zoneId;// 1 对方的serverId
            SceneLovers.masterId = 0;// 2 重置对方pid
            SceneLovers.zoneId = -1;
        }

        // The loading overlay is dismissed by ResponseSpaceInfo. If no response arrives within the
        // timeout, this callback dismisses it and shows a toast.
        Loading.ShowSimple(8, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText("服务器协议没返回", 2, ToastMark.correct);
        });
        LoversSender.RequestSpaceInfo(pid, serverId);
    }

    private const string prefabPath = "ResUIPrefabs/Lovers/LoversGlobalShow";
    public static void LoverGlobalShow()
    {
        if (loversGLVC == null)
        {
            // On first use the prefab is loaded asynchronously, and loversGLVC stays null until
            // GlobalLoversShowLoaded instantiates it.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(prefabPath, GlobalLoversShowLoaded);
        }
        else
        {
            // Turning the existing popup off and then on again triggers Unity's OnDisable and
            // OnEnable, so the reused view runs its enable path again with the new data.
            loversGLVC.gameObject.SetActive(false);
            loversGLVC.gameObject.SetActive(true);
        }
    }

    // Global：关闭【超级戒指】界面
    public static void CloseSuperRingView()
    {
        if (loversGLVC != null)
            loversGLVC.OnCloseSuperRingView();
    }

    //加载 情侣界面
    private static void GlobalLoversShowLoaded(GameObject obj, object data)
    {
        var go = GameObject.Instantiate(obj);
        loversGLVC = go.transform.GetComponent<LoversGlobalShowViewCtrl>();
    }

    //按场景判断，走globalshow逻辑
    static bool pauseGlobalLovers = false;
    public static bool CanGlobalShowLoversView()
    {
        // While paused, every global popup is refused, and a debug toast reports it.
        if (pauseGlobalLovers)
        {
            Toast.Debug("[提醒] 收到结婚邀请, 但当前结婚邀请弹窗被暂停~");
            return false;
        }

        SceneGame scene = Singleton<SceneManager>.Instance.CurrentScene;//当前场景//派对模式或单人模式
        var parentScene = Singleton<SceneManager>.Instance.CurrentScene.ParentScene;
        // Without a parent scene there is no scene id to check, so showing is refused.
        if (parentScene == null)
        {
            D.LogError("============= scene is null !!!!");
            return false;
        }

        // The popup is blocked while a focus run is active and in each listed scene. For PvP it is
        // blocked only when subId is 6.
        SceneId sceneId = parentScene.Id;
        int subId = parentScene.subId;

        // 比赛中 or 大厅
        if (TipManager.IsRuningFocus() || sceneId == SceneId.CommonRace || (sceneId == SceneId.Pvp && subId == 6)
            || sceneId == SceneId.Cops || sceneId == SceneId.Recharge || sceneId == SceneId.Roulette || sceneId == SceneId.Gamble
            || sceneId == SceneId.SeasonRoom || sceneId == SceneId.TheLoveOfCupid)
        {
            return false;
        }

        return true;
    }

    public static void Pause(string fromSceneName)
    {
        pauseGlobalLovers = true;
        // Pause sets the flag at once and hands OnResume to the lock named "结婚邀请" as the callback
        // for when it is unlocked.
        var locker = OpenClosePairing.Create("结婚邀请");
        locker.Lock(fromSceneName, OnResume);
    }

    public static void Resume(string fromSceneName)
    {
        // Resume only unlocks for this scene name; the flag is cleared through the OnResume
        // callback that Pause registered.
        var locker = OpenClosePairing.Create("结婚邀请");
        locker.Unlock(fromSceneName);
    }

    private static void OnResume()
    {
        pauseGlobalLovers = false;
    }
}
