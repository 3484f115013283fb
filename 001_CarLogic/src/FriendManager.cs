/*
 * Keeps the client's friend list and blacklist in one shared instance, created on first use, and
 * raises UI callbacks when they change. The friend dictionary stays null until setFriendList first
 * runs, and isValid reports that, so before then friend queries return null or false and addFriend
 * does nothing. The blacklist is stored twice: full records in dictBlacklist for display, and ids
 * in SocialityData.Data.BlacklistIds, which IsInBlacklist reads. AddBlacklistIds touches only the
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;

public class FriendManager
{
    private static FriendManager m_Instance;

    private Dictionary<int, FriendVO> dictFriend;

    private Dictionary<int, FriendVO> dictBlacklist = new Dictionary<int, FriendVO>();

    private bool bApplyAddFriend;

    private string playerKey = string.Empty;
    #region 外部接口

    /// <summary>
    /// The callbacks start as empty lambdas, so invoking them works with no subscriber.
    /// FriendApplyRefresh has no default and stays null until assigned.
    /// </summary>
    public System.Action applyFriendStatusChange = () => { };
    public System.Action friendStatusChange = () => { };
    public System.Action<int> addNewFriend = (playerId) => { };
    public System.Action FriendApplyRefresh;

    #endregion

    private FriendManager()
    {
        // Reads the zone and player id from GlobalData, so the first GetInstance call must come
        // after those are set.
        playerKey = GlobalData.Instance.ZoneConfig.ZoneId+ GlobalData.Instance.PlayerInfo.PlayerId.ToString() + "blackList";
    }

    public static FriendManager GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new FriendManager();
        }
        return m_Instance;
    }

    public bool isValid()
    {
        return dictFriend != null;
    }

    public void clear()
    {
        if (isValid())
        {
            dictFriend.Clear();
        }
    }

    public bool hasApplyAddFriend()
    {
        return bApplyAddFriend;
    }

    public void setHasApplyAddFriend(bool hasApply)
    {
        bApplyAddFriend = hasApply;
        // Shows or hides the bottom bar's friend-apply marker to match the flag, then notifies
        // listeners.
        UIBottomWidget.Current.SetPointUIVisable(UIBottomWidget.BottomWidgetPoint.FriendApply, bApplyAddFriend);

        if (applyFriendStatusChange != null)
            applyFriendStatusChange();
    }

    public void RequestFriend()
    {
        FriendSendData.RequestFriendGroupMember(1, 1000);
    }

    #region 黑名单相关

    public bool IsInBlacklist(int playerId)
    {
        return SocialityData.Data.BlacklistIds.Contains(playerId);
    }

    public List<FriendVO> GetBlacklist()
    {
        // Checks the friend dictionary, not the blacklist, so this returns null until
        // setFriendList has run, even when blacklist entries exist.
        if (isValid())
        {
            List<FriendVO> blackList = new List<FriendVO>(dictBlacklist.Values);
            blackList.Sort(BlackListSort);
            return blackList;
        }
        return null;
    }

    private int BlackListSort(FriendVO current, FriendVO next)
    {
        // Orders the newest blackdate first: dates 200 and 100 sort as 200, 100. Equal dates also
        // return 1, never 0.
        int nResult = 0;
        if (current.blackdate > next.blackdate)
        {
            nResult = -1;
        }
        else
        {
            nResult = 1;
        }
        return nResult;
    }

    public void UpdateBlacklist(List<FriendVO> blacklist)
    {
        // Replaces both stores wholesale, so entries missing from the new list are dropped.
        dictBlacklist.Clear();
        SocialityData.Data.BlacklistIds.Clear();
        foreach (var friendVO in blacklist)
        {
            dictBlacklist[friendVO.id] = friendVO;
            SocialityData.Data.BlacklistIds.Add(friendVO.id);
        }
    }
    public void RemoveBlacklist(int playerId)
    {
        dictBlacklist.Remove(playerId);
        SocialityData.Data.BlacklistIds.Remove(playerId);
    }
    public void AddBlacklistIds(int playerId)
    {
        SocialityData.Data.BlacklistIds.Add(playerId);
    }

    public void AddToBlacklist(FriendVO friendVo)
    {
        dictBlacklist[friendVo.id] = friendVo;
        SocialityData.Data.BlacklistIds.Add(friendVo.id);
    }
    #endregion

    public void UpdateFriendList(List<GPDataFriend> listFriend)
    {
        if (isValid())
        {
            for (int i = 0; i < listFriend.Count; i++)
            {
                // Only updates the friendship value of players already in the list. Ids not there
                // are skipped, not added.
                if (checkIsFriend(listFriend[i].friendId))
                {
                    int id = listFriend[i].friendId;
                    dictFriend[id].friendShip = listFriend[i].friendDegree;
                }
            }
        }
    }

    public void setFriendList(List<FriendVO> listFriend)
    {
        if (isValid())
        {
            dictFriend.Clear();
        }
        else
        {
            dictFriend = new Dictionary<int, FriendVO>();
        }

        for (int i = 0; i < listFriend.Count; i++)
        {
            // Dictionary.Add throws on a duplicate id, so the incoming list must hold each id
            // once.
            dictFriend.Add(listFriend[i].id, listFriend[i]);
        }
    }

    public List<FriendVO> getFriendList()
    {
        if (isValid())
        {
            // Returns a new list over the same FriendVO objects, so callers can reorder it without
            // touching the dictionary.
            return new List<FriendVO>(dictFriend.Values);
        }
        return null;
    }

    public bool checkIsFriend(int friendId)
    {
        if (isValid())
        {
            return dictFriend.ContainsKey(friendId);
        }
        return false;
    }

    public FriendVO getFriendVO(int friendId)
    {
        if (isValid() && checkIsFriend(friendId))
        {
            return dictFriend[friendId];
        }
        return null;
    }

    public void addFriend(FriendVO friend)
    {
        if (isValid())
        {
            // Assigning by index replaces an existing entry with the same id. The parking data is
            // told next, and addNewFriend fires before friendStatusChange.
            dictFriend[friend.id] = friend;
            GrabParkingDataManager.Instance.AddFriend(friend);
            if (addNewFriend != null)
                addNewFriend(friend.id);
            if (friendStatusChange != null)
                friendStatusChange();
        }
    }

    public void delFriend(int friendId)
    {
        if (isValid() && checkIsFriend(friendId))
        {
            dictFriend.Remove(friendId);
            if (friendStatusChange != null)
                friendStatusChange();
        }
    }
}
