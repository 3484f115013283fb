/*
 * Bar of share buttons placed under a UI parent. Create loads the prefab asynchronously, attaches
 * it, sets its item and hands the dock to a callback. Awake shows only the WeChat button and
 * routes all three buttons to one click handler, which picks the platform from the button name and
 * shares the item through ShareSdkInterface. A waiting flag blocks repeat clicks until the app
 * loses focus or the dock is disabled. The dock's own share-result handler is attached on each
 * click and removes itself on the first result.
 */
using UnityEngine;
using System;
using System.Collections;
using cn.sharesdk.unity3d;

public class UIShareSdkDock : MonoBehaviour
{
    private GameObject btnShareWeChat;
    private GameObject btnShareWeibo;
    private GameObject btnShareQZone;
    private UIGrid table;
    private bool isWaittingShare;
    public ShareSdkConfigItem item;
    /// <summary>
    /// Invoked on a WeChat click, before the share starts.
    /// </summary>
    public Action actionWeChat;
    private ShareSDK.EventHandler onShareResultHandle;

    /// <summary>
    /// Loads the dock's prefab under parent, gives it item and hands it to callBack.
    /// </summary>
    public static void Create(ShareSdkConfigItem item, Transform parent, Action<UIShareSdkDock> callBack = null)
    {
        // The share object loads on first use; asked for first, it is there when the dock and its
        // callers use ShareSdkInterface.Instance.ssdk.
        ShareSdkInterface share = ShareSdkInterface.Instance;
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/ShareSdk/UIShareSdkDock", (obj, data) =>
        {
            UIShareSdkDock dock = NGUITools.AddChild(parent.gameObject, obj).GetComponent<UIShareSdkDock>();
            dock.item = item;
            if (callBack != null)
            {
                callBack(dock);
            }
        });
    }

    void Awake()
    {
        btnShareWeChat = transform.Find("3WeChatShare").gameObject;
        btnShareWeibo = transform.Find("2WeiboShare").gameObject;
        btnShareQZone = transform.Find("1QzoneShare").gameObject;
        table = gameObject.GetComponent<UIGrid>();

        btnShareWeChat.SetActive(true);
        btnShareWeibo.SetActive(false);
        btnShareQZone.SetActive(false);
        // Makes the grid lay itself out again around the one visible button.
        table.repositionNow = true;

        UIEventListener listener = UIEventListener.Get(btnShareWeChat);
        listener.onClick = OnSdkClick;
        listener = UIEventListener.Get(btnShareWeibo);
        listener.onClick = OnSdkClick;
        listener = UIEventListener.Get(btnShareQZone);
        listener.onClick = OnSdkClick;

        // Cached in a field so the same delegate instance can be added and removed.
        onShareResultHandle = OnShareResultHandler;
    }

    void OnDisable()
    {
        isWaittingShare = false;
        ShareSdkInterface.Instance.ssdk.shareHandler -= onShareResultHandle;
    }

    void OnSdkClick(GameObject target)
    {
        if (isWaittingShare)
        {
            D.Log("share == 正在分享，请等待");
            return;
        }
        // The flag is set before the item check, so a null item keeps later clicks blocked until
        // focus is lost or the dock is disabled.
        isWaittingShare = true;

        if (item == null)
        {
            MsgBox.ShowDebug("未填写分享信息");
            return;
        }

        PlatformType platType = default(PlatformType);
        string targetName = target.name.ToLower();
        // Names are lowercased first, so "3WeChatShare" becomes "3wechatshare" and matches
        // "wechat".
        if (targetName.Contains("wechat"))
        {
            platType = PlatformType.WeChatMoments;
            if (actionWeChat != null)
            {
                actionWeChat();
            }
        }
        else if (targetName.Contains("weibo"))
        {
            platType = PlatformType.SinaWeibo;
        }
        else if (targetName.Contains("qzone"))
        {
            platType = PlatformType.QZone;
        }

        // default(PlatformType) marks a name that matched none of the three platforms.
        if (platType == default(PlatformType))
        {
            MsgBox.ShowDebug("未实现的分离类型");
            return;
        }

        // Removing before adding keeps exactly one subscription, however many times this runs.
        ShareSdkInterface.Instance.ssdk.shareHandler -= onShareResultHandle;
        ShareSdkInterface.Instance.ssdk.shareHandler += onShareResultHandle;

        if (item.type == ShareType.DriverLicense)
        {
            DataAmbush.OnEvent(AmbushEvent.shareFromClassGet);
        }

        string URL = item.url;
        string textStr = string.Empty;
        string title = "分享朋友圈";

        D.Log("type = " + platType);
        if (item.type == ShareType.Capture)
        {
            // Capture items share the image at picPath, using weixin as both text and title; other
            // types share item.url as the image URL with a fixed title and empty text.
            ShareSdkInterface.Instance.ShareContentByImagePath(platType, item.weixin, item.picPath, item.weixin);
        }
        else
        {
            ShareSdkInterface.Instance.ShareContent(platType, textStr, URL, title);
        }
    }

    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Detaches on the first result, so only one result per click reaches this dock.
        ShareSdkInterface.Instance.ssdk.shareHandler -= onShareResultHandle;
        if (state == ResponseState.Success && item != null)
        {
            if (item.type == ShareType.DriverLicense)
            {
                DataAmbush.OnEvent(AmbushEvent.shareFromClassGetSuccess);
            }
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            isWaittingShare = false;
        }
    }
}
