/*
 * Static facade over FacebookInstance for login, invite, share, like and friend list calls, plus
 * checks on the player's stored Facebook state in GlobalData. Share logs in first when needed. The
 * friend list is served from the PlayerInfo cache once that cache is filled. Like state is read
 * back from a PlayerPrefs string that FacebookInstance appends to.
 */
using CarRaceGlobal;
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FacebookFun
{
    /// <summary>
    /// Each GetLikeTotalNum call adds its callback here, so earlier subscribers stay attached.
    /// </summary>
    public static System.Action<int> LikeTotalNumCell;
    /// <summary>
    /// Either the permanent facebookId or the facebookTmpId set by a login callback counts as
    /// logged in.
    /// </summary>
    public static bool isLogin()
    {
        if (!string.IsNullOrEmpty(Singleton<GlobalData>.Instance.PlayerInfo.facebookId))
        {
            return true;
        }
        else if (!string.IsNullOrEmpty(Singleton<GlobalData>.Instance.PlayerInfo.facebookTmpId))
        {
            return true;
        }
        return false;
    }

    public static void login(System.Action<bool, string> _callBackLogin)
    {
        FacebookInstance.Instance.login(_callBackLogin);
    }

    public static void inviteFriend(System.Action<bool, string> _callBackInviteFriend)
    {
        FacebookInstance.Instance.inviteFriend(_callBackInviteFriend);
    }

    public static void share(System.Action<bool, string> _callBackShare, string imgPath)
    {
        if (isLogin())
        {
            FacebookInstance.Instance.share(_callBackShare, imgPath);
        }
        else
        {
            //authentication 
            FacebookInstance.Instance.login(delegate(bool ret, string FBid)
            {
                // Success is judged by the returned id, not by the bool.
                if (string.IsNullOrEmpty(FBid))
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_LoginFail"), 2, ToastMark.correct);
                }
                else
                {
                    FacebookInstance.Instance.share(_callBackShare, imgPath);
                }
            });
        }
    }

    public static void like(System.Action<bool, string> _callBackLike)
    {
        FacebookInstance.Instance.like(_callBackLike);
    }

    public static bool isLike()
    {
        bool isLiked = false;
        // The stored value is ids joined with '|'. The player has liked if facebookTmpId matches
        // any piece.
        string[] str = PlayerPrefs.GetString("FaceBookLike").Split('|');
        if (str != null && str.Length > 0)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == Singleton<GlobalData>.Instance.PlayerInfo.facebookTmpId)
                {
                    isLiked = true;
                    break;
                }
            }
        }
        return isLiked;
    }


    public static void GetLikeTotalNum(System.Action<int> LikeTotalNumCell)
    {
        FacebookFun.LikeTotalNumCell += LikeTotalNumCell;
        FacebookInstance.RequestFBLikeNum();
    }

    public static void SetLikeTotalNum(int num)
    {
        FacebookInstance.RequestUpFBLikeNum(num);
    }

    public static void GetFriendList(System.Action<List<FBFrinedInfo>> _callBackGetFriendList)
    {
        // An empty cache triggers a native request. Otherwise the cached list is returned at once,
        // so it is not refreshed while non-empty.
        if (Singleton<GlobalData>.Instance.PlayerInfo.FBFrinedList.Count == 0)
        {
            _GetFriendList(_callBackGetFriendList);
        }
        else
        {
            _callBackGetFriendList(Singleton<GlobalData>.Instance.PlayerInfo.FBFrinedList);
        }
    }

    /// <summary>
    /// Linear search of the cached friend list. Returns null when the id is absent or the cache is
    /// empty.
    /// </summary>
    public static FBFrinedInfo GetFaceBookIcon(string facebookid)
    {
        foreach (var item in Singleton<GlobalData>.Instance.PlayerInfo.FBFrinedList)
        {
            if (facebookid == item.facebookId)
            {
                return item;
            }
        }
        return null;
    }

    private static void _GetFriendList(System.Action<List<FBFrinedInfo>> _callBackGetFriendList)
    {
        FacebookInstance.Instance.GetFriendList(_callBackGetFriendList);
    }
}
public class FBFrinedInfo
{
    public string facebookId;
    public string facebookName;
    public string facebookIconLink;
}
