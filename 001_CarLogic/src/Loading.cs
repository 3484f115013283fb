/*
 * Drives one shared loading overlay, and the static LoadingCounter keeps its visibility as per-key
 * counts of simple, transparent and download shows. InitOBjLoading must load the prefab template
 * first, because every show method and most dismiss methods return early while OBjLoading is null.
 * buildObject instantiates the template and caches its Mask, Cycle, DownLoad, Tip and StackPrint
 * children. Show methods add counts and can schedule a timed auto-dismiss on the view. Dismiss
 * methods subtract counts and hide the overlay through DismissImmediate once no count is positive,
 * though pending download counts survive ClearAllCount and keep it up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using CarRace;
using CarLogic;
using UnityEngine;


/// <summary>
/// 加载UI界面显示
/// </summary>
public class Loading : GlobalUI<Loading>, IInit
{
    /// <summary>
    /// Shared by every show and dismiss call. Its totals decide when the overlay hides and whether
    /// a scheduled timeout still acts.
    /// </summary>
    public static LoadingCounter counter = new LoadingCounter();

    /// <summary>
    /// Recent caller lists written by PrintStacks, trimmed to at most the current total show count
    /// but never below one entry.
    /// </summary>
    private static readonly Queue<string> prints = new Queue<string>();

    /// <summary>
    /// Progress component found on the Cycle/DownLoad child in buildObject and used by the download
    /// show and dismiss; it stays null until the view has been built.
    /// </summary>
    static FakeDownLoad mFakeDownLoad = null;

    #region BeingUsed


    /// <summary>
    /// 判断加载界面是否显示.
    /// </summary>
    public bool IsShowing
    {
        // True while any simple, transparent or download count for any key is above zero, whatever
        // the GameObject's active state.
        get { return counter.IsNotZero; }
    }

    protected override string PrefabPath { get { return "Assets/RawResources/ResPublicUI/Prefabs/Loading"; } }
    /// <summary>
    /// 初始化OBjLoading, 加载完毕后可能需要回调, 需要回调
    /// </summary>
    /// <param name="finished"></param>
    public void InitOBjLoading(Action finished)
    {
        // Only the template is loaded here; the live instance is created later in buildObject.
        // objLoading is set before finished runs, so finished can already show the overlay.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PrefabPath, (obj, data) =>
        {
            GameObjectTools.DontDestroyOnLoad(obj, false);

            objLoading = obj;
            if (finished != null)
                finished();
        }, null, true);
    }

    /// <summary>
    /// 源头
    /// </summary>
    UnityEngine.Object objLoading;

    GameObject mask;
    GameObject cycle;
    GameObject downLoad;
    GameObject tip;

    public UnityEngine.Object OBjLoading { get { return objLoading; } }

    /// <summary>
    /// 加载界面的堆栈打印
    /// </summary>
    private UILabel stackPrint;
    #endregion

    public void Init()
    {

    }
    /// <summary>
    /// 简化Show, 负责显示网络请求Loading
    /// </summary>
    public static void ShowForNet()
    {
        // Uses a 15 second timeout with ignoreShowFlag false, so a timeout removes one Global
        // count through DismissSimple instead of clearing everything, and then shows the network
        // failure toast.
        ShowSimple(15, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });
    }
    public static void ShowTransparent(LoadingKey nSpace = LoadingKey.Global)
    {
        if (!GlobalConfig.isOpenLoading)
            return;
        
        
        // Without the template the overlay cannot be built, so the call is ignored and no count is
        // added.
        if (Instance.OBjLoading == null)
            return;

        // Adds a Global simple count with no timeout and shows the overlay. AddTransCount then
        // adds a simple and a transparent count for nSpace, so one transparent show holds two
        // simple counts, and DismissTransparent removes both.
        ShowSimple();
        counter.AddTransCount(nSpace);
        // Captured after both increments. When the 15 seconds end, the dismiss and toast run only
        // if the total has not risen. For example, captured 2 and still 2 dismisses, but a later
        // show raising it to 3 skips this timeout.
        int curFlag = counter.showFlag;
        if (Instance.view != null)
            Instance.view.CallDelay(() =>
            {
                if (counter.showFlag <= curFlag)
                {
                    DismissTransparent(nSpace);
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
                }
            }, 15);
        // The spinner is hidden only when transparent shows make up the whole count. A pending
        // simple or download show keeps the cycle visible.
        if (counter.IsOnlyTrans)
        {
            Instance.cycle.SetActive(false);

        }
       
        // Must come after ShowSimple, which deactivates the mask.
        if (Instance.mask != null)
            Instance.mask.SetActive(true);
    }
    public static void ShowDownLoadsparent(string resName ,double fileSize, LoadingKey nSpace = LoadingKey.Global)
    {
        if (!GlobalConfig.isOpenLoading)
            return;


        if (Instance.OBjLoading == null)
            return;

        // As in ShowTransparent, this call's Global count and the nSpace count from
        // AddDownLoadCount are removed together by DismissDownLoadparent.
        ShowSimple();
        counter.AddDownLoadCount(nSpace);
        int curFlag = counter.showFlag;
        if (Instance.view != null)
            Instance.view.CallDelay(() =>
            {
                if (counter.showFlag <= curFlag)
                {
                    DismissDownLoadparent(nSpace);
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
                }
            }, 15);
        if (Instance.downLoad)
        {
            // The progress component's timeout value is reset before it is given the resource name
            // and size. The tip is hidden below while the download panel shows.
            mFakeDownLoad.OutOfTime = 0;
            Instance.downLoad.SetActive(true);
            mFakeDownLoad.SetLoadingName(resName, fileSize);
        }
        if (Instance.tip)
        {
            Instance.tip.SetActive(false);
        }
    }
    /// <summary>
    /// 显示加载提示界面
    /// </summary>
    /// <param name="dismissDelay"></param>
    /// <param name="ignoreShowFlag"></param>
    public static void ShowSimple(float dismissDelay = -1f, bool ignoreShowFlag = true, System.Action onAutoDismiss = null)
    {
        if (!GlobalConfig.isOpenLoading)
            return;

        LogShow("ShowSimple");
        ShowSimple(LoadingKey.Global, dismissDelay, ignoreShowFlag, onAutoDismiss);
    }

    /// <summary>
    /// 显示加载提示界面
    /// </summary>
    /// <param name="dismissDelay">要等待关闭的时间，小于0，则不关闭</param>
    /// <param name="ignoreShowFlag">如果关闭flag为0 是否自动关闭Loading界面</param>
    public static void ShowSimple(LoadingKey nSpace, float dismissDelay = -1f, bool ignoreShowFlag = true, System.Action onAutoDismiss = null)
    {
        if (!GlobalConfig.isOpenLoading)
            return;

        SceneGame scene = SceneManager.Instance.CurrentScene;
        
        if (Instance.OBjLoading == null)
            return;

        // A null target with state NONE means the view was never built or has been released (see
        // OnRelease in buildObject), so counts left over from an old view are dropped. Download
        // counts survive ClearAllCount.
        if (Instance.target == null && Instance.targetState == CarRaceGlobal.DataState.NONE)
            counter.ClearAllCount();

        // Counted before Show, so the total includes this call.
        counter.AddSimpleCount(nSpace);

        //显示加载界面
        Instance.Show();

        // A simple show leaves the overlay unmasked and restarts the spinner's alpha tween from
        // its beginning. ShowTransparent turns the mask back on afterwards.
        if (Instance.mask != null)
            Instance.mask.SetActive(false);
        if (Instance.mask != null)
        {
            Instance.cycle.SetActive(true);
            Instance.cycle.GetComponent<TweenAlpha>().ResetToBeginning();
            Instance.cycle.GetComponent<TweenAlpha>().PlayForward();
        }
        //等待shown flag超时，则? 没有等待时间， 在展现out分支, 几乎总是因为 传入有效time为dissmissDelay则成立
        if (dismissDelay > 0 && Instance.view != null)
        {
            // Captured after this call's increment, and the delayed check compares the later total
            // against it. For example, 1 captured and 1 later dismisses, while 2 later means
            // another show is pending and the auto-dismiss is skipped.
            int curFlag = counter.showFlag;

            Instance.view.CallDelay(() =>
            {
                // ReSharper disable once ConvertIfStatementToSwitchStatement
                //查找某 意义上的时间差? 大概为 如果 倒计时和 Simple增加的过程中有 其他方案0了 ，则不执行
                if (counter.showFlag <= curFlag)
                {
                    // With ignoreShowFlag the timeout clears every count except download counts.
                    // Otherwise it removes one Global count and hides only once nothing remains.
                    // onAutoDismiss runs in both cases.
                    if (ignoreShowFlag)
                        DismissImmediate();
                    else
                        DismissSimple();

                    if (onAutoDismiss != null)
                        onAutoDismiss();
                }
            }, dismissDelay);
        }
    }

    /// <summary>
    /// 关闭全部 如果已经关闭则强制还原为全部关闭状态。
    /// </summary>
    public override void Dismiss()
    {
        // ReSharper disable once Unity.NoNullPropagation
        if (downLoad)
        {
            // Reached from DismissImmediate when all counts are zero. The download panel is hidden
            // and the tip shown again, so the next show starts from that layout.
            downLoad.SetActive(false);
        }

        if (Instance.tip)
        {
            Instance.tip.SetActive(true);
        }

        base.Dismiss();
    }
    /// <summary>
    /// 构建UI对象。由基类调用。
    /// </summary>
    /// <param name="callback">必须实现其内部回调以便取得UI对象、加载成功或失败。</param>
    protected override void buildObject(Action<GameObject, object> callback = null)
    {
        // ReSharper disable once ConditionIsAlwaysTrueOrFalse
        //UI 处理器   
        if (BuildOnNewHandler)    // ReSharper disable once HeuristicUnreachableCode
            uiHandler = new UIHandler(true);
        else if (uiHandler == null)
            uiHandler = UIHandler.Current;// ReSharper disable once RedundantNameQualifier

        //设置当前处理器，以接收回调。
        uiHandler.SetAsCurrent();

        //实例化OBjLoading
        GameObject cObj = UnityEngine.Object.Instantiate(OBjLoading) as GameObject;
        if (cObj != null)
        {

            // ReSharper disable once PossibleNullReferenceException
            Transform cTransform = cObj.transform;

            // Registers the instance with the UI depth stack at Level3 before its scale is reset.
            UIPopZ.Push(cTransform, UIPopZ.Depth.Level3);//标准交互类界面

            cTransform.localScale = Vector3.one;

            // Reuses an AbstractView found on the prefab or adds one. The view runs the delayed
            // timeouts that the show methods schedule.
            view = cObj.GetComponent<AbstractView>() ?? cObj.AddComponent<AbstractView>();
            // ReSharper disable once ConvertToLambdaExpression
            view.OnRelease += () =>
            {
                // On release, target and state return to null and NONE, which the next ShowSimple
                // reads as the signal to clear stale counts.
                targetState = CarRaceGlobal.DataState.NONE;
                onDestroyTarget();
                target = null;
                view = null;
            };
        }

        targetState = CarRaceGlobal.DataState.DONE;
        target = cObj;

        // Mask and Cycle are toggled by the show methods, DownLoad and Tip swap places during
        // downloads, and StackPrint receives PrintStacks output.
        mask = target.transform.FindPath<GameObject>("Mask");
        cycle = target.transform.FindPath<GameObject>("Cycle");
        downLoad = target.transform.FindPath<GameObject>("Cycle/DownLoad");
        mFakeDownLoad = downLoad.GetComponent<FakeDownLoad>();
        tip = target.transform.FindPath<GameObject>("Cycle/Tip");
        stackPrint = target.transform.FindPath<UILabel>("StackPrint");

        onBuildFinish();
    }
    public static void DismissTransparent()
    {
        DismissTransparent(LoadingKey.Global);
    }
    public static void DismissTransparent(LoadingKey nSpace)
    {

        if (Instance.OBjLoading == null)
            return;

        // Removes the nSpace simple and transparent counts that AddTransCount added. DismissSimple
        // then removes the Global count from ShowTransparent's ShowSimple call.
        counter.SubTransCount(nSpace);

        DismissSimple();
    }
    public static void DismissDownLoadparent(LoadingKey nSpace = LoadingKey.Global)
    {

        if (Instance.OBjLoading == null)
            return;

        // Same pairing as DismissTransparent: the nSpace counts go first, then the Global count in
        // DismissSimple.
        counter.SubDownLoadCount(nSpace);
        // ReSharper disable once Unity.NoNullPropagation
        if (Instance.downLoad) {
            Instance.downLoad.GetComponent<FakeDownLoad>().OutOfTime = 0;
        }

        // The panel is hidden and the tip restored only once no key has a positive download count,
        // so overlapping downloads keep the panel up.
        if (!counter.IsHasDownLoad() && Instance.downLoad)
        {
            Instance.downLoad.SetActive(false);
            if (Instance.tip)
            {
                Instance.tip.SetActive(true);
            }
        }

        DismissSimple();
    }
    public static void DismissSimple()
    {
        DismissSimple(LoadingKey.Global);
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    /// <param name="nSpace"></param>
    public static void DismissSimple(LoadingKey nSpace)
    {
        LogDismiss("DismissSimple");

        if (Instance.OBjLoading == null)
            return;

        // Only a key that already exists is decremented; such a count can go below zero.
        counter.SubSimpleCount(nSpace);

        // IsZero checks all three dictionaries, so a pending transparent or download count keeps
        // the overlay visible.
        if (counter.IsZero)
        {
            DismissImmediate();
        }
    }

    /// <summary>
    /// 立即隐藏, 直接置0
    /// </summary>
    /// <param name="nSpace"></param>
    public static void DismissImmediate(LoadingKey nSpace = LoadingKey.Global)
    {
        LogDismiss("DismissImmediate");

        // Clears simple and transparent counts but rebuilds the simple counts from the download
        // counts. While a download is pending, the check below therefore fails and the overlay
        // stays.
        counter.ClearAllCount();
        
        if (counter.IsZero)
        {
            Instance.Dismiss();
            // Also stops the view's scheduled calls, such as the timeouts set by the show methods.
            if (Instance.view != null)
                Instance.view.StopAllCallFunc();
        }
    }


    /// <summary>
    /// 打印堆栈信息
    /// </summary>
    private static int MAX_PRINT_FRAMES = 5;

    /// <summary>
    /// Collects up to MAX_PRINT_FRAMES callers into one entry in prints, skipping frames that
    /// belong to Loading or have no declaring type, then shows the whole queue in the StackPrint
    /// label.
    /// </summary>
    private static void PrintStacks()
    {
        StringBuilder sb = new StringBuilder();

        StackTrace stackTrace = new StackTrace();           // get call stack
        StackFrame[] stackFrames = stackTrace.GetFrames();  // get method calls (frames)

        if (stackFrames.Length == 0)
            return;

        int count = 0;
        // write call stack method names
        foreach (StackFrame stackFrame in stackFrames)
        {
            System.Reflection.MethodBase methodInfo = stackFrame.GetMethod();

            // ReSharper disable once HeuristicUnreachableCode
            if (methodInfo.DeclaringType == null || methodInfo.DeclaringType == typeof(Loading))
                continue;

            sb.Append(string.Format(" [E44044]<-[-] {0}.{1}", methodInfo.DeclaringType.FullName, methodInfo.Name));

            if (++count >= MAX_PRINT_FRAMES)
                break;
        }

        // ReSharper disable once LoopCanBeConvertedToQuery
        prints.Enqueue(sb.ToString());

        // Keeps at least one entry and otherwise no more than the total show count. For example,
        // with showFlag 2 and four entries, the two oldest are dropped.
        while (prints.Count > 1 && prints.Count > counter.showFlag)
            prints.Dequeue();

        Instance.stackPrint.text = "\n[E44044][当你看到这行字时,不要惊慌,这是程序大大想看一下调试信息而已]\n当前调用堆栈:[-]\n▶" +
                                   prints.Join("\n▶");
    }

    private static void LogShow(string msg)
    {
    }
    private static void LogDismiss(string msg)
    {
    }
    /// <summary>
    /// Collects callers the same way as PrintStacks, one per line, then shows a debug message box
    /// for each key currently in counter.showFlags, each with the same caller list.
    /// </summary>
    private static void ShowKillers()
    {
        StringBuilder sb = new StringBuilder();

        StackTrace stackTrace = new StackTrace();           // get call stack
        StackFrame[] stackFrames = stackTrace.GetFrames();  // get method calls (frames)

        if (stackFrames.Length == 0)
            return;

        int count = 0;
        // write call stack method names
        foreach (StackFrame stackFrame in stackFrames)
        {
            System.Reflection.MethodBase methodInfo = stackFrame.GetMethod();

            // ReSharper disable once HeuristicUnreachableCode
            if (methodInfo.DeclaringType == null || methodInfo.DeclaringType == typeof(Loading))
                continue;

            sb.Append(string.Format("\n [E44044]<-[-] {0}.{1}", methodInfo.DeclaringType.FullName, methodInfo.Name));

            if (++count >= MAX_PRINT_FRAMES)
                break;
        }

        foreach (var keyPair in counter.showFlags)
        {
            MsgBox.ShowDebug("Loading被谋杀, LoadingKey: {0}, Killer is {1}", keyPair.Key, sb);
        }
    }
}

/// <summary>
/// 等待单元, 可添加类型等.
/// </summary>
public class LoadingCounter
{
    /// <summary>
    /// 每个文件控制的计数
    /// </summary>
    public Dictionary<LoadingKey, int> showFlags = new Dictionary<LoadingKey, int>();

    /// <summary>
    /// Per-key transparent counts. Each increment here has a matching simple increment in
    /// showFlags.
    /// </summary>
    public readonly Dictionary<LoadingKey, int> showFlagsTrans = new Dictionary<LoadingKey, int>();
    /// <summary>
    /// Per-key download counts. Unlike the other two dictionaries, ClearAllCount keeps these and
    /// copies them into showFlags.
    /// </summary>
    public readonly Dictionary<LoadingKey, int> showFlagsDownLoads = new Dictionary<LoadingKey, int>();
    /// <summary>
    /// 全局级别的计数, 最外层的
    /// </summary>
    public int showFlag { get { return (int)showFlags.Values.Reduce((result, item) => result + item); } }
    /// <summary>
    /// Each total folds its dictionary's values with addition through Reduce. showFlag is the total
    /// that the show methods capture and compare for timeouts.
    /// </summary>
    public int showFlagTrans { get { return (int)showFlagsTrans.Values.Reduce((result, item) => result + item); } }
    public int showFlagDownLoads { get { return (int)showFlagsDownLoads.Values.Reduce((result, item) => result + item); } }
    /// <summary>
    /// 不包括global的计数
    /// </summary>
    public int keyCount { get { return (int)showFlags.Keys.Reduce((result, key) => key != LoadingKey.Global ? result + showFlags[key] : result); } }

    /// <summary>
    /// Creates the key at zero on first use, so any key can be counted without setup.
    /// </summary>
    public void AddSimpleCount(LoadingKey nSpace)
    {
        if (!showFlags.ContainsKey(nSpace))
        {
            showFlags[nSpace] = 0;
        }

        ++showFlags[nSpace];
    }

    public void SubSimpleCount(LoadingKey nSpace)
    {
        // Unknown keys are ignored, so dismissing a key that was never shown, or was removed by
        // ClearAllCount, changes nothing.
        if (showFlags.ContainsKey(nSpace))
        {
            --showFlags[nSpace];
        }
    }

    public void AddTransCount(LoadingKey nSpace)
    {
        // Each transparent or download add also goes through AddSimpleCount, so showFlag includes
        // it.
        AddSimpleCount(nSpace);

        if (!showFlagsTrans.ContainsKey(nSpace))//添加透明数组
        {
            showFlagsTrans[nSpace] = 0;
        }

        ++showFlagsTrans[nSpace];
    }

    public void SubTransCount(LoadingKey nSpace)
    {
        SubSimpleCount(nSpace);

        if (showFlagsTrans.ContainsKey(nSpace))
        {
            --showFlagsTrans[nSpace];
        }
    }

    public void AddDownLoadCount(LoadingKey nSpace)
    {
        AddSimpleCount(nSpace);

        if (!showFlagsDownLoads.ContainsKey(nSpace))//添加下载数组
        {
            showFlagsDownLoads[nSpace] = 0;
        }

        ++showFlagsDownLoads[nSpace];
    }

    public void SubDownLoadCount(LoadingKey nSpace)
    {
        SubSimpleCount(nSpace);

        if (showFlagsDownLoads.ContainsKey(nSpace))
        {
            --showFlagsDownLoads[nSpace];
        }
    }

    public void ClearAllCount()
    {
        showFlags.Clear();
        showFlagsTrans.Clear();
        // showFlags is replaced by a copy of the download counts, which is why that field is not
        // readonly. For example, downloads {Global:2} with simple {Global:3} leave simple
        // {Global:2} and no transparent counts.
        showFlags = new Dictionary<LoadingKey, int>(showFlagsDownLoads);
    }

    /// <summary>
    /// True if any key has a positive download count; zero and negative counts are ignored.
    /// </summary>
    public bool IsHasDownLoad()
    {
        foreach (KeyValuePair<LoadingKey, int> pair in showFlagsDownLoads)
        {
            var tup = pair;
            if (tup.Value > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when transparent shows make up the whole total of simple counts. Each transparent show
    /// holds two simple counts (ShowSimple's Global one and AddTransCount's) for its one
    /// transparent count.
    /// </summary>
    public bool IsOnlyTrans { get { return showFlagTrans * 2 == showFlag; } }

    public bool IsNotZero
    {
        get
        {
            // Only positive values count, so keys that extra dismisses left at zero or below do
            // not keep the overlay shown.
            foreach (KeyValuePair<LoadingKey, int> pair in showFlags)
            {
                var tup = pair;
                if (tup.Value > 0)
                    return true;
            }

            foreach (KeyValuePair<LoadingKey, int> pair in showFlagsTrans)
            {
                var tup = pair;
                if (tup.Value > 0)
                    return true;
            }
            foreach (KeyValuePair<LoadingKey, int> pair in showFlagsDownLoads)
            {
                var tup = pair;
                if (tup.Value > 0)
                    return true;
            }

            return false;
        }
    }

    public bool IsZero { get { return !IsNotZero; } }
}
