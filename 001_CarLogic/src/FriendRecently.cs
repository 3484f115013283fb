/*
 * Keeps a per-account list of recently met race players in PlayerPrefs and reads it back.
 * SaveRecentlyPlayer first loads the stored list through RequestRecentlyPlayer, appends the new
 * room members, filters and trims the list, then rewrites the slots. Both paths run
 * FilterFriendList, which removes duplicates and the local player and swaps in FriendManager's own
 * record where one exists. Slot keys combine the gateway server id, the local player id and a slot
 * index, so accounts never read each other's entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendRecently
{
    /// <summary>
    /// Number of PlayerPrefs slots read and written per account, and the cap on the stored list.
    /// </summary>
    public const int Recently_Max = 10;
    /// <summary>
    /// 缓存当前玩的最近玩家；
    /// 怎么区分以前保存的是否是自己的？ 用不同的服务器+玩家id的方法；
    /// 加载时候从缓存中读取，取出前10个显示
    /// </summary>
    public static void SaveRecentlyPlayer(List<RoomMember> memberList)
    {
        // With nothing to add, the existing slots are left untouched.
        if (memberList == null || memberList.Count == 0)
        {
            return;
        }
        // Loading first means new members are appended after the old entries, so the newest end up
        // at the end of the list.
        List<FriendVO> voList = RequestRecentlyPlayer();
        for (int i = 0; i < memberList.Count; i++)
        {
            FriendVO frVO = new FriendVO();
            RoomMember roomMember = memberList[i];
            frVO.id = roomMember.Player.PlayerId;
            frVO.name = roomMember.Player.PlayerName;
            frVO.level = (int)roomMember.Player.Level;
            frVO.sex = roomMember.Player.Sex;
            frVO.vip = (int)roomMember.Player.VipLevel;
            //保存服务器id
            if (frVO.serverid == 0)
            {
                frVO.serverid = CarRaceGlobal.GlobalData.Instance.PlayerInfo.ServerId;
            }
            else
            {
                frVO.serverid = roomMember.Player.ServerId;
            }
            frVO.memLevel = (MembershipLevel)roomMember.Player.MembershipLevel;
            frVO.driversLicence = roomMember.Player.OpenedDriverLevel;
            voList.Add(frVO);
        }
        FilterFriendList(ref voList);
        // Oldest entries are at the front, so the trim drops from index 0. Example: 8 stored plus
        // 5 new gives 13 entries, and the first 3 are removed, leaving slots 0 to 9.
        if (voList.Count > Recently_Max)//容量不够 ，去重存储
        {
            voList.RemoveRange(0, voList.Count - Recently_Max);
        }
        int currServerId = NetManager.GateWay.ServerID;
        int currPlayerId = CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId;
        for (int i = 0; i < voList.Count; i++)
        {
            FriendVO frVO = voList[i];
            // Stores eight pipe-separated fields in the order RequestRecentlyPlayer parses them.
            // The two enums are stored as ints.
            string value = frVO.id + "|" + frVO.name + "|" + frVO.level + "|" + frVO.sex + "|" + frVO.vip + "|" + frVO.serverid + "|" + ((int)frVO.memLevel) + "|" + ((int)frVO.driversLicence);
            // Slot i is rewritten with entry i, so the list order becomes the slot order.
            string key = string.Format("Recently Player.{0}.{1}.{2}", currServerId, currPlayerId, i);
            PlayerPrefs.SetString(key, value);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取最近游戏玩家列表
    /// </summary>
    public static List<FriendVO> RequestRecentlyPlayer()
    {
        int currServerId = NetManager.GateWay.ServerID;
        int currPlayerId = CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId;

        List<FriendVO> voList = new List<FriendVO>();
        // Every slot from 0 to Recently_Max - 1 is checked. Empty or missing slots are skipped, so
        // the result can be shorter than the cap.
        for (int i = 0; i < Recently_Max; i++)
        {
            string key = string.Format("Recently Player.{0}.{1}.{2}", currServerId, currPlayerId, i);
            string value = PlayerPrefs.GetString(key);

            if (!string.IsNullOrEmpty(value))
            {
                FriendVO frVO = new FriendVO();
                string[] strs = value.Split('|');

                frVO.id = int.Parse(strs[0]);
                frVO.name = strs[1];
                frVO.level = int.Parse(strs[2]);
                frVO.sex = int.Parse(strs[3]);
                frVO.vip = int.Parse(strs[4]);
                frVO.serverid = int.Parse(strs[5]);
                frVO.memLevel = (MembershipLevel)int.Parse(strs[6]);

                // Entries written with only seven fields have no licence level, and driversLicence
                // keeps its default.
                if (strs.Length > 7)
                {
                    frVO.driversLicence = (DriverLevelType)int.Parse(strs[7]);
                }
                // Online status is not stored, so every loaded entry is shown as online.
                frVO.online = true;//假设 都是在线的
                voList.Add(frVO);
            }
        }

        FilterFriendList(ref voList);
        return voList;
    }
    /// <summary>
    /// 重名和自己的去重，并刷新显示列表
    /// </summary>
    public static void FilterFriendList(ref List<FriendVO> list)
    {
        if (list == null)
            return;
        //去重
        for (int i = list.Count - 1; i >= 0; i--)
        {
            for (int j = list.Count - 1; j > i; j--)
            {
                if ((list[i] == null && list[j] == null) || list[i].id == list[j].id)
                {
                    list.RemoveAt(i);
                }
            }
        }
        //去掉自己
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId)
            {
                list.RemoveAt(i);
                return;
            }
        }

        // An entry that is already in FriendManager is replaced by that manager's FriendVO, so the
        // list shows the friend data instead of the cached copy.
        for (int i = 0; i < list.Count; i++)
        {
            FriendVO _friend = list[i];
            FriendVO frVO = FriendManager.GetInstance().getFriendVO(_friend.id);

            if (frVO != null)
            {
                list[i] = frVO;
            }
        }
    }
}
