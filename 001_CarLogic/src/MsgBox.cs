/*
 * Manages modal dialogs through a linked-list queue in which only the head entry is displayed. The
 * static Show overloads build a MsgBoxInfo and either fold it into a matching head or tail entry,
 * or add it and call ShowNext. ShowNext passes the head to ShowDialog, which builds or reactivates
 * the dialog, and InitContent fills its labels and buttons. A click reaches OnMessage, which pops
 * the head, fires its callback and shows the next entry, dismissing once the queue is empty.
 * MsgBoxGo is a separate single-instance popup.
 */
using System;
using System.Collections.Generic;
using Logger = D;
using EventSpace;
using UnityEngine;
using System.Collections;

public class MsgBox : GlobalUI<MsgBox>, IInit
{
    #region PrefabPath

    protected override string PrefabPath
    {
        get
        {
            return "ResPublicUI/Prefabs/MsgBox";
        }
    }

    protected override UIPopZ.Depth Depth
    {
        get { return UIPopZ.Depth.Level5; }
    }

    protected override bool BuildOnNewHandler
    {
        get { return true; }
    }
    #endregion

    private const string TITLE_LABEL_NAME = "Title";
    private const string MESSAGE_LABEL_NAME = "Message";
    
    private const float BUTTON_X_OFFSET = 140;
 


    /// <summary>
    /// 按照顺序，只有队首的消息框显示，其他都会被阻塞
    /// </summary>
    private readonly LinkedList<MsgBoxInfo> msgList = new LinkedList<MsgBoxInfo>();

    /// <summary>
    /// Each handler is removed before it is added, so calling Init more than once still leaves a
    /// single subscription.
    /// </summary>
    public void Init()
    {
        SceneManager.OnChangeToScene-= RemoveShowed;
        SceneManager.OnChangeToScene += RemoveShowed;
        SceneGame.OnUISceneLoaded -= OnUISceneLoaded;
        SceneGame.OnUISceneLoaded += OnUISceneLoaded;
        Singleton<EventDispatcher>.Instance.AddEventListener<SceneGame>(EventConstant.CUPID_REMOVE_ALL_MSGBOX, RemoveShowed);
    }

    /// <summary>
    /// 移除之前显示过弹框
    /// </summary>
    /// <param name="next"></param>
    public void RemoveShowed(SceneGame next)
    {
        // Pop-up scenes, no scene (None) and the Login scene keep the head dialog even if it was already
        // shown, and simply redisplay it.
        if (next.IsPop||next.Id==SceneId.None||next.Id==SceneId.Login)
        {
            ShowNext();
            return;
        }
        // Only a head that InitContent has already filled is discarded. A head that is still
        // waiting to be built survives the scene change and is shown by ShowNext.
        if (msgList.Count > 0 && msgList.First.Value.Showed)
        {
            msgList.RemoveFirst();
        }
        ShowNext();
    }

    private void OnUISceneLoaded()
    {
        // The queue head is redisplayed after a UI scene loads only while the gateway is
        // disconnected.
        if (!NetManager.GateWay.IsConnected()) //断成功
        {
            //未连接的情况下要弹出掉线弹框
            D.LogError(
                "UISceneLoaded Poped");
            ShowNext();
        }
    }

    protected override void onDestroyTarget()
    {
        base.onDestroyTarget();
    }

    protected override void setActive(bool active)
    {
        if (target != null) target.SetActive(active);
    }

    public override void Dismiss()
    {
        if (target != null)
        {
            base.Dismiss();
        }

        // Detaches the click handler so a hidden dialog stops routing button messages into the
        // queue.
        if (null != bfg)
        {
            bfg.RemoveListener(OnMessage);
        }
    }

    /// <summary>
    /// 清除所有
    /// </summary>
    public void ClearAll()
    {
        // Pending entries are dropped without their callbacks being invoked.
        msgList.Clear();
        Dismiss();
    }

    protected virtual void ShowDialog(MsgBoxInfo info)
    {
        // The LOADING state stops repeated calls from starting a second build while one is
        // pending. Those calls fall through to the else branch instead. On a fresh build, content
        // is filled inside the build callback.
        if (target == null && targetState != CarRaceGlobal.DataState.LOADING)
        {
            targetState = CarRaceGlobal.DataState.LOADING;
            buildObject((a, b) =>
            {
                InitContent(info);
                // The pop-in effect on RootTween plays only on a fresh build. A reused dialog is
                // simply reactivated.
                GameObject go = (bfg.GetScriptByName("RootTween") as Component).gameObject;
                //为MsgBox添加弹出窗口效果
                if (go != null)
                    Utils.ShowPopWindow(go);
            });
        }
        else
        {
            InitContent(info);
            setActive(true);
        }
        if (null != bfg)
        {
            bfg.AddListener(OnMessage);
        }
    }

    private void OnMessage(UIMessage msg)
    {
        // Only widgets whose names start with #Msg are handled here. Other messages from the same
        // handler are ignored.
        if (!msg.Script.name.StartsWith("#Msg"))
        {
            return;
        }
        if (msg.Type == FunctionType.BUTTON_CLICK)
        {
            // The head is removed before its callback runs, so the callback sees the queue without
            // its own entry. A #Msg widget not listed below still drops the head, but without any
            // callback.
            var head = msgList.First;
            if(head != null) {
                msgList.RemoveFirst();
                MsgBoxInfo currentInfo = head.Value;
                switch (msg.Script.name)
                {
                    case "#MsgOk_UIButton":
                        currentInfo.Callback(MsgBoxEvent.OK_CLICK);
                        break;
                    case "#MsgCancel_UIButton":
                        currentInfo.Callback(MsgBoxEvent.CANCEL_CLICK);
                        break;
                    case "#MsgClose_UIButton":
                        currentInfo.Callback(MsgBoxEvent.OTHER_CLICK);
                        break;
                    case "#MsgBgSprite":
                        currentInfo.Callback(MsgBoxEvent.BLACKGROUND_CLICK);
                        break;
                }
            }
           
            ShowNext();
        }
    }

    protected void InitContent(MsgBoxInfo info)
    {
        if (null != target)
        {
            var sender = target.GetComponentInChildren<UIMessageSender>();
            if (null != sender)
            {
                // If the sender's handler differs from the cached bfg, a warning is logged and bfg
                // is replaced, so later widget lookups use the handler that is actually attached
                // to the dialog.
                if (bfg.Id != sender.Handler.Id)
                {
                    Logger.LogWarning("Error Handler. " + bfg.Id + " " + sender.Handler.Id);
                }
                bfg = sender.Handler;
            }
        }

        UILabel message = bfg.GetWidgetByName<UILabel>(MESSAGE_LABEL_NAME);
        // Without a Message label nothing is filled and Showed stays false, so RemoveShowed keeps
        // this entry when the scene changes.
        if (message == null)
        {
            return;
        }
        UILabel title = bfg.GetWidgetByName<UILabel>(TITLE_LABEL_NAME);
        if (title)
        {
            title.text = info.Title;
        }
        message.text = info.Message;
        var btnCancel = bfg.GetScriptByName<UIMessageSender>("#MsgCancel_UIButton");
        var btnOk = bfg.GetScriptByName<UIMessageSender>("#MsgOk_UIButton");
        // OK_ONLY hides Cancel and centres OK at x = 0 with ButtonNames[0]. Otherwise Cancel goes
        // to x = -140 with ButtonNames[1], and OK to x = +140 with ButtonNames[0]. The two-button
        // layout therefore needs at least two names.
        if (null != btnCancel )
        {
            UILabel lblok = btnOk.FindPath<UILabel>("Label");
            UILabel lblcancel = btnCancel.FindPath<UILabel>("Label");
            if (info.Type == MsgBoxType.OK_ONLY)
            {
                NGUITools.SetActive(btnCancel.gameObject, false);
                if (btnOk)
                {
                    lblok.text = info.ButtonNames[0];

                    Vector3 l = btnOk.transform.localPosition;
                    l.x = 0;
                    btnOk.transform.localPosition = l;
                }
            }
            else
            {//显示两个按钮
                NGUITools.SetActive(btnCancel.gameObject, true);
                Vector3 l = btnCancel.transform.localPosition;
                l.x = -BUTTON_X_OFFSET;
                btnCancel.transform.localPosition = l;
                lblcancel.text = info.ButtonNames[1];
                if (btnOk)
                {
                    lblok.text = info.ButtonNames[0];
                    // l still holds Cancel's position, so OK takes Cancel's y and z and differs
                    // only in x.
                    l.x = BUTTON_X_OFFSET;
                    btnOk.transform.localPosition = l;
                }
            }
            lblcancel.spacingX = 0;
            lblok.spacingX = 0;
        }
        // This flag makes the entry eligible for removal by RemoveShowed on the next scene change.
        info.Showed = true;
    }

    public void UpdateMsg(string message)
    {
        // Replaces the head's text and re-runs ShowNext so the visible dialog is refilled in
        // place. With an empty queue nothing happens.
        var head = Instance.msgList.First;
        if (head != null)
        {
            head.Value.Message = message;
            ShowNext();
        }
    }

    protected virtual void ShowNext()
    {
        var head = msgList.First;
        if (head != null)
        {
            // An exception from building or filling the dialog is logged and swallowed, and the
            // head stays queued.
            try
            {
                ShowDialog(head.Value);
            }
            catch (Exception)
            {
                Logger.LogWarning("Error on MsgBox show Next.");
                
            }
            return;
        }
        // Empty queue: detach the click handler and hide the dialog.
        if (null != bfg)
        {
            bfg.RemoveListener(OnMessage);
        }
        Dismiss();
    }

    protected override void Show()
    {
    }

    /// <summary>
    /// Each entry is {title, message, exit, debug}, with both flags stored as bool.ToString() text
    /// that CacheMsgShow compares against "True" and "False".
    /// </summary>
    private static readonly Queue<string[]> cacheMsgs = new Queue<string[]>();
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// 显示所有缓存的弹框，#最后一个参数重复可以覆盖之前的弹框
    /// </summary>
    public static void CacheMsg(string title, string message, bool exit = false, bool debug = true)
    {
        cacheMsgs.Enqueue(new String[] { title, message, exit.ToString(), debug.ToString()});
    }

    /// <summary>
    /// Drains the whole queue at once into an Async chain in which each step shows one dialog and
    /// waits for its click.
    /// </summary>
    public static void CacheMsgShow(Action onShowed)
    {
        string[] okStrs = new string[] {"下一条", "继续弹", "哥不怕", "毫不在意", "再弹一百", "拽拽拽", "任性", "不改", "上线再说",@"当没看到","选择忽略","死磕",
            "没完没了","数量真多","加班无罪","多多益善","毫不畏惧","手动勤奋","留下加班","觉悟真高","还不放弃?","真能点啊","一脸懵逼","百人懵逼","不怕崩溃?","真无聊啊",@"还没结束?","坚持一会","很快结尾","快下班了","不折腾了","循环再来"};
        string[] cancelStrs = new string[] {"好疼~","马上去改~","下次小心~","服了~","求不弹~","是我输了~","屈服淫威~","手动检讨~","不惹程序~","默默检讨~"};
        Async a = Async.Start();
      
        int index = 0;
        // count is fixed before draining. With 5 queued entries, count = 4. The shown dialogs get
        // index 1 and 2 with one OK button, 3 with OK plus a random cancel label, 4 with only the
        // farewell button, and 5 with two buttons again. Toasted entries do not advance index.
        int count = cacheMsgs.Count - 1;
        while (cacheMsgs.Count > 0)
        {
            string[] datas = cacheMsgs.Dequeue();
            string title = datas[0];
            string message = datas[1];
            string exit = datas[2];
            string debug = datas[3];
            // Entries flagged debug appear only in debug builds. Unflagged entries always appear,
            // and any others are reduced to an error toast of the message.
            if ((debug == "True" && EnvUtil.IsDebug()) || debug=="False")
            {
                string okStr = okStrs[(index++) % okStrs.Length];
                string cancelStr = cancelStrs[random.Next(0, cancelStrs.Length)];
                string[] buttons = index == count ? new[] { "再见!" } : (index > 2 ? new[] { okStr, cancelStr } : new[] { okStr });
                a.Then((next, cancel) => Show(title, message, buttons, @event =>
                {
                    // OK optionally quits the application before moving to the next step. A close
                    // or background click calls neither next nor cancel, so the chain stays at
                    // this step.
                    if (@event == MsgBoxEvent.OK_CLICK)
                    {
                        if (exit == "True")
                        {
                            Application.Quit();
                        }
                        next();
                    }
                    else if (@event == MsgBoxEvent.CANCEL_CLICK)
                    {
                        cancel();
                        onShowed();//CacheMsgShow会在弹出过程中处理掉之后弹的消息,直到用户点击取消
                    }
                }));

            }
            else
            {
                Toast.Error(datas[1]);
            }
            
        }
        // onShowed also runs once the whole chain has completed by OK clicks; a cancel drops it.
        a.Then(onShowed);
    }

   

    /// <summary>
    /// The message is always logged, but the dialog appears only in debug environments. "OK" goes
    /// through the comma-splitting overload as a single button.
    /// </summary>
    public static void ShowDebug(string message)
    {
        D.Log("[DEBUG] " + message);
        if (EnvUtil.IsDebug())
        {
            Show("[DEBUG]", message,"OK", null);
        }
    }

    public static void ShowDebug(string format,params object[] pas)
    {
       // The format placeholders must match pas, or string.Format throws before anything is
       // logged.
       string msg = string.Format(format, pas);
        ShowDebug(msg);
    }

    public static void Update(string message)
    {
    }


	private void OnDestroy () {
        // Unhooks the scene-change and remove-all handlers that Init registered.
        SceneManager.OnChangeToScene -= RemoveShowed;
        Singleton<EventDispatcher>.Instance.RemoveEventListener<SceneGame>(EventConstant.CUPID_REMOVE_ALL_MSGBOX, RemoveShowed);
	}


    #region Show
    /// <summary>
    /// Each of these properties builds a fresh array of localised names on every access.
    /// </summary>
    private static string[] defaultBtnNames { get { return new string[] { UIText.Str("确定"), UIText.Str ("更多方式")}; } }
    private static string[] defaultButtonNames { get { return new string[] { UIText.Str("确定"), UIText.Str("取消") }; } }
    private static string[] defaultOkButtonName { get { return new string[] { UIText.Str("确定") }; } }

    public MsgBox()
    {
    }

    /// <summary>
    /// Places the message ahead of the queue and displays it at once. The previous head stays
    /// queued right behind it.
    /// </summary>
    public static MsgBox ShowFirst(string message, MsgBoxType type = MsgBoxType.OK_ONLY, Action<MsgBoxEvent> callback = null)
    {
        var buttons = type == MsgBoxType.OK_ONLY ? defaultOkButtonName : defaultButtonNames;
        return ShowFirst(UIText.Str("提示"), message,buttons, callback);
    }

    public static MsgBox Show(string message, MsgBoxType type = MsgBoxType.OK_ONLY, Action<MsgBoxEvent> callback = null)
    {
        var buttons = type == MsgBoxType.OK_ONLY ?defaultOkButtonName :  defaultButtonNames;
        return Show(UIText.Str("提示"), message,buttons,callback);
    }
    /// <summary>
    /// 弹出消息，带有更多出现(后期如果要添加其他功能，就在这里扩展)
    /// </summary>
    public static MsgBox ShowWithMoreGetPath(string message, MsgBoxType type = MsgBoxType.OK_ONLY, Action<MsgBoxEvent> callback = null, bool isMoreGetPath = false)
    {
        var butName = isMoreGetPath ? defaultBtnNames : defaultButtonNames;
        var buttons = type == MsgBoxType.OK_ONLY ? defaultOkButtonName : butName;
        return Show(UIText.Str("提示"), message, buttons, callback);
    }

    public static MsgBox Show(string message,string buttonTexts, Action<MsgBoxEvent> callback = null)
    {
        // Full-width commas are turned into ASCII commas before splitting, so "确定，取消" yields two
        // buttons.
        buttonTexts = buttonTexts.Replace("，",",");
        return Show(UIText.Str("提示"), message, buttonTexts.Split(','), callback);
    }
 
    public static MsgBox Show(string title,string message, string buttonTexts, Action<MsgBoxEvent> callback=null)
    {
        buttonTexts = buttonTexts.Replace("，", ",");
        return Show(title, message, buttonTexts.Split(','), callback);
    }

    private static MsgBox ShowFirst(string title, string message, string[] buttonTexts, Action<MsgBoxEvent> callback = null)
    {
        return Show(true, title, message, buttonTexts, callback);
    }

    public static MsgBox Show(string title, string message, string[] buttonTexts, Action<MsgBoxEvent> callback=null)
    {
        return Show(false, title, message, buttonTexts, callback);
    }

    private static MsgBox Show(bool first,string title, string message, string[] buttonTexts, Action<MsgBoxEvent> callback = null)
    {
        // A null or empty array falls back to the localised OK/Cancel pair.
        if (buttonTexts == null || buttonTexts.Length == 0)
        {
            buttonTexts = defaultButtonNames;
        }

        LinkedListNode<MsgBoxInfo> node;
        MsgBoxInfo info = new MsgBoxInfo(title, message, buttonTexts, callback);

        // Duplicates are checked only against the head when first is set, or against the tail
        // otherwise. On a match, the new callback is appended to that entry and no new dialog is
        // queued.
        node = first ?Instance.msgList.First : Instance.msgList.Last;
        if (null != node && node.Value.IsSame(info))
        {
            Logger.Log(message + " " + node.Value.Message);
            node.Value.Append(callback);
            return Instance;
        }

        if (first)
        {
            Instance.msgList.AddFirst(info);
        }
        else
        {
            Instance.msgList.AddLast(info);
        }
        // Display is triggered when the queue was empty, when no dialog object exists yet, or when
        // the entry was pushed to the front. A normal Show made while a dialog is up just waits
        // until earlier entries are clicked away.
        if (null == node || Instance.target == null || first)
        {//目标是空或者当前消息更优先
            Instance.ShowNext();
        }
        return Instance;
    }
    #endregion

}

public class MsgBoxGo : MonoBehaviour
{
    private UIEventListener elOk;
    private UIEventListener elCustom;
    private UIEventListener elClose;
    private UILabel lblMessage;
    private UILabel lblBtnCustom;

    /// <summary>
    /// Single shared instance. OnDestroy clears it, so the next Show reloads the prefab.
    /// </summary>
    private static MsgBoxGo current;

    [HideInInspector]
    public Action<MsgBoxEvent> OnClick;

    [HideInInspector]
    public string messgae;

    [HideInInspector]
    public string btnName;


    public static void Show(string msg, string btnCustomName, Action<MsgBoxEvent> onClick)
    {
        Action callBack = () =>
        {
            current.btnName = btnCustomName;
            current.messgae = msg;
            current.OnClick = onClick;
            current.gameObject.SetActive(true);
            current.lblMessage.text = current.messgae;
            current.lblBtnCustom.text = current.btnName;
        };
        if (current == null)
        {
            // On first use the prefab is loaded asynchronously, and the component is reused if
            // present or added otherwise. The labels are filled only after instantiation.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResPublicUI/Prefabs/MsgBoxGo", (obj,data) =>
            {
                var go = Instantiate(obj);
                if (go != null)
                {
                    current = go.GetComponent<MsgBoxGo>() ?? go.AddComponent<MsgBoxGo>();
                }
                callBack();
            }, null, false, false);
        }
        else
        {
            callBack();
        }
    }

    /// <summary>
    /// Deactivating triggers OnDisable, which clears the message text and the click callback.
    /// </summary>
    public static void Dissmiss()
    {
        current.gameObject.SetActive(false);
    }

    public void Awake()
    {
        // The buttons and labels are found by fixed child paths under RootTween.
        elOk = transform.FindPath<UIEventListener>("RootTween/ButtonOk");
        elOk.onClick = this.OnClickOk;
        elCustom = transform.FindPath<UIEventListener>("RootTween/ButtonCustom");
        elCustom.onClick = this.OnClickCustom;
        elClose = transform.FindPath<UIEventListener>("RootTween/SpriteClose");
        elClose.onClick = this.OnClickClose;

        lblMessage = transform.FindPath<UILabel>("RootTween/Message");
        lblBtnCustom = transform.FindPath<UILabel>("RootTween/ButtonCustom/LabelCustom");
    }

    public void OnDisable()
    {
        lblMessage.text = string.Empty;
        OnClick = null;
    }

    public void OnDestroy()
    {
        current = null;
    }

    private void OnClickClose(GameObject go)
    {
        // Close reports CANCEL_CLICK, the custom button reports OTHER_CLICK, and OK reports
        // OK_CLICK.
        OnClick(MsgBoxEvent.CANCEL_CLICK);
    }

    private void OnClickCustom(GameObject go)
    {
        OnClick(MsgBoxEvent.OTHER_CLICK);
    }

    private void OnClickOk(GameObject go)
    {
        OnClick(MsgBoxEvent.OK_CLICK);
    }
}
