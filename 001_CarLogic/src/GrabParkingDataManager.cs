/*
 * A lazily created singleton that caches the parking data the receiver parses: carport lists per
 * player id, the player's own sorted car list and the friend list. It also tracks unread-message
 * flags. The Enable setter must be set to true before data can be stored; false drops every
 * collection. Until then, setters ignore input and getters return fresh empty lists. The unread
 * state is a two-bit mask, 0x0001 for carports and 0x0002 for cars. A three-state lock, moved by
 * NeedNewMsgLock and the NewMsgStatus setter, stops reading an item from clearing a bit while a
 * lock is held.
 */
using System;
using System.Collections.Generic;
using Glow11;
using CarLogic;
using CarRaceGlobal;

/// <summary>
/// 车位数据
/// </summary>
public class GPDataCarport
{
    /// <summary>
    /// 拥有者Id
    /// </summary>
    public int ownerId;
    /// <summary>
    /// 车位Id
    /// </summary>
    public int cpId;
    /// <summary>
    /// 类型
    /// </summary>
    public int cpType;
    /// <summary>
    /// 是否解锁
    /// </summary>
    public bool unlocked;
    /// <summary>
    /// 等级
    /// </summary>
    public int cpLevel;
    /// <summary>
    /// 车位总收益
    /// </summary>
    public int cpReward;
    /// <summary>
    /// 增加的收益
    /// </summary>
    public int incReward;
    /// <summary>
    /// 增长的魅力
    /// </summary>
    public int incGlamour;
    /// <summary>
    /// 跑车Id
    /// </summary>
    public int carId;
    /// <summary>
    /// 结束时间
    /// </summary>
    public int endTime;
    /// <summary>
    /// 跑车战力
    /// </summary>
    public int carScore;
    /// <summary>
    /// 角色Id
    /// </summary>
    public int roleId;
    /// <summary>
    /// 角色名字
    /// </summary>
    public string roleName;
    /// <summary>
    /// 性别
    /// </summary>
    public int roleSex;
    /// <summary>
    /// 角色外观部件
    /// </summary>
    public string appearString;
    /// <summary>
    /// 公会名字
    /// </summary>
    public string guildName;
    /// <summary>
    /// 公会标志
    /// </summary>
    public int guildLogo;
    /// <summary>
    /// 是否已清洁
    /// </summary>
    public bool isClean;
    /// <summary>
    /// 已贴卡类型
    /// </summary>
    public int cardId;
    /// <summary>
    /// 停放时间
    /// </summary>
    public int parkTime;

    /// <summary>
    /// 是否新的动态消息
    /// </summary>
    public bool newMsg;

    /// <summary>
    /// Shallow copy; every field is a value type or a string, so the copy shares no mutable state
    /// with the original.
    /// </summary>
    public GPDataCarport Clone()
    {
        return MemberwiseClone() as GPDataCarport;
    }
}

/// <summary>
/// 好友数据
/// </summary>
public class GPDataFriend
{
    /// <summary>
    /// 好友Id
    /// </summary>
    public int friendId;
    /// <summary>
    /// 好友名字
    /// </summary>
    public string friendName;
    /// <summary>
    /// 角色等级
    /// </summary>
    public int roleLevel;
    /// <summary>
    /// 性别
    /// </summary>
    public int roleSex;
    /// <summary>
    /// 公会名字
    /// </summary>
    public string guildName;
    /// <summary>
    /// 段位标志
    /// </summary>
    public int rankLogo;
    /// <summary>
    /// VIP等级
    /// </summary>
    public int vipLevel;
    /// <summary>
    /// 亲密度
    /// </summary>
    public int friendDegree;
}

/// <summary>
/// 跑车数据
/// </summary>
public class GPDataCar
{
    /// <summary>
    /// 跑车Id
    /// </summary>
    public int carId;
    /// <summary>
    /// 失效时间
    /// </summary>
    public int endTime;
    /// <summary>
    /// 声望分数
    /// </summary>
    public int carScore;
    /// <summary>
    /// 主人Id
    /// </summary>
    public int roleId;
    /// <summary>
    /// 车位Id
    /// </summary>
    public int cpId;
    /// <summary>
    /// 跑车收入
    /// </summary>
    public int carReward;

    public bool newMsg;
}

/// <summary>
/// 动态数据
/// </summary>
public class GPDataDyInfo
{
    /// <summary>
    /// 动态类型
    /// </summary>
    public int dyType;
    /// <summary>
    /// 动态状态
    /// </summary>
    public int dyStatus;
    /// <summary>
    /// 动态时间
    /// </summary>
    public int dyTime;
    /// <summary>
    /// 好友Id
    /// </summary>
    public int friendId;
    /// <summary>
    /// 好友名字
    /// </summary>
    public string friendName;
    /// <summary>
    /// 跑车Id
    /// </summary>
    public int carId;
    /// <summary>
    /// 主人Id
    /// </summary>
    public int roleId;
    /// <summary>
    /// 主人名字
    /// </summary>
    public string roleName;
}
/// <summary>
/// 泊位广告
/// </summary>
public class GPDataAd
{
    /// <summary>
    /// 好友Id
    /// </summary>
    public int friendId;
    /// <summary>
    /// 好友昵称
    /// </summary>
    public string friendName;
    /// <summary>
    /// 跑车Id
    /// </summary>
    public int carId;
    /// <summary>
    /// 亲密度
    /// </summary>
    public int friendDegree;
    /// <summary>
    /// 卡片奖励
    /// </summary>
    public int cardReward;
}

public class GrabParkingDataManager
{
    /// <summary>
    /// Invoked after every change to the unread mask.
    /// </summary>
    public Action NewMsgCallback;
    /// <summary>
    /// Raised after AddFriend stores an entry. Enabling sets it to an empty lambda and disabling
    /// sets it to null.
    /// </summary>
    public Action AddNewFriend;

    static GrabParkingDataManager _instance;
    public static GrabParkingDataManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GrabParkingDataManager();
            return _instance;
        }
    }
    /// <summary>
    /// Goes from Unlock to NeedLock on NeedNewMsgLock(true), from NeedLock to Lock on the next
    /// NewMsgStatus assignment, and back to Unlock on NeedNewMsgLock(false).
    /// </summary>
    GrabParkingNewMsgLock _newMsgLock;

    int _newMsgStatus;

    bool _enable;

    /// <summary>
    /// There is no getter; callers read the state only through the fallback behavior of each
    /// method.
    /// </summary>
    public bool Enable
    {
        set
        {
            if (value == true)
            {
                // Enabling allocates fresh, empty collections, so any earlier cache is discarded
                // even if the manager was already enabled.
                _dictCarport = new Dictionary<int, List<GPDataCarport>>();
                _listFriend = new List<GPDataFriend>();
                _listCar = new List<GPDataCar>();
                _newMsgLock = GrabParkingNewMsgLock.Unlock;
                AddNewFriend = () =>
                {
                };
            }
            else
            {
                _dictCarport = null;
                _listFriend = null;
                _listCar = null;
                _newMsgLock = GrabParkingNewMsgLock.Unlock;
                AddNewFriend = null;
            }
            _enable = value;
        }
    }

    GrabParkingDeal _lastDeal;
    public GrabParkingDeal LastDeal
    {
        get
        {
            return _lastDeal;
        }
        set
        {
            _lastDeal = value;
        }
    }

    public int NewMsgStatus
    {
        set
        {
            // The mask is applied first; only then does a pending NeedLock become Lock, so the
            // status that arrives with the lock request is kept.
            setNewMsgStatus(value);
            if (_newMsgLock == GrabParkingNewMsgLock.NeedLock)
                _newMsgLock = GrabParkingNewMsgLock.Lock;
        }
    }

    public bool NewMsg
    {
        get
        {
            return (NewCarMsg || NewCarportMsg);
        }
    }

    public bool NewCarMsg
    {
        get
        {
            // Both bits are hidden while the new-feature flag is on, unless
            // TipManager.CanGrabParkFocus allows them.
            var preCondition = (!GlobalConfig.IsOpenNewFeature || TipManager.CanGrabParkFocus());
            return preCondition && ((_newMsgStatus & 0x0002) != 0);
        }
    }

    public bool NewCarportMsg
    {
        get
        {
            var preCondition = (!GlobalConfig.IsOpenNewFeature || TipManager.CanGrabParkFocus());
            return preCondition && ((_newMsgStatus & 0x0001) != 0);
        }
    }

    private void setNewMsgStatus(int status)
    {
        _newMsgStatus = status;
        // The bottom-bar indicator is on whenever either bit is set.
        UIBottomWidget.Current.SetPointUIVisable(UIBottomWidget.BottomWidgetPoint.GrabParkingDyInfo, _newMsgStatus > 0);
        if (NewMsgCallback != null)
            NewMsgCallback();
    }

    public void NeedNewMsgLock(bool isNeed)
    {
        // NeedLock is requested only from Unlock; asking again while NeedLock or Lock is held
        // changes nothing.
        if (isNeed && _newMsgLock == GrabParkingNewMsgLock.Unlock)
            _newMsgLock = GrabParkingNewMsgLock.NeedLock;
        else if (!isNeed)
        {
            // The read status goes to the server only when a lock was actually held, and the lock
            // is then released.
            if (_newMsgLock == GrabParkingNewMsgLock.Lock)
                AccountSend.RequestStatus(SystemStatusType.SystemStatus_GarageDynamicRead);
            _newMsgLock = GrabParkingNewMsgLock.Unlock;
        }
    }

    public void SetReadCarMsg(int carId)
    {
        // Only the first car with this id is marked read.
        for (int i = 0; i < _listCar.Count; i++)
        {
            if (carId == _listCar[i].carId)
            {
                _listCar[i].newMsg = false;
                break;
            }
        }

        // The car bit is cleared only when no lock is held and every cached car is read. Example:
        // mask 3 with one unread car left stays 3; after that car is read it becomes 1.
        if (_newMsgLock != GrabParkingNewMsgLock.Lock && NewCarMsg)
        {
            for (int i = 0; i < _listCar.Count; i++)
            {
                if (_listCar[i].newMsg)
                    return;
            }
            setNewMsgStatus(_newMsgStatus & (~0x0002));
        }
    }

    public void SetReadCarportMsg(int cpId)
    {
        // This is the live cached list for the local player, so the newMsg change below is stored
        // in the cache. If no list is cached, an empty list comes back and nothing is marked.
        var list = GetCarportList(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        for (int i = 0; i < list.Count; i++)
        {
            if (cpId == list[i].cpId)
            {
                list[i].newMsg = false;
                break;
            }
        }

        // Same rule as SetReadCarMsg for the carport bit. With an empty list, no entry is unread,
        // so the bit clears once it is set and no lock is held.
        if (_newMsgLock != GrabParkingNewMsgLock.Lock && NewCarportMsg)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].newMsg)
                    return;
            }
            setNewMsgStatus(_newMsgStatus & (~0x0001));
        }
    }

    /// <summary>
    /// Ranks cars as 1 = in a carport, 2 = not parked and not expired (an endTime of 0 counts
    /// here), 3 = not parked and expired; ties go by ascending carId. Example: a parked car sorts
    /// before an expired unparked one, whatever their ids.
    /// </summary>
    private int sortCarList(GPDataCar carA, GPDataCar carB)
    {
        var payA = 0;
        var payB = 0;
        if (carA.cpId > 0)
            payA = 1;
        else if (carA.endTime > 0 && GrabParkingCommon.IsOutOfLocalTime(carA.endTime))
            payA = 3;
        else
            payA = 2;

        if (carB.cpId > 0)
            payB = 1;
        else if (carB.endTime > 0 && GrabParkingCommon.IsOutOfLocalTime(carB.endTime))
            payB = 3;
        else
            payB = 2;

        if (payA == payB) {
            if (carA.carId != carB.carId) {
                return carA.carId < carB.carId ? -1 : 1;
            }
        }
        else {
            return payA < payB ? -1 : 1;
        }

        return 0;
    }

    List<GPDataCar> _listCar;
    /// <summary>
    /// 设置跑车列表
    /// </summary>
    public void SetCarList(List<GPDataCar> listCar)
    {
        if (!_enable)
            return;
        // Sorts the caller's list in place and keeps that same list object as the cache.
        listCar.Sort(sortCarList);
        _listCar = listCar;
    }
    /// <summary>
    /// 获取跑车列表
    /// </summary>
    public List<GPDataCar> GetCarList()
    {
        if (_enable)
            return _listCar;
        else
            return new List<GPDataCar>();
    }

    Dictionary<int, List<GPDataCarport>> _dictCarport;
    /// <summary>
    /// 更新车位列表
    /// </summary>
    public void UpdateCarport(int playerId, int cpId, GPDataCarport carport)
    {
        if (!_enable)
            return;
        // Updates only players whose list is already cached. cpId must map to an existing
        // position, so it must be at least 1 and no larger than the list's count.
        if (_dictCarport.ContainsKey(playerId))
        {
            _dictCarport[playerId][GrabParkingCommon.getCarportPosById(cpId)] = carport;
			// The 3D view is told the 0-based position, not the carport id.
			UI3DParking.Current.UpdateCarport(playerId, GrabParkingCommon.getCarportPosById(cpId));
        }
    }
    /// <summary>
    /// 设置车位列表
    /// </summary>
    public void SetCarportList(int playerId, List<GPDataCarport> listCarport)
    {
        if (!_enable)
            return;
        // Replaces any previous list for this player, whether it is the local player or a friend.
        _dictCarport[playerId] = listCarport;
    }

    /// <summary>
    /// 获取车位列表
    /// </summary>
    public List<GPDataCarport> GetCarportList(int playerId)
    {
        if (_enable && _dictCarport.ContainsKey(playerId))
        {
            // Returns the cached list itself, so changes the caller makes are visible to later
            // readers.
            return _dictCarport[playerId];
        }
        return new List<GPDataCarport>();
    }

    List<GPDataFriend> _listFriend;

    /// <summary>
    /// 设置好友列表
    /// </summary>
    public void SetFriendList(List<GPDataFriend> listFriend)
    {
        if (!_enable)
            return;
        _listFriend = listFriend;
        // The same list is also pushed to FriendManager so both stay in step.
        FriendManager.GetInstance().UpdateFriendList(listFriend);
    }

    /// <summary>
    /// 添加新好友
    /// </summary>
    public void AddFriend(FriendVO friend)
    {
        if (!_enable)
            return;
        //新手引导期间只添加引导好友
        if (TipManager.CanGrabParkFocus() && Singleton<TipManager>.Instance.CurrentStep(FocusId.GrabParkFocus) <= 11
            && friend.id != GrabParkingNewBee.FriendId)
        {
            return;
        }
        var listFriend = new GPDataFriend()
        {
            friendId = friend.id,
            friendName = friend.name,
            guildName = friend.guild_name,
            vipLevel = friend.vip,
            roleLevel = friend.level,
            roleSex = friend.sex,
            friendDegree = friend.friendShip,
            rankLogo = friend.rankLogo
        };
        bool isInit = false;
        // A friend already present is replaced in its slot, so ids are not duplicated and order is
        // kept; new friends are appended.
        for (int i = 0; i < _listFriend.Count; i++)
        {
            if (_listFriend[i].friendId == listFriend.friendId)
            {
                _listFriend[i] = listFriend;
                isInit = true;
                break;
            }
        }
        if (!isInit)
        {
            _listFriend.Add(listFriend);
        }

        if (AddNewFriend != null)
            AddNewFriend();
    }

    /// <summary>
    /// 获取好友列表
    /// </summary>
    public List<GPDataFriend> GetFriendList()
    {
        if (_enable)
            return _listFriend;
        return new List<GPDataFriend>();
    }

    /// <summary>
    /// 获取好友数据
    /// </summary>
    public GPDataFriend GetFriendData(int friendId)
    {
        if (_enable)
        {
            for (int i = 0; i < _listFriend.Count; i++)
            {
                if (_listFriend[i].friendId == friendId)
                {
                    return _listFriend[i];
                }
            }
        }
        // Also reached whenever the manager is disabled, because the search is skipped.
        D.LogError("GPData------Don't find FriendId:" + friendId);
        return new GPDataFriend();
    }
}
