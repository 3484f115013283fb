// Stand-in for ShareSDK for Unity (not rebuilt): keeps the share content and answers the registered handler that nothing was shared.
using System.Collections;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Unknown = 0,
        SinaWeibo = 1,
        QZone = 6,
        WeChat = 22,
        WeChatMoments = 23,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public class WeChatMoments
    {
        public string AppId;
        public string AppSecret;
    }

    public class DevInfoSet
    {
        public WeChatMoments wechatMoments = new WeChatMoments();
    }

    public class ShareSDKImpl
    {
        // No share client is installed here.
        public bool IsClientValid(PlatformType platform)
        {
            return false;
        }
    }

    public class ShareContent
    {
        public readonly Hashtable shareParams = new Hashtable();

        public void SetText(string text) { shareParams["text"] = text; }
        public void SetImageUrl(string imageUrl) { shareParams["imageUrl"] = imageUrl; }
        public void SetImagePath(string imagePath) { shareParams["imagePath"] = imagePath; }
        public void SetTitle(string title) { shareParams["title"] = title; }
        public void SetShareType(int type) { shareParams["type"] = type; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public DevInfoSet devInfo = new DevInfoSet();
        public ShareSDKImpl shareSDKUtils = new ShareSDKImpl();
        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;
        int reqID;

        public void InitParam()
        {
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            reqID++;
            if (shareHandler != null)
            {
                // Every share is answered at once, inside this call, with Fail, so the handler
                // runs before reqID is returned; the real SDK calls back later with the platform's
                // result.
                shareHandler(reqID, ResponseState.Fail, platform, new Hashtable { { "msg", "ShareSDK is not available" }, { "stack", string.Empty } });
            }
            return reqID;
        }
    }

    public class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonSerializer.Serialize(json);
        }
    }
}
