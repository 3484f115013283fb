/*
 * Wraps the ShareSDK component. A lazily created singleton loads a prefab, keeps its ShareSDK
 * component across scene loads and routes the SDK's result callbacks to logging handlers.
 * SetSharePlatformByChannalId reads per-channel WeChat keys from config and initialises the SDK,
 * and the share methods build a ShareContent and send it to a platform. A successful share reports
 * a condition to the game server and shows a toast. The prefab loads asynchronously, so ssdk stays
 * null until the load callback has run, and every member that touches ssdk depends on that.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;

public class ShareSdkInterface
{
    public static ShareSdkInterface _instance = null;
    public static ShareSdkInterface Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShareSdkInterface();
                // Creation and init happen together on first access, so each instance starts the
                // prefab load once.
                _instance.init();
            }
            return _instance;
        }
    }

    public ShareSDK ssdk;
    private string prefabPath = "ResUIPrefabs/ShareSdk/ShareSdk";

    //--------------------------Init-----------------------------------

    void init()
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(prefabPath, (obj, data) =>
        {
            //创建界面
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            if (go != null)
            {
                // Kept across scene changes so the same SDK object and its handlers stay in use.
                GameObject.DontDestroyOnLoad(go);
                ssdk = go.transform.GetComponent<ShareSDK>();
            }
            // The handlers are wired inside the callback because ssdk exists only from this point
            // on.
            ssdk.authHandler = OnAuthResultHandler;
            ssdk.shareHandler = OnShareResultHandler;
            
            ssdk.showUserHandler = OnGetUserInfoResultHandler;
            ssdk.getFriendsHandler = OnGetFriendsResultHandler;
            ssdk.followFriendHandler = OnFollowFriendResultHandler;

        }, null, false, false);
    }

    public void SetSharePlatformByChannalId()
    {
        // Outside an SDK build this leaves both the SDK config and GlobalConfig.IsShareOpen
        // untouched.
        if (!EnvUtil.IsSdk())
        {
            return;
        }


        string channelId = bellera.BelleRaUtil.getInstance().getChannelID();
        ShareParamConfigItem shareItem = ShareParamConfigItem.GetParamByChannelId(channelId);

        D.Log("get share param config item");

        // With no config row for the channel, sharing is turned off and the SDK setup is skipped.
        if (shareItem == null)
        {
            GlobalConfig.IsShareOpen = false;
            return;
        }

        string appId = shareItem.weChatAppId;
        string appSecret = shareItem.weChatAppSecret;
        D.Log("wechatAppid {0}", appId);
        // Missing WeChat keys also turn sharing off, but the keys are still written and InitParam
        // still runs.
        if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(appSecret))
        {
            GlobalConfig.IsShareOpen = false;
        }
        // Only the WeChat Moments platform gets its keys from the channel config here.
        WeChatMoments w = ssdk.devInfo.wechatMoments;
        w.AppId = appId;
        w.AppSecret = appSecret;

        D.Log("ssdk.initParam");

        ssdk.InitParam();

    }

    //------------------Share---------------------------------------
    public void ShareContent(PlatformType platType, string text, string url, string title)
    {
        ShareContent content = new ShareContent();
        content.SetText(text);
        // The url argument is set as the image URL, not as a link.
        content.SetImageUrl(url);
        content.SetTitle(title);
        content.SetShareType(2);
        ssdk.ShareContent(platType, content);
    }

    public void ShareContentByImagePath(PlatformType platType, string text, string ImagePath, string title)
    {
        ShareContent content = new ShareContent();
        content.SetText(text);
        content.SetImagePath(ImagePath);
        content.SetTitle(title);
        //必须加上这句，微信为了区别消息和朋友圈，加上了这个参数
        content.SetShareType(2);
        D.Log("Share  " + text + " " + title);
        ssdk.ShareContent(platType, content);
    }

	/// <summary>
	/// Needs the WeChat client; without it a toast is shown and nothing is shared. A null item
	/// falls back to the config row for car id -1. The share goes to WeChat Moments with empty
	/// text, that row's url as the image and a localized title.
	/// </summary>
	public void ShareWeChat(ShareSdkConfigItem item)
	{
		if (!ssdk.shareSDKUtils.IsClientValid(PlatformType.WeChat))
		{
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("WeChat_client_is_not_installed"), 2f, ToastMark.correct);
            return;
        }

        if (item == null)
        {
            D.Log("item is null");
            item = ShareSdkConfigItem.GetByCarId(-1);
        }

        string URL = item.url;
        string textStr = string.Empty;
        string title = Singleton<UIText>.Instance.GetTextValue("ShareWechatMoment");
        

        Instance.ShareContent(PlatformType.WeChatMoments, textStr, URL, title);
    }
    //-----------------------------------------------------------------
    #region 平台返回事件
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // result may be null here, in which case the log prints "null" instead.
        D.Log("auth begin reqID=" + reqID + "state=" + state + "type=" + type + "result=" + (result == null ? "null" : result.ToString()));
        if (state == ResponseState.Success)
        {
            print("authorize success !Platform :" + type);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print(MiniJSON.jsonEncode(result));
            print("Get userInfo success !Platform :" + type);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        print("share callback");
        if (state == ResponseState.Success)
        {
            print("share successfully - share result :");
            print(MiniJSON.jsonEncode(result));
            //分享成功给服务器发送条件
            NetModule.NetPacket packet = new NetModule.NetPacket();
            // Reports condition 323 with value 1 for the current player to the server.
            packet.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
            packet.SetField("condId", 323);
            packet.SetField("value", 1);
            NetManager.Instance.GSend(packet, 75, 19);
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ShareSuccess"), 2f, ToastMark.correct);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            // The SDK's error message is shown to the player as it is.
            Toast.MakeText(result["msg"].ToString(), 2f, ToastMark.correct);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ShareCancel"), 2f, ToastMark.correct);
        }
    }

    void OnGetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnFollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

    /// <summary>
    /// This class is not a MonoBehaviour, so the handlers' print calls resolve to this helper,
    /// which sends the text to the game's log.
    /// </summary>
    void print(string str)
    {
        D.Log(str);
    }
}
