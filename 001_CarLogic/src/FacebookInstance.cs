/*
 * Singleton MonoBehaviour that stores callbacks for Facebook actions and turns their string
 * replies into results. Each request method stores one callback. The matching public CallBack
 * method receives the reply text, parses it, updates PlayerInfo or PlayerPrefs where needed, and
 * invokes that callback. Login, invite, share and like share the single OnSuccess slot, and each
 * clears it first, so only the most recent request's callback receives a reply. Like counts go to
 * the server through two static packet senders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;
using LitJson;

public class FacebookInstance : MonoBehaviour
{
    private static FacebookInstance instance;
    public static FacebookInstance Instance
    {
        get
        {
            // First access builds a GameObject that is kept across scene loads and attaches this
            // component. It also copies the invite and like URLs from GlobalConfig into the static
            // fields.
            if (null == instance)
            {
                GameObject obj = new GameObject("FacebookInstanceObj");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<FacebookInstance>();

                urlAppLink = GlobalConfig.FBInviteClickUrl;
                urlPreviewImage = GlobalConfig.FBInviteImg;
                urlLikeId = GlobalConfig.FBHomepage;

                instance.InitSdk();
                return instance;
            }
            else
            {
                return instance;
            }
        }
    }

    private AndroidJavaClass fbClass;
    private AndroidJavaClass getInstance()
    {
        if(null == fbClass)
        {
            fbClass = new AndroidJavaClass("com.welveren.facebookfun.FcacebookFun");
            return fbClass;
        }

        return fbClass;
    }

    public void InitSdk()
    { 
    }
    /// <summary>
    /// Removing a delegate from itself leaves null, so each loop ends after one pass and both
    /// callback slots are emptied. This also drops a pending friend list callback.
    /// </summary>
    public void ClearDelegate()
    {
        while (null != OnSuccess)
        {
        	OnSuccess -= OnSuccess;
        }
        while (null != OnGetFriendList)
        {
        	OnGetFriendList -= OnGetFriendList;
        }
    }


    private System.Action<bool,string> OnSuccess;

    private static string urlAppLink = null;
    private static string urlPreviewImage = null;
    private static string urlLikeId = null;

    /// <summary>
    /// 登陆
    /// </summary>
    public void login(System.Action<bool, string> OnSuccess)
    {
        ClearDelegate();
        this.OnSuccess += OnSuccess;
    }
    public void test(string str) {
        D.Log("test={0}", str);
    }
    /// <summary>
    /// An empty reply means login failed, and the callback gets false with an empty id. Otherwise
    /// the JSON must hold id, name and picture.data.url, which are stored as the player's temporary
    /// Facebook fields.
    /// </summary>
    public void loginCallBack(string sFbInfo)
    {
        D.Log("loginCallBack={0}", sFbInfo);
        bool isLogin = false;
        string FBid = string.Empty;
        if (sFbInfo != string.Empty)
        {
            isLogin = true;
            JsonData retJson = LitJson.JsonData.Parse(sFbInfo) as JsonData;
            string id = retJson.Get<string>("id");
            string name = retJson.Get<string>("name");
            string icon = retJson.GetJsonData("picture").GetJsonData("data").Get<string>("url");

            FBid = id;
            Singleton<GlobalData>.Instance.PlayerInfo.facebookTmpId = FBid;
            Singleton<GlobalData>.Instance.PlayerInfo.facebookName = name;
            Singleton<GlobalData>.Instance.PlayerInfo.facebookTmpUrl = icon;
        }

        if(null != OnSuccess)
        {
            OnSuccess(isLogin, FBid);
        }
    }

    /// <summary>
    /// 邀请好友
    /// </summary>
    public void inviteFriend(System.Action<bool, string> OnSuccess)
    {
        ClearDelegate();
        this.OnSuccess += OnSuccess;
    }

    public void inviteFriendCallBack(string sIsInviteSuccess)
    {
        bool isInviteSuccess = false;
        // Only the exact text "true" counts as success; anything else, including "True", is a
        // failure.
        if (sIsInviteSuccess.Equals("true")) isInviteSuccess = true;

        if (null != OnSuccess)
        {
            OnSuccess(isInviteSuccess, string.Empty);
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="imgPath">分享的图片路径</param>
    public void share(System.Action<bool,string> OnSuccess , string imgPath)
    {
        ClearDelegate();
        this.OnSuccess += OnSuccess;
    }

    public void shareCallBack(string sIsShareSuccess)
    {
        bool isShareSuccess = false;
        if (sIsShareSuccess.Equals("true")) isShareSuccess = true;

        if (null != OnSuccess)
        {
            OnSuccess(isShareSuccess, string.Empty);
        }
    }

    /// <summary>
    /// Like the specified OnSuccess.
    /// </summary>
    /// <param name="OnSuccess">On success.</param>
    public void like(System.Action<bool,string> OnSuccess)
    {
        ClearDelegate();
        this.OnSuccess += OnSuccess;
    }
    /// <summary>
    /// Any reply other than "false" is a like count and must parse as an integer. The player's
    /// temporary id is appended to the FaceBookLike pref, and the count is sent to the server.
    /// </summary>
    public void likeCallBack(string sLikeCount)
    {
        bool isLikeSuccess = false;
        if (!sLikeCount.Equals("false"))
        {
            isLikeSuccess = true;
            PlayerPrefs.SetString("FaceBookLike", PlayerPrefs.GetString("FaceBookLike") + "|" + Singleton<GlobalData>.Instance.PlayerInfo.facebookTmpId);
            RequestUpFBLikeNum(int.Parse(sLikeCount));
        }

        if (null != OnSuccess)
        {
            OnSuccess(isLikeSuccess, sLikeCount);
        }
    }


    public void GetFriendList(System.Action<List<FBFrinedInfo>> OnGetFriendList)
    {
        // Assignment replaces any earlier friend list callback, unlike the += used for OnSuccess.
        this.OnGetFriendList = OnGetFriendList;
    }

    private System.Action<List<FBFrinedInfo>> OnGetFriendList;
    /// <summary>
    /// Expects a JSON object with a data array whose entries each have id, name and
    /// picture.data.url. The parsed list replaces the cached PlayerInfo.FBFrinedList before the
    /// callback runs.
    /// </summary>
    public void GetFriendListCallBack(string jsonFriendList)
    {
        List<FBFrinedInfo> outFrinedList = new List<FBFrinedInfo>();
        JsonData retJson = LitJson.JsonData.Parse(jsonFriendList) as JsonData;
        JsonArray retJsonArray = retJson.Get<JsonArray>("data");
        foreach (JsonData player in retJsonArray)
        {
            FBFrinedInfo info = new FBFrinedInfo();

            string id = player.Get<string>("id");
            string name = player.Get<string>("name");
            string link = player.GetJsonData("picture").GetJsonData("data").Get<string>("url");

            info.facebookId = id;
            info.facebookName = name;
            info.facebookIconLink = link;

            outFrinedList.Add(info);
        }
        Singleton<GlobalData>.Instance.PlayerInfo.FBFrinedList = outFrinedList;

        if (null != OnGetFriendList)
        {
            OnGetFriendList(outFrinedList);
        }
    }		

    /// <summary>
    /// Sends only the player id.
    /// </summary>
    public static void RequestFBLikeNum()
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        NetManager.Instance.GSend(packet, 101, 1);
    }

    /// <summary>
    /// Sends the player id with the new like count.
    /// </summary>
    public static void RequestUpFBLikeNum(int num)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        packet.SetField("fbLikeNum", num);
        NetManager.Instance.GSend(packet, 101, 3);
    }
}
