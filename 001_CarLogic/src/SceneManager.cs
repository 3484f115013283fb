/*
 * Keeps the game's UI scenes as a stack in a linked list, with the top entry mirrored in
 * CurrentScene, and builds the catalogue of scene objects from the XML scene config at Init.
 * PushScene lays a scene over the current one, ReplaceScene swaps the top, SetScene clears the
 * stack down to one scene, PopScene removes the top and reveals the one below, and AutoPush
 * chooses among these by the kinds of scene involved. Each move first checks the target's
 * Loadable, then calls hooks such as OnBreak, OnExit and Release on the scenes it leaves, and then
 * loads the new top. Assigning CurrentScene raises static change events when the scene id changes.
 */
using CarLogic;
using CarRaceGlobal;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security;
using Mono.Xml;

public partial class SceneManager : Singleton<SceneManager>, IInit
{
    /// <summary>
    /// Backing field for CurrentScene. It normally equals the last node of scenes, but SetScene
    /// sets it to null before rebuilding the stack.
    /// </summary>
    SceneGame current;
    public bool IsReloadUIScene { get; set; }

    /// <summary>
    /// True only when a current scene exists, its id is at or past Main, it is not
    /// CommonRace, and the loaded Unity level is named "UIScene".
    /// </summary>
    public bool IsInUIScene
    {
        get
        {
            var nowScene = Singleton<SceneManager>.Instance.CurrentScene;
            if (nowScene == null)
            {
                return false;
            }

            D.Log("isLoading = " + Application.isLoadingLevel + "\t LevelName = " + Application.loadedLevelName);
            return nowScene.Id >= SceneId.Main && nowScene.Id != SceneId.CommonRace && Application.loadedLevelName == "UIScene";
        }
    }

    public SceneGame CurrentScene
    {
        get
        {
            return current;
        }
        // Every non-null assignment passes the scene id to LoggerWritter. Events fire only for a
        // non-null scene whose id differs from the previous one, so assigning null raises nothing.
        // Moving between two sub scenes, which share SceneId.SceneSub, also raises nothing.
        private set
        {
            var last = current;
            current = value;

            if (current != null)
            {
                LoggerWritter.SetSceneId(current.Id);
            }

            if (current != null)
            {
                if (last == null || last.Id != value.Id)
                {
                    if (OnChange != null)
                        OnChange(last, current);
                    // OnChange is raised first. A scene may then raise OnChangeToScene,
                    // OnChangeToPop, both or neither, depending on its IsScene and IsPop flags.
                    if (current.IsScene)
                        if (OnChangeToScene != null)
                            OnChangeToScene(current);
                    if (current.IsPop)
                        if (OnChangeToPop != null)
                            OnChangeToPop(current);
                }
            }
        }
    }

    public static event Action<SceneGame, SceneGame> OnChange;
    public static event Action<SceneGame> OnChangeToScene;
    public static event Action<SceneGame> OnChangeToPop;

    /// <summary>
    /// Must run before any scene is looked up, because dictScenes is empty until the config is
    /// parsed. The back-key listener added here is removed when the global view is released.
    /// </summary>
    public void Init()
    {
        D.Log("Scene init");

        Singleton<GlobalDelegate>.Instance.AddBackKeyListener(onBackPress);

        Singleton<GlobalDelegate>.Instance.View.OnRelease += () =>
        {
            Singleton<GlobalDelegate>.Instance.RemoveBackKeyListener(onBackPress);
        };

        ParsingScenesConfig();
    }

    /// <summary>
    /// Each child element of the XML root becomes one SceneGame keyed by its id attribute.
    /// Attributes is a Hashtable, so a missing attribute reads as null and the following ToString
    /// throws; only SceneName is optional.
    /// </summary>
    private void ParsingScenesConfig()
    {
        if (string.IsNullOrEmpty(GlobalDefines.SceneConfigContent))
        {
            D.LogError("场景配置文件加载失败");
            return;
        }

        // Entries are built into a temporary dictionary and swapped in at the end, so an exception
        // part way through leaves the previous catalogue in place.
        var tempDictScenes = new Dictionary<string, SceneGame>();

        var parser = new SecurityParser();
        parser.LoadXml(GlobalDefines.SceneConfigContent);
        var root = parser.ToXml();

        var idType = typeof(SceneId);
        var typeType = typeof(SceneGame.GameSceneType);
        foreach (SecurityElement cs in root.Children)
        {
            var table = cs.Attributes;
            var stype = (SceneGame.GameSceneType)Enum.Parse(typeType, table["GameSceneType"].ToString());
            object o = null;
            SceneGame g = null;
            var sid = table["id"].ToString();
            // Full scenes and pops are created by reflection from the class named Scene plus the
            // id; for example, id PersonInfo creates ScenePersonInfo. The id must also parse as a
            // SceneId. If no class has that name, Type.GetType returns null and CreateInstance
            // throws.
            if (stype == SceneGame.GameSceneType.Scene || stype == SceneGame.GameSceneType.Pop)
            {
                o = Activator.CreateInstance(Type.GetType("Scene" + sid.ToString()));
                g = o as SceneGame;
                g.Id = (SceneId)Enum.Parse(idType, sid);
            }
            else if (stype == SceneGame.GameSceneType.SubScene)
            {
                // Sub scenes and sub pops are plain SceneGame objects sharing the Id SceneSub or
                // PopSub, so only their GId tells them apart.
                g = new SceneGame();
                g.Id = SceneId.SceneSub;
            }
            else if (stype == SceneGame.GameSceneType.SubPop)
            {
                g = new SceneGame();
                g.Id = SceneId.PopSub;
            }
            else
            {
                throw new System.NotImplementedException("未实现的类型");
            }

            g.GId = sid;
            g.SceneType = stype;
            g.ScenePath = table["path"].ToString();
            // byte.Parse throws for non-numeric text or values outside 0 to 255.
            g.DestroyWeight = byte.Parse(table["DestroyWeight"].ToString());
            if (table.ContainsKey("SceneName"))
            {
                g.Title = table["SceneName"].ToString();
            }
            g.BackgroundVisable = table["Background"].ToString().ConvertStringToBool();
            g.BackgroundMusic = table["BackgroundMusic"].ToString();
            g.TopWidgetGoBack = table["TopWidgetGoBack"].ToString().ConvertStringToBool();
            g.TopWidgetMenu = table["TopWidgetMenu"].ToString().ConvertStringToBool();
            g.ChatMiniVisable = table["BottomWidgetChat"].ToString().ConvertStringToBool();
            g.ChatMiniExtraVisable = table["BottomWidgetQChat"].ToString().ConvertStringToBool();
            g.ShortCutVisable = table["BottomWidgetJump"].ToString().ConvertStringToBool();
            g.PopTopWidget = table["PopTopWidget"].ToString().ConvertStringToBool();
            g.ShowLoading = table["ShowLoading"].ToString().ConvertStringToBool();

            // Add throws on a duplicate id, which stops parsing before the catalogue is swapped
            // in.
            tempDictScenes.Add(sid, g);
        }
        dictScenes = tempDictScenes;
    }

    Dictionary<string, SceneGame> dictScenes = new Dictionary<string, SceneGame>();

    /// <summary>
    /// An unknown id is logged and gives null rather than throwing, unlike the methods below that
    /// index dictScenes directly.
    /// </summary>
    public SceneGame this[string id]
    {
        get
        {
            if (!dictScenes.ContainsKey(id))
            {
                D.LogError("key:\t" + id + "\t不存在");
                return null;
            }
            return dictScenes[id];
        }
    }

    /// <summary>
    /// The scene stack: First is the bottom and Last is the top, current scene.
    /// </summary>
    protected LinkedList<SceneGame> scenes = new LinkedList<SceneGame>();
    public int Count { get { return scenes.Count; } }

    /// <summary>
    /// Calls Release on each stacked scene from bottom to top, without calling OnExit, then empties
    /// the stack. CurrentScene is left untouched.
    /// </summary>
    public void Clear()
    {
        for (var i = scenes.First; i != null; i = i.Next)
        {
            i.Value.Release();
        }
        scenes.Clear();
    }

    public bool Exits(SceneGame gs)
    {
        return scenes.Contains(gs);
    }

    /// <summary>
    /// An id missing from the catalogue counts as not on the stack.
    /// </summary>
    public bool Exits(string key)
    {
        if (!dictScenes.ContainsKey(key))
            return false;
        var sc = dictScenes[key];
        return Exits(sc);
    }

    bool _Remove(SceneGame sc)
    {
        if (scenes.Contains(sc))
        {
            return scenes.Remove(sc);
        }
        return false;
    }

    /// <summary>
    /// Throws when the stack is empty, because Last is then null.
    /// </summary>
    SceneGame _Top()
    {
        return scenes.Last.Value;
    }


    private LinkedList<Action<bool>> loadableCallBacks = new LinkedList<Action<bool>>();

    /// <summary>
    /// CurrentScene is assigned first, so change events fire before the scene is in the stack and
    /// before its LoadScene runs.
    /// </summary>
    private void _Push(SceneGame next, int subId)
    {
        CurrentScene = next;
        scenes.AddLast(CurrentScene);
        CurrentScene.LoadScene(subId);
    }

    /// <summary>
    /// OnLoadableEvent receives the result whether or not loading is allowed; msg comes from the
    /// scene's own Loadable.
    /// </summary>
    private bool CanLoad(SceneGame sc, int subId, out string msg)
    {
        var r = sc.Loadable(subId, out msg);
        if (sc.OnLoadableEvent != null)
        {
            sc.OnLoadableEvent(r);
        }
        return r;
    }

    public T GetScene<T>(string id) where T : SceneGame
    {
        return this[id] as T;
    }
    public T GetScene<T>(SceneId id) where T : SceneGame
    {
        return GetScene<T>(id.ToString());
    }

    private void onBackPress(KeyState state)
    {
        if (state == KeyState.UP)
        {
            DoBackPress();
        }
    }

    /// <summary>
    /// If the SDK wants to handle the back key and forced exit is off, the key is handed to the
    /// SDK. Otherwise a confirm box is shown, and choosing YES exits the game.
    /// </summary>
    public void DoBackPress()
    {
        if (CommonSdkInstance.Instance.bNeedProcessBackPress() && !GlobalConfig.IsForceExitGameNoSDK)
        {
            CommonSdkInstance.Instance.onBackPress();
        }
        else
        {
            MsgBox.ShowFirst(Singleton<UIText>.Instance.GetTextValue("SYSTEM_NETWORK_DISCONNECT"), MsgBoxType.OK_CANCEL, (e) =>
            {
                if (e == MsgBoxEvent.YES)
                {
                    D.Log("exit by game logic exit");
                    Singleton<GlobalManager>.instance.ExitGame();
                }
            });
        }
    }

    public T PushScene<T>(SceneId id, int subId = 0) where T : SceneGame
    {
        var key = id.ToString();
        return PushScene<T>(key, subId);
    }

    /// <summary>
    /// The scene is pushed even when it is not a T; the returned cast is then null.
    /// </summary>
    public T PushScene<T>(string key, int subId = 0) where T : SceneGame
    {
        if (!dictScenes.ContainsKey(key))
        {
            D.LogError("SceneId = " + key + "\t找不到喔！");
            return null;
        }
        var sc = dictScenes[key];
        PushScene(sc, subId);
        return sc as T;
    }

    public SceneGame PushScene(SceneId id, int subId = 0)
    {
        return PushScene<SceneGame>(id, subId);
    }

    /// <summary>
    /// Unlike ReplaceScene, the current scene stays on the stack beneath next and receives OnBreak
    /// rather than OnExit.
    /// </summary>
    public void PushScene(SceneGame next, int subId = 0, bool force = false)
    {
        if (next == null)
        {
            D.LogWarning("SceneManager.PushScene : Null GameScene.");
            return;
        }
        // Reopening the current page with the same GId and the same subId is ignored unless force
        // is set.
        if (CurrentScene != null && next.GId == CurrentScene.GId && next.subId == subId && !force)
        {
            D.LogWarning("The same scene can not load");
            return;
        }

        // Pushing Main onto a non-empty stack resets the whole stack to Main instead. This runs
        // before CanLoad; Main's Loadable is checked later inside ReplaceScene.
        if (scenes.Count > 0 && next.Id == SceneId.Main)
        {
            SetScene(SceneId.Main, 0, false);
            return;
        }

        string msg = string.Empty;
        // On refusal, the scene's message is shown as a toast when there is one, and the stack is
        // left unchanged.
        if (!CanLoad(next, subId, out msg))
        {
            D.LogWarning(next + " Can't be loaded on PushScene.");
            if (!string.IsNullOrEmpty(msg))
            {
                Toast.MakeText(msg, 2f, ToastMark.correct);
            }
            return;
        }

        // A scene already lower in the stack is taken out and exited first, so it moves to the top
        // rather than appearing twice. Example: stack Main, A, B; pushing A gives Main, B, A.
        if (Exits(next))
        {
            _Remove(next);
            next.OnExit();
        }
        if (CurrentScene != null)
            CurrentScene.OnBreak(next);

        _Push(next, subId);

        PrintScene();
    }

    /// <summary>
    /// Reopens the revealed scene at its own subId, read from the current scene's PreviousScene. It
    /// uses 0 when there is no current or previous scene.
    /// </summary>
    public void PopScene()
    {
        var subId = 0;
        var cs = Singleton<SceneManager>.Instance.CurrentScene;
        if (cs != null)
        {
            var preScene = cs.PreviousScene;
            if (preScene != null)
                subId = preScene.subId;
        }

        PopScene(subId);
    }

    public void PopScene(int subId)
    {
        // With one scene or none left, a player with a non-negative PlayerId gets a fresh stack
        // holding only Main; otherwise the game exits.
        if (scenes.Count <= 1)
        {
            if (Singleton<GlobalData>.Instance.PlayerInfo.PlayerId >= 0)
            {
                D.LogWarning("Back to MainScene");
                SetScene(dictScenes[SceneId.Main.ToString()]);
            }
            else
            {
                Singleton<GlobalManager>.Instance.ExitGame();
            }
        }
        else
        {
            // The top scene is removed, exited and released before the scene below becomes
            // current.
            var cs = CurrentScene;
            var sc = CurrentScene.PreviousScene;
            if (sc != null)
            {
                //清理上一个CS
                if (cs != null)
                {
                    _Remove(cs);
                    cs.OnExit();
                    cs.Release();
                }

                if (cs.Id != CurrentScene.Id)
                {
                    D.LogWarning("这次场景操作非常危险，请仔细检查!");
                }
                else
                {
                    //如果不为null则不必重新载入场景
                    CurrentScene = sc;
                    // When either side is a sub scene, or a pop was closed, the scene below is
                    // only made current, with no reload; closing a pop also refreshes its config.
                    // Otherwise the full scene below is reloaded.
                    if (CurrentScene.IsSubType || cs.IsSubType || cs.IsPop) //某子场景退栈后切回父场景
                    {
                        if (cs.IsPop)
                            CurrentScene.UpdateConfig();
                        PrintScene();
                    }
                    else
                    {
                        // force is needed because CurrentScene already has this GId, and the
                        // same-scene check would otherwise reject it when subId matches.
                        // ReplaceScene then takes sc off the stack and pushes it back, running its
                        // LoadScene again.
                        ReplaceScene(sc, subId, true);
                    }
                }
            }
            else
            {
                // Reached when more than one scene is stacked but the current one reports no
                // PreviousScene.
                D.LogWarning("Quit Game Force.");
                Singleton<GlobalManager>.Instance.ExitGame();
            }
        }
    }


    /// <summary>
    /// Pops one scene at a time until cb returns true for the current scene or no scene is current;
    /// a null cb pops nothing. Each pop follows PopScene's rules, including the reset to Main when
    /// one scene is left.
    /// </summary>
    public void PopSceneUntil(System.Func<SceneGame, bool> cb)
    {
        for (SceneGame cs = SceneManager.Instance.CurrentScene; cs != null && cb != null && !cb.Invoke(cs); cs = SceneManager.Instance.CurrentScene)
        {
            Singleton<SceneManager>.Instance.PopScene();
        }
    }

    /// <summary>
    /// One-shot callbacks for each scene id, run by TriggerWindowCloseEvent.
    /// </summary>
    readonly Dictionary<SceneId, List<Action>> windowEventListeners = new Dictionary<SceneId, List<Action>>();

    /// <summary>
    /// Runs every listener registered for sceneId and logs the stack trace of any that throws, so
    /// the rest still run. It then empties the list, so each registration fires once. An id with no
    /// registrations does nothing.
    /// </summary>
    public void TriggerWindowCloseEvent(SceneId sceneId)
    {
        if (!windowEventListeners.ContainsKey(sceneId))
        {
            return;
        }
        foreach (var windowEventListener in windowEventListeners[sceneId])
        {
            try
            {
                windowEventListener();
            }
            catch (Exception exc)
            {
                D.LogError(exc.StackTrace);
            }
        }
        windowEventListeners[sceneId].Clear();
    }

    //注册某窗口关闭后的事件
    public void OnWindowCloseEvent(SceneId sceneId, Action action)
    {
        if (!windowEventListeners.ContainsKey(sceneId))
        {
            windowEventListeners[sceneId] = new List<Action>();
        }
        windowEventListeners[sceneId].Add(action);
    }

    /// <summary>
    /// Indexes dictScenes directly, so an id missing from the catalogue throws
    /// KeyNotFoundException.
    /// </summary>
    public void ReplaceScene(SceneId id, int subId = 0, bool force = false)
    {
        ReplaceScene(dictScenes[id.ToString()], subId, force);
    }

    /// <summary>
    /// Swaps the top: the current scene is removed and exited, without Release, and next takes its
    /// place. Example: stack Main, A; replacing with B gives Main, B. Unlike PushScene, CanLoad
    /// runs here before the redirect to Main.
    /// </summary>
    public void ReplaceScene(SceneGame next, int subId = 0, bool force = false)
    {
        if (next == null)
        {
            D.LogWarning("SceneManager.ReplaceScene : Null GameScene.");
            return;
        }

        if (CurrentScene != null && CurrentScene.GId == next.GId && next.subId == subId && !force)
        {
            D.LogWarning(next + " Can't be loaded on ReplaceScene.");
            return;
        }

        string msg = null;
        if (!CanLoad(next, subId, out msg))
        {
            D.LogWarning(next + " Can not loadable.");
            if (!string.IsNullOrEmpty(msg))
            {
                Toast.MakeText(msg, 2.0f, ToastMark.correct);
            }
            return;
        }

        // Inside SetScene the stack has just been cleared, so Count is 0 and this redirect does
        // not loop back.
        if (scenes.Count > 0 && next.Id == SceneId.Main)
        {
            SetScene(SceneId.Main);
            return;
        }

        var cs = CurrentScene;

        // When CurrentScene is null, as after SetScene, nothing is removed and next becomes the
        // only scene.
        if (cs != null && Exits(cs))
        {
            _Remove(cs);
            cs.OnExit();
        }

        _Push(next, subId);

        PrintScene();
    }

    public T AutoPush<T>(SceneId nextId, int subId = 0, bool force = false) where T : SceneGame
    {
        var key = nextId.ToString();
        return AutoPush<T>(key, subId, force);
    }

    public T AutoPush<T>(string key, int subId = 0, bool force = false) where T : SceneGame
    {
        if (!dictScenes.ContainsKey(key))
        {
            D.LogError("SceneId = " + key + "\t找不到喔！");
            return null;
        }
        var sc = dictScenes[key];
        AutoPush(sc, subId, force);
        return sc as T;
    }
    /// <summary>
    /// Here T is the UI component handed to onEnter. The callback is bound to the scene through
    /// SceneEventManager before the push.
    /// </summary>
    public SceneGame AutoPush<T>(SceneId nextId, int subId = 0, Action<T> onEnter = null, bool force = false) where T : UnityEngine.Component
    {
        var game = SceneManager.Instance.GetScene<SceneGame>(nextId);
        SceneEventManager.BindEnterEvent(onEnter, game);
        return AutoPush<SceneGame>(nextId, subId, force);
    }

    public SceneGame AutoPush(SceneId nextId, int subId = 0, bool force = false)
    {
        return AutoPush<SceneGame>(nextId, subId, force);
    }

    /// <summary>
    /// Chooses how to open next from the current stack: it may refuse, pop layers first, or return
    /// to an existing scene instead of pushing. Any path that pushes ends in PushScene with force,
    /// so the same-scene check there is skipped.
    /// </summary>
    public void AutoPush(SceneGame next, int subId = 0, bool force = false)
    {
        if (next == null) return;

        // pSc is the nearest full scene at or below the top, computed once before any of the pops
        // below.
        var pSc = Parent(CurrentScene);
        if (pSc != null && next != null)
        {
            // While one of these parent scenes is open, full non-sub scenes other than CommonRace
            // are refused with a toast; sub scenes and pops may still open.
            if (pSc.Id == SceneId.SeasonRoom || (pSc.Id == SceneId.Pvp && pSc.subId == 6) || pSc.Id == SceneId.TheLoveOfCupid)
            {
                if (next.IsScene && next.IsSubType == false
                    && next.Id != SceneId.CommonRace)
                {
                    Toast.MakeKeyText("MatchRaceData_Season_Rooming");
                    return;
                }
            }
        }

        // CurrentScene may be null when the stack is empty.
        if (CurrentScene != null && CurrentScene.GId == "Shop-1")
        {            
            // Leaving the scene whose GId is "Shop-1" for anything other than Shop or Recharge
            // closes that scene first.
            if (next.Id != SceneId.Shop && next.Id != SceneId.Recharge)
            {
                PopScene();
            }
        }        

        // Opening OtherPet from within OtherPet pops down to the existing one and reloads it in
        // place with the new subId, so only one stays on the stack.
        if (pSc != null && pSc.Id == SceneId.OtherPet && next.Id == SceneId.OtherPet)
        {           
            while (CurrentScene.Id != SceneId.OtherPet)
            {                
                PopScene();
            }            
            ReplaceScene(SceneId.OtherPet, subId, true);
            return;
        }

        // Nothing opens while a championship match is being sought.
        var data = ChampionShipData.Data;
        if (data.IsMatching)
        {
            Toast.MakeKeyText("正在匹配冠军赛");
            return;
        }

        // Asking for the full scene that is already the parent just pops the layers above it.
        // Example: stack Main, A, then a sub scene; AutoPush(A) pops the sub scene and stops at A.
        if (pSc != null && pSc.Id == next.Id && next.SceneType == SceneGame.GameSceneType.Scene)
        {
            while (CurrentScene != null && CurrentScene.Id != next.Id)
                PopScene();
            return;
        }

        if (next.Id == SceneId.CommonRace)
        {
            // Every layer above the nearest full scene is popped before a race or another full
            // scene opens. OnExitEvent is cleared on sub scenes first, so their exit callbacks do
            // not run during this unwinding.
            while (CurrentScene != null && CurrentScene.SceneType != SceneGame.GameSceneType.Scene)
            {
                if (CurrentScene.IsSubType)
                {
                    CurrentScene.OnExitEvent = null;
                }
                PopScene();
            }
        }

        if (next.IsScene)
        {
            while (CurrentScene != null && CurrentScene.SceneType != SceneGame.GameSceneType.Scene)
            {
                if (CurrentScene.IsSubType)
                {
                    CurrentScene.OnExitEvent = null;
                }
                PopScene();
            }
        }
        // Only one pop stays open: any pops at the top are closed before the new one is pushed.
        if (next.IsPop)
        {
            while (CurrentScene != null && CurrentScene.IsPop)
                PopScene();
        }
        PushScene(next, subId, true);
    }
    //用于点击推送通知
    public void SetScenes<T>(SceneId[] stackIds, Action<T> onEnter) where T : UnityEngine.Component
    {
        // Rebuilds the stack from stackIds, bottom first, binds onEnter to the top scene and loads
        // only that scene. A null or empty array does nothing.
        if (stackIds == null || stackIds.Length <= 0)
        {
            return;
        }

        var topId = NextSceneId(stackIds);

        var topSg = dictScenes[topId.ToString()];
        SceneEventManager.BindEnterEvent(onEnter, topSg);
        ReplaceScene(topSg, 0, true);
    }

    /// <summary>
    /// 设置场景栈
    /// </summary>
    public void SetScenes(SceneId[] stackIds)
    {
        // Same rebuild as the generic overload, without an enter callback.
        if (stackIds == null || stackIds.Length <= 0)
        {
            return;
        }
        var topId = NextSceneId(stackIds);
        ReplaceScene(topId, 0, true);
    }

    public void SetScene(SceneId id, int subId = 0, bool force = false)
    {
        SetScene(dictScenes[id.ToString()], subId, force);
    }

    /// <summary>
    /// Releases every stacked scene and clears CurrentScene, which raises no events because the
    /// setter ignores null. It then loads target as the only scene; if target refuses to load, the
    /// stack is left empty.
    /// </summary>
    public void SetScene(SceneGame target, int subId = 0, bool force = false)
    {
        Clear();
        CurrentScene = null;
        ReplaceScene(target, subId, force);
    }

    /// <summary>
    /// Walks down from sg, sg itself included, to the nearest scene of type Scene. Example: stack
    /// Main, A, then a pop P; Parent(P) is A and Parent(A) is A. Gives null when sg is null, not
    /// stacked, or has no full scene below it.
    /// </summary>
    public SceneGame Parent(SceneGame sg)
    {
        if (sg == null || !scenes.Contains(sg)) return null;

        var me = scenes.Find(sg);

        var cur = me;
        while (cur != null && cur.Value.SceneType != SceneGame.GameSceneType.Scene)
        {
            cur = cur.Previous;
        }

        if (cur == null || cur.Value.SceneType != SceneGame.GameSceneType.Scene)
            return null;
        return cur.Value;
    }

    /// <summary>
    /// Gives the scene just below sg, or null when sg is null, not stacked, or at the bottom.
    /// </summary>
    public SceneGame Previous(SceneGame sg)
    {
        if (sg == null || !scenes.Contains(sg)) return null;

        var cur = scenes.Find(sg);

        if (cur.Previous == null) return null;

        return cur.Previous.Value;
    }

    /// <summary>
    /// Gives the scene just above sg, or null when sg is null, not stacked, or at the top.
    /// </summary>
    public SceneGame Next(SceneGame sg)
    {
        if (sg == null || !scenes.Contains(sg)) return null;

        var cur = scenes.Find(sg);

        if (cur.Next == null) return null;

        return cur.Next.Value;

    }

    /// <summary>
    /// Throws if no scene is current. Otherwise it passes the current scene's PreviousScene and the
    /// current scene to SceneGame._UpdateConfig.
    /// </summary>
    public void UpdateConfig()
    {
        var curSg = Singleton<SceneManager>.Instance.CurrentScene;
        SceneGame pSg = curSg.PreviousScene;
        SceneGame._UpdateConfig(pSg, curSg);
    }

    /// <summary>
    /// Throws if no scene is current. Otherwise it passes the current GId together with key to
    /// SceneGame._UpdateConfig.
    /// </summary>
    public void UpdateConfig(string key)
    {
        var curSg = Singleton<SceneManager>.Instance.CurrentScene;
        var curGId = curSg.GId;
        SceneGame._UpdateConfig(curGId, key);
    }

    /// <summary>
    /// Exits the current scene and releases the whole stack. It then appends each listed scene
    /// after releasing it, without loading, so only the top is loaded later by ReplaceScene.
    /// CurrentScene is set to the new top here, which is why callers pass force: ReplaceScene would
    /// otherwise see the same GId and refuse when subId matches. An id missing from the catalogue
    /// throws.
    /// </summary>
    private SceneId NextSceneId(SceneId[] stackIds)
    {
        if (CurrentScene != null)
        {
            CurrentScene.OnExit();
        }
        Clear();
        var count = stackIds.Length;
        for (var i = 0; i < count; ++i)
        {
            var id = stackIds[i];
            var sc = dictScenes[id.ToString()];
            sc.Release();
            scenes.AddLast(sc);
        }

        var topId = stackIds[count - 1];
        CurrentScene = scenes.Last.Value;
        return topId;
    }


    public string PrintScene()
    {
        return string.Empty;
    }
}
