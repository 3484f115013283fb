/*
 * Decodes incoming friend and social packets into FriendVO and FriendApplyInfo objects. It updates
 * the shared FriendManager, SocialityData and ChatSystem state and raises the matching
 * FriendAction callbacks so handlers can react. Process switches first on the main protocol number
 * and then on the sub number, and each case reads named fields from the packet, most often as
 * parallel lists indexed by position. Required lists are indexed directly; optional lists start
 * empty and are filled only when present, so a missing or short optional list leaves the object's
 * default value. Cases that store data write to the singletons before raising callbacks, so
 * handlers that read those singletons see the new state.
 */
using System;
using System.Collections.Generic;
using NetModule;

/**
 * @description 好友接受数据模块
 **/
public class FriendReceiveData : IModuleReceive
{
    /// <summary>
    /// Main protocol number for the friend module; every sub code below except
    /// SubKartingGetPlayerInfo is handled under it.
    /// </summary>
    private const int MainFriend = 27;
    /// <summary>
    /// Main protocol number under which only SubKartingGetPlayerInfo is handled here.
    /// </summary>
    private const int MainMap = 10;

    /// <summary>
    /// Sub protocol numbers used by the switch in Process, one per packet type decoded below. Sub
    /// numbers are compared only after the main number matches, so the same value could mean
    /// something else under another main number.
    /// </summary>
    private const int SubFriendListQuery = 2;
    private const int SubFriendNameQuery = 52;
    private const int SubFriendOnlineQuery = 54;
    private const int SubDDDFriendList = 26;
    private const int SubFriendRecently = 24;
    private const int SubFriendDelete = 6;
    private const int SubFriendAdd = 4;
    private const int SubFriendInviteNotify = 56;
    private const int SubNotifyMsg = 59;
    private const int SubFriendCheck = 8;
    private const int SubFriendApplyList = 12;
    private const int SubFriendRefuseApplyFriend = 19;
    private const int SubFriendAcceptApplyFriend = 16;
    private const int SubFriendRandomQuery = 22;
    private const int SubFriendBlackListQueryAll = 32;
    private const int SubFriendBlackAdd = 34;
    private const int SubFriendBlackDelete = 36;
    private const int SubReportPlayer = 38;
    private const int SubAddFriendOffline = 44;
    private const int SubAddFriendUpdateStatus = 42;
    private const int SubRefusedFriend = 20;
    private const int SubApplyPushFriend = 9;
    private const int SubFriendApplyFriendNotify = 17;
    private const int SubApplyPushFriendApply = 40;
    private const int SubKartingGetPlayerInfo = 61;

	/// <summary>
	/// The class holds no state of its own; all decoded data goes to shared singletons.
	/// </summary>
	public FriendReceiveData()
	{

	}
    /// <summary>
    /// Returns true for any packet whose main number is MainFriend or MainMap, even when the sub
    /// number matches no case and nothing is done. Returns false for every other main number, which
    /// lets the caller offer the packet to another module. A missing required field, or a required
    /// list shorter than the id list, is not guarded here and ends in whatever GetField or the list
    /// indexer does.
    /// </summary>
    public bool Process(NetPacket pack)
	{
		int protocolMain = pack.protocolMain;
		int protocolSub = pack.protocolSub;
        // Main-number check first; the sub switch inside only runs for the friend module.
        if (protocolMain == MainFriend)
		{
            switch (protocolSub)
            {
                    #region 查找好友列表信息
				case SubFriendListQuery:
				{
                    // Starts empty, so the manager is overwritten with an empty list when groupId
                    // is not 1 or friendCount is 0.
                    List<FriendVO> friendList = new List<FriendVO>();
                    int groupId = (int)pack.GetField("groupId");
                    // Only group 1 carries data. For any other group the capacity fields in
                    // SocialityData are left as they were, and an empty friend list is stored.
                    if (groupId == 1)
                    {
                        int friendMax = (int)pack.GetField("friendMax");
                        int friendNum = (int)pack.GetField("friendNum");
                        int fereId = (int)pack.GetField("fereId");
                        // Capacity and fereId are written before the count check, so they are
                        // refreshed even when the player has no friends.
                        SocialityData.Data.FriendMax = friendMax;
                        SocialityData.Data.FriendNum = friendNum;
                        SocialityData.Data.fereId = fereId;

                        int friendCount = (int)pack.GetField("friendCount");
                        // The count only gates the reads; the loop below runs over
                        // friendIds.Count, and every required list must be at least that long.
                        if (friendCount != 0)
                        {
                            // Required parallel lists: entry i of each belongs to friendIds[i].
                            List<int> friendIds = pack.GetField<List<int>>("friendIds");
                            List<string> friendNames = pack.GetField<List<string>>("friendNames");
                            List<int> levels = pack.GetField<List<int>>("levels");
                            List<int> sexs = pack.GetField<List<int>>("sexs");
                            List<int> status = pack.GetField<List<int>>("status");
                            List<string> guildNames = pack.GetField<List<string>>("guildNames");
                            List<int> rankLogos = pack.GetField<List<int>>("rankLogos");
                            List<int> vips = pack.GetField<List<int>>("vips");
                            List<int> memLevels = pack.GetField<List<int>>("memLevels");
                            List<int> blacks = pack.GetField<List<int>>("blacks");
                            List<int> professionRoomPowers = pack.GetField<List<int>>("professionRoomPowers");
                            List<int> driverLevels = pack.GetField<List<int>>("driverLevels");
                            List<int> friendDegree = pack.GetField<List<int>>("friendDegree");
                            // Optional lists start empty, so the Count > i checks in the loop fall
                            // back to the value object's defaults when the server omits a list.
                            List<int> logoutTimes = new List<int>();
                            if (pack.HasField("logoutTimes", "DEFAULT"))
                            {
                                logoutTimes = pack.GetField<List<int>>("logoutTimes");
                            }
                            List<int> zoneIds = new List<int>();
                            if (pack.HasField("zoneIds", "DEFAULT"))
                            {
                                zoneIds = pack.GetField<List<int>>("zoneIds");
                            }
                            List<string> avatars = new List<string>();
                            if (pack.HasField("avatars", "DEFAULT"))
                            {
                                avatars = pack.GetField<List<string>>("avatars");
                            }
                            List<int> nobleGrades = new List<int>();
                            if (pack.HasField("nobleGrades", "DEFAULT"))
                            {
                                nobleGrades = pack.GetField<List<int>>("nobleGrades");
                            }
                            List<int> nobleLevels = new List<int>();
                            if (pack.HasField("nobleLevels", "DEFAULT"))
                            {
                                nobleLevels = pack.GetField<List<int>>("nobleLevels");
                            }
                            List<NetPacket> qqVipInfos = new List<NetPacket>();
                            if (pack.HasField("qqVipInfos", "DEFAULT"))
                            {
                                qqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
                            }
                            // Each index i describes one friend across all the lists. For example,
                            // friendIds [11, 12] with status [STATUS_OFF_LINE, any other value]
                            // give two objects, the first offline and the second online.
                            for (int i = 0; i < friendIds.Count; i++)
                            {
                                FriendVO vo = new FriendVO();
                                vo.id = friendIds[i];
                                vo.name = friendNames[i];
                                vo.level = levels[i];
                                vo.sex = sexs[i];
                                // Any status other than STATUS_OFF_LINE counts as online; the raw
                                // value is kept in vo.status a few lines below.
                                vo.online = status[i] == InviteDefine.STATUS_OFF_LINE ? false : true;
                                vo.vip = vips[i];
                                vo.memLevel = (MembershipLevel)memLevels[i];
                                vo.black = blacks[i];
                                // The list itself is read without a presence check, but each index
                                // is guarded; a shorter list leaves roomPower at its default for
                                // the later friends.
                                if (professionRoomPowers.Count > i)
                                {
                                    vo.roomPower = (RoomPower)professionRoomPowers[i];
                                }
                                vo.driversLicence = (DriverLevelType)driverLevels[i];
                                vo.guild_name = guildNames[i];
                                vo.rankLogo = rankLogos[i];
                                vo.friendShip = friendDegree[i];
                                vo.status = status[i];
                                // Optional-field pattern: with a logoutTimes list of length 1 and
                                // two friends, friend 0 gets logoutTimes[0] and friend 1 keeps its
                                // default.
                                vo.logoutTimes = logoutTimes.Count > i ? logoutTimes[i] : vo.logoutTimes;
                                vo.serverid = zoneIds.Count > i ? zoneIds[i] : vo.serverid;
                                vo.avatar = avatars.Count > i ? avatars[i] : vo.avatar;
                                vo.nobleGrade = nobleGrades.Count > i ? nobleGrades[i] : vo.nobleGrade;
                                vo.noblelevel = nobleLevels.Count > i ? nobleLevels[i] : vo.noblelevel;
                                // qqVipInfos holds one nested packet per friend, each converted by
                                // QQPrivilegesTools.GetVipInfo; friends past the end of the list
                                // get no such info.
                                if (qqVipInfos != null && i < qqVipInfos.Count)
                                {
                                    vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfos[i]);
                                }
                                friendList.Add(vo);
                            }
                        }
                    }
                    // The decoded list is stored, then the list is read back from the manager.
                    // Both callbacks therefore receive what the manager holds rather than the
                    // local list.
                    FriendManager.GetInstance().setFriendList(friendList);
					List<FriendVO> friends = FriendManager.GetInstance().getFriendList();
                    if (FriendAction.Instance.onReceiveFriendList != null)
                    {
                        FriendAction.Instance.onReceiveFriendList(friends);
                    }
                    // The invitee callback receives the same list instance as onReceiveFriendList,
                    // so a change one handler makes to it is visible to the other.
                    FriendAction.Instance.onReceiveInviteeList(friends);
				}
					break;
                #endregion
                #region 模糊查找好友列表信息
                // Name search results are not stored in FriendManager; they go only to
                // onReceiveFriendList.
                case SubFriendNameQuery:
                {
                    List<FriendVO> inviteeList = new List<FriendVO>();
                    int clientRoleCount = (int)pack.GetField("RoleCount");
                    // A zero RoleCount skips decoding and sends an empty list to the callback.
                    if (clientRoleCount != 0)
                    {
                        List<int> roleIDs = pack.GetField<List<int>>("roleIds");
                        List<string> roleNames = pack.GetField<List<string>>("roleNames");
                        List<int> levels = pack.GetField<List<int>>("levels");
                        List<int> genders = pack.GetField<List<int>>("sexs");
                        List<string> m_guildNames = pack.GetField<List<string>>("guildNames");
                        List<int> m_rankLogos = pack.GetField<List<int>>("rankLogos");
                        List<int> vips = pack.GetField<List<int>>("vips");
                        // Every list read here is required and indexed directly up to
                        // roleIDs.Count.
                        for (int i = 0; i < roleIDs.Count; i++)
                        {
                            FriendVO vo = new FriendVO();
                            vo.id = roleIDs[i];
                            vo.name = roleNames[i];
                            vo.level = levels[i];
                            vo.sex = genders[i];
                            vo.guild_name = m_guildNames[i];
                            vo.rankLogo = m_rankLogos[i];
                            // Search results are always marked online; no status list is read for
                            // this case.
                            vo.online = true;
                            vo.vip = vips[i];
                            inviteeList.Add(vo);
                        }
                    }
                    if (FriendAction.Instance.onReceiveFriendList != null)
                    {
                        FriendAction.Instance.onReceiveFriendList(inviteeList);
                    }
                }
                break;
                #endregion
                #region 在线查找好友列表信息 && 快速交友
                // Online lookup and quick-match results are not stored in FriendManager; the
                // decoded objects go to both the invitee and friend list callbacks.
                case SubFriendOnlineQuery:
                {
                    // Both lists receive the same FriendVO instances, so an edit made through one
                    // callback's list is seen through the other.
                    List<FriendVO> vo_lst = new List<FriendVO>();
                    List<FriendVO> vo_friend_lst = new List<FriendVO>();
                    // A zero RoleCount skips decoding and both callbacks get empty lists.
                    int clientRoleCount = (int)pack.GetField("RoleCount");
                    if (clientRoleCount != 0)
                    {
                        List<int> roleIDs = pack.GetField<List<int>>("roleIds");
                        List<string> roleNames = pack.GetField<List<string>>("roleNames");
                        List<int> levels = pack.GetField<List<int>>("levels");
                        List<int> genders = pack.GetField<List<int>>("sexs");
                        List<string> m_guildNames = pack.GetField<List<string>>("guildNames");
                        List<int> m_rankLogos = pack.GetField<List<int>>("rankLogos");
                        List<int> vips = pack.GetField<List<int>>("vips");
                        List<int> memLevels = pack.GetField<List<int>>("memLevels");
                        List<int> professionRoomPowers = pack.GetField<List<int>>("professionRoomPowers");
                        List<int> driverLevels = pack.GetField<List<int>>("driverLevels");
                        List<int> isApplys = pack.GetField<List<int>>("isApplys");
                        List<int> statuss = pack.GetField<List<int>>("statuss");
                        List<string> avatars = new List<string>();
                        if (pack.HasField("avatars", "DEFAULT"))
                        {
                            avatars = pack.GetField<List<string>>("avatars");
                        }
                        List<int> zoneIds = new List<int>();
                        if (pack.HasField("zoneIds", "DEFAULT"))
                        {
                            zoneIds = pack.GetField<List<int>>("zoneIds");
                        }
                        List<int> nobleGrades = new List<int>();
                        if (pack.HasField("nobleGrades", "DEFAULT"))
                        {
                            nobleGrades = pack.GetField<List<int>>("nobleGrades");
                        }
                        List<int> nobleLevels = new List<int>();
                        if (pack.HasField("nobleLevels", "DEFAULT"))
                        {
                            nobleLevels = pack.GetField<List<int>>("nobleLevels");
                        }
                        List<NetPacket> qqVipInfos = new List<NetPacket>();
                        if (pack.HasField("qqVipInfos", "DEFAULT"))
                        {
                            qqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
                        }
                        // Required lists here are the eleven read above without a presence check;
                        // professionRoomPowers is read that way too but guarded per index.
                        for (int i = 0; i < roleIDs.Count; i++)
                        {
                            FriendVO vo = new FriendVO();
                            vo.id = roleIDs[i];
                            vo.name = roleNames[i];
                            vo.level = levels[i];
                            vo.sex = genders[i];
                            vo.guild_name = m_guildNames[i];
                            vo.rankLogo = m_rankLogos[i];
                            vo.vip = vips[i];
                            vo.memLevel = (MembershipLevel)memLevels[i];
                            if (professionRoomPowers.Count > i)
                            {
                                vo.roomPower = (RoomPower)professionRoomPowers[i];
                            }
                            vo.driversLicence = (DriverLevelType)driverLevels[i];
                            // isApplys uses 0 for false and any nonzero value for true.
                            vo.isApply = isApplys[i] == 0 ? false : true;
                            // Every result here is marked online regardless of statuss; the raw
                            // status is still copied into vo.status.
                            vo.online = true;
                            vo.status = statuss[i];
                            vo.avatar = avatars.Count > i ? avatars[i] : vo.avatar;
                            vo.serverid = zoneIds.Count > i ? zoneIds[i] : vo.serverid;
                            vo.nobleGrade = nobleGrades.Count > i ? nobleGrades[i] : vo.nobleGrade;
                            vo.noblelevel = nobleLevels.Count > i ? nobleLevels[i] : vo.noblelevel;
                            if (qqVipInfos != null && i < qqVipInfos.Count)
                            {
                                vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfos[i]);
                            }
                            vo_friend_lst.Add(vo);
                            vo_lst.Add(vo);
                        }
                    }
                    // The invitee callback runs first, then the friend list callback.
                    FriendAction.Instance.onReceiveInviteeList(vo_friend_lst);
                    if (FriendAction.Instance.onReceiveFriendList != null)
                    {
                        FriendAction.Instance.onReceiveFriendList(vo_lst);
                    }
                }
				break;
                #endregion
                #region 随便聊聊模块
                // Unlike the other list cases there is no count field. The lists are read
                // directly, and an empty roleIds list sends empty lists to both callbacks.
                case SubDDDFriendList:
                {
                    List<FriendVO> inviteeList = new List<FriendVO>();
                    List<FriendVO> vo_friend_lst = new List<FriendVO>();
                    List<int> roleIDs = pack.GetField<List<int>>("roleIds");
                    List<string> roleNames = pack.GetField<List<string>>("roleNames");
                    List<int> levels = pack.GetField<List<int>>("levels");
                    List<int> genders = pack.GetField<List<int>>("sexs");
                    List<int> status = pack.GetField<List<int>>("status");
                    List<int> vips = pack.GetField<List<int>>("vips");
                    List<int> memLevels = pack.GetField<List<int>>("memLevels");
                    List<int> driverLevels = pack.GetField<List<int>>("driverLevels");
                    List<int> zoneIds = new List<int>();
                    if (pack.HasField("zoneIds", "DEFAULT"))
                    {
                        zoneIds = pack.GetField<List<int>>("zoneIds");
                    }
                    List<string> avatars = new List<string>();
                    // Avatars come from the key player_avatar in this packet, not avatars as in
                    // the other list cases.
                    if (pack.HasField("player_avatar", "DEFAULT"))
                    {
                        avatars = pack.GetField<List<string>>("player_avatar");
                    }
                    List<int> nobleGrades = new List<int>();
                    if (pack.HasField("nobleGrades", "DEFAULT"))
                    {
                        nobleGrades = pack.GetField<List<int>>("nobleGrades");
                    }
                    List<int> nobleLevels = new List<int>();
                    if (pack.HasField("nobleLevels", "DEFAULT"))
                    {
                        nobleLevels = pack.GetField<List<int>>("nobleLevels");
                    }
                    List<NetPacket> qqVipInfos = new List<NetPacket>();
                    if (pack.HasField("qqVipInfos", "DEFAULT"))
                    {
                        qqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
                    }
                    // Required lists here are roleIds, roleNames, levels, sexs, status, vips,
                    // memLevels and driverLevels; no guild name or rank logo is read.
                    for (int i = 0; i < roleIDs.Count; i++)
                    {
                        FriendVO vo = new FriendVO();
                        vo.id = roleIDs[i];
                        vo.name = roleNames[i];
                        vo.level = levels[i];
                        vo.sex = genders[i];
                        vo.vip = vips[i];
                        vo.memLevel = (MembershipLevel)memLevels[i];
                        vo.driversLicence = (DriverLevelType)driverLevels[i];
                        // Same online rule as the friend list: any value other than
                        // STATUS_OFF_LINE counts as online.
                        vo.online = status[i] == InviteDefine.STATUS_OFF_LINE ? false : true;
                        vo.status = status[i];
                        vo.serverid = zoneIds.Count > i ? zoneIds[i] : vo.serverid;
                        vo.avatar = avatars.Count > i ? avatars[i] : vo.avatar;
                        vo.nobleGrade = nobleGrades.Count > i ? nobleGrades[i] : vo.nobleGrade;
                        vo.noblelevel = nobleLevels.Count > i ? nobleLevels[i] : vo.noblelevel;
                        if (qqVipInfos != null && i < qqVipInfos.Count)
                        {
                            vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfos[i]);
                        }
                        // As in the online lookup, both lists hold the same objects.
                        vo_friend_lst.Add(vo);
                        inviteeList.Add(vo);
                    }
                    FriendAction.Instance.onReceiveInviteeList(vo_friend_lst);
                    if (FriendAction.Instance.onReceiveFriendList != null)
                    {
                        FriendAction.Instance.onReceiveFriendList(inviteeList);
                    }
                }
                break;
                #endregion
                #region 最近游玩过的
                // Refreshes players already held by FriendRecently with status, avatar, zone,
                // noble and room power data, then passes them to the invitee callback. Nothing new
                // is created here.
                case SubFriendRecently:
                {
                    List<FriendVO> friends = new List<FriendVO>();
                    List<int> roleIDs = pack.GetField<List<int>>("roleIds");
                    List<int> status = pack.GetField<List<int>>("status");
                    List<int> professionRoomPowers = pack.GetField<List<int>>("professionRoomPowers");
                    List<string> avatars = new List<string>();
                    if (pack.HasField("avatars", "DEFAULT"))
                    {
                        avatars = pack.GetField<List<string>>("avatars");
                    }
                    // zoneIds is required here and indexed directly for every match, unlike the
                    // optional zone lists in other cases.
                    List<int> zoneIds = pack.GetField<List<int>>("zoneIds");
                    List<int> nobleGrades = new List<int>();
                    if (pack.HasField("nobleGrades", "DEFAULT"))
                    {
                        nobleGrades = pack.GetField<List<int>>("nobleGrades");
                    }
                    List<int> nobleLevels = new List<int>();
                    if (pack.HasField("nobleLevels", "DEFAULT"))
                    {
                        nobleLevels = pack.GetField<List<int>>("nobleLevels");
                    }
                    List<NetPacket> qqVipInfos = new List<NetPacket>();
                    if (pack.HasField("qqVipInfos", "DEFAULT"))
                    {
                        qqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
                    }
                    // The objects returned here are updated in place, so the new values also show
                    // wherever these same objects are referenced.
                    List<FriendVO> recently_list = FriendRecently.RequestRecentlyPlayer();
                    // The update only runs when the server returned as many ids as the local list
                    // holds; on a mismatch nothing is updated and no callback is raised.
                    if (roleIDs.Count == recently_list.Count)
                    {
                        // Each server id is matched against every local entry, so output follows
                        // the server's order. For example, ids [5, 7] with local entries [7, 5]
                        // give [player 5, player 7]. A local list holding the same id twice adds
                        // that player twice.
                        for (int i = 0; i < roleIDs.Count; i++)
                        {
                            for (int j = 0; j < recently_list.Count; j++)
                            {
                                if (roleIDs[i] == recently_list[j].id)
                                {
                                    FriendVO friend = recently_list[j];
                                    // Online is any status other than STATUS_OFF_LINE, and data is
                                    // taken from index i of the server lists, not j.
                                    friend.online = status[i] == InviteDefine.STATUS_OFF_LINE ? false : true;
                                    friend.status = status[i];
                                    friend.avatar = avatars.Count > i ? avatars[i] : friend.avatar;
                                    friend.serverid = zoneIds[i];
                                    friend.noblelevel = nobleLevels.Count > i ? nobleLevels[i] : friend.noblelevel;
                                    friend.nobleGrade = nobleGrades.Count > i ? nobleGrades[i] : friend.nobleGrade;
                                    if (qqVipInfos != null && i < qqVipInfos.Count)
                                    {
                                        friend.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfos[i]);
                                    }
                                    if (professionRoomPowers.Count > i)
                                    {
                                        friend.roomPower = (RoomPower)professionRoomPowers[i];
                                    }
                                    friends.Add(friend);
                                }
                            }
                        }
                        // Raised only on the matching-count path, with just the players that
                        // matched an id.
                        FriendAction.Instance.onReceiveInviteeList(friends);
                    }
                }
                break;
                #endregion
                #region 删除好友
                // Removes the player from FriendManager and always reports true to the callback;
                // the packet carries no result field.
                case SubFriendDelete:
				{
					int playerId = (int)pack.GetField("playerId");
					FriendManager.GetInstance().delFriend(playerId);
                    if (FriendAction.Instance.onReceiveRemoveFriend != null)
                    {
                        FriendAction.Instance.onReceiveRemoveFriend(true);
                    }
				}
					break;
                #endregion
                #region 添加好友
                case SubFriendAdd:
				{
					int result = (int)pack.GetField("result");
					// A result of 1 means the friend was added and a negative result shows the
					// server's message. Zero and other positive values do nothing except raise the
					// callback below.
					if (result == 1)
					{
						FriendVO vo = new FriendVO();
						vo.id = (int)pack.GetField("friendId");
						vo.name = (string)pack.GetField("friendName");
						vo.level = (int)pack.GetField("level");
						vo.sex = (int)pack.GetField("sex");
						// online arrives as a bool here, not as a status code as in the list
						// cases.
						vo.online = (bool)pack.GetField("online");
						vo.vip = (int)pack.GetField("vip");
                        // memLevel uses the generic GetField<int> while the other fields use
                        // casts; both must yield an int.
                        vo.memLevel = (MembershipLevel)pack.GetField<int>("memLevel");
						vo.guild_name = (string)pack.GetField("guildName");
                        if (pack.HasField("avatar", "DEFAULT"))
                        {
                            vo.avatar = (string)pack.GetField("avatar");
                        }
                        if (pack.HasField("zoneId", "DEFAULT"))
                        {
                            vo.serverid = (int)pack.GetField("zoneId");
                        }
                        if (pack.HasField("nobleGrade", "DEFAULT"))
                        {
                            vo.nobleGrade = (int)pack.GetField("nobleGrade");
                        }
                        if (pack.HasField("nobleLevel", "DEFAULT"))
                        {
                            vo.noblelevel = (int)pack.GetField("nobleLevel");
                        }
                        if (pack.HasField("qqVipInfo", "DEFAULT"))
                        {
                            vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(pack.GetField<NetPacket>("qqVipInfo"));
                        }
						// Only successful adds reach FriendManager.
						FriendManager.GetInstance().addFriend(vo);
					}
					else if (result < 0)
					{
                        Toast.MakeText((string)pack.GetField("message"), 2, ToastMark.correct);
					}
                    // Raised for every result, so the handler cannot assume the add succeeded.
                    if (FriendAction.Instance.onReceiveAddFriend != null)
                    {
                        FriendAction.Instance.onReceiveAddFriend();
                    }
				}
					break;
                #endregion
                #region 邀请组队
                // Team invite from another player; the room details are decoded and handed to
                // onReceiveInvite after the tip frame is registered.
                case SubFriendInviteNotify:
				{
					int playerId = (int)pack.GetField("player_id");
					string playerName = (string)pack.GetField("player_name");
					int roomId = (int)pack.GetField("room_id");
					string password = (string)pack.GetField("password");
					int subType = (int)pack.GetField("room_mode");
					int dataType = (int)pack.GetField("roomChannel");
					int gameMode = (int)pack.GetField("game_mode");
					int roomLevel = (int)pack.GetField("room_level");
					// source decides whether the extra fields read below are present in the
					// packet.
					FriendListType source = (FriendListType)pack.GetField("source");
                    int nobleLevel = (int)pack.GetField("nobleLevel");
                    int nobleGrade = (int)pack.GetField("nobleGrade");
                    // CupidHall监护模式，需要额外的约会信息
                    int vipLevel = 0;
                    // Defaults are sent when the invite is not CupidNewInvite; marriageHistory is
                    // never read from the packet and stays 0.
                    string avatar = string.Empty;
                    int viprank = 0;
                    int glamourRand = 0;
                    int marriageHistory = 0;
                    int playerSex = 0;
                    // Only this source carries vipLevel, avatar, vipRank, glamourRank and
                    // playerSex; reading them for other sources is skipped.
                    if (source == FriendListType.CupidNewInvite)
                    {
                        vipLevel = (int)pack.GetField("vipLevel");
                        avatar = (string)pack.GetField("avatar");
                        viprank = (int)pack.GetField("vipRank");
                        glamourRand = (int)pack.GetField("glamourRank");
                        playerSex = (int)pack.GetField("playerSex");
                    }
                    // Packs room data into one string in the order room id, room mode, game mode,
                    // channel. For example, room 1203, mode 2, game mode 5 and channel 1 give
                    // "1203_2_5_1".
                    string info = roomId + "_" + subType + "_" + gameMode + "_" + dataType;
                        // Registered before the callback, so the tip frame is set up when the
                        // invite handler runs.
                        Singleton<TipUIFrameManager>.Instance.RegisterFriendAction();
                        if (FriendAction.Instance.onReceiveInvite != null)
                        {
                            // The password travels separately from the packed info string.
                            FriendAction.Instance.onReceiveInvite(playerId, playerName, password, info, source, nobleLevel, nobleGrade, vipLevel, avatar,
                                viprank, glamourRand, marriageHistory, playerSex);
                        }
				}
					break;
                #endregion
                #region 通知信息
                // Shows the server's message as a toast; no state changes.
                case SubNotifyMsg:
                {
                    string msg = (string)pack.GetField("message");
                    Toast.MakeText(msg, 2, ToastMark.correct);
                }
                break;
                #endregion
                #region 上线好友校验
                // Passes the check result through unchanged; its meaning is left to the handler.
                case SubFriendCheck:
                {
                    int result = (int)pack.GetField("result");
                    if (FriendAction.Instance.onReceiveCheckFriend != null)
                    {
                        FriendAction.Instance.onReceiveCheckFriend(result);
                    }
                }
                break;
                #endregion
                #region 获取好友申请列表
                // Each application is a nested packet. avatar and zoneId are required per entry,
                // while the noble fields are optional.
                case SubFriendApplyList:
                {
                    List<NetPacket> applyList = pack.GetField<List<NetPacket>>("ApplyList");
                    List<FriendApplyInfo> vo_list = new List<FriendApplyInfo>();
                    for (int i = 0; i < applyList.Count; i++)
                    {
                        FriendApplyInfo vo = new FriendApplyInfo();
                        vo.id = (int)applyList[i].GetField("playerId");
                        vo.name = (string)applyList[i].GetField("playerName");
                        vo.level = (int)applyList[i].GetField("level");
                        vo.sex = (int)applyList[i].GetField("sex");
                        vo.vip = (int)applyList[i].GetField("vip");
                        vo.memLevel = (MembershipLevel)applyList[i].GetField<int>("memLevel");
                        vo.applydate = (int)applyList[i].GetField("applyTime");
                        vo.avatar = (string)applyList[i].GetField("avatar");
                        vo.serverId = (int)applyList[i].GetField("zoneId");
                        // fereId comes from the outer packet and is rewritten on every iteration
                        // with the same value; with an empty ApplyList it is not updated at all.
                        if (pack.HasField("fereId", "DEFAULT"))
                        {
                            int fereId = (int)pack.GetField("fereId");
                            SocialityData.Data.fereId = fereId;
                        }
                        if(applyList[i].HasField("nobleLevel", "DEFAULT"))
                        {
                            vo.noblelevel = (int)applyList[i].GetField("nobleLevel");
                        }
                        if (applyList[i].HasField("nobleGrade", "DEFAULT"))
                        {
                            vo.nobleGrade = (int)applyList[i].GetField("nobleGrade");
                        }
                        vo_list.Add(vo);
                    }

                    // The list is forwarded only; applications are not stored in FriendManager.
                    if (FriendAction.Instance.onReceiveApplyList != null)
                    {
                        FriendAction.Instance.onReceiveApplyList(vo_list);
                    }
                }
                break;
                #endregion
                #region 通知角色申请已拒绝加为好友
                case SubFriendRefuseApplyFriend:
                {
                    // Forwards the ids of refused applications; FriendManager is not touched here.
                    List<int> applyIdList = pack.GetField<List<int>>("applyIdList");

                    if (FriendAction.Instance.onReceiveRefuseApplyAddFriend != null)
                    {
                        FriendAction.Instance.onReceiveRefuseApplyAddFriend(applyIdList);
                    }
                }
                break;
                #endregion
                #region 允许角色申请加为好友
                case SubFriendAcceptApplyFriend:
                {
                    int result = (int)pack.GetField("result");
                    int applyId = (int)pack.GetField("applyId");
                    // Defaults to Fail when result is not a defined FriendApplyResponseType value,
                    // so an unknown code never becomes an unnamed enum value.
                    FriendApplyResponseType type = FriendApplyResponseType.Fail;
                    if (Enum.IsDefined(typeof(FriendApplyResponseType), result))
                    {
                        type = (FriendApplyResponseType)result;
                    }
                    // Only result 1 counts as success. The success toast uses localized text, and
                    // the callback receives the mapped type.
                    if (result == 1)
                    {
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GAMEROOM_ADDFRIENDSUCCESS"), 2, ToastMark.correct);
                        if (FriendAction.Instance.onReceiveApplyAddFriend != null)
                        {
                            FriendAction.Instance.onReceiveApplyAddFriend(type);
                        }
                    }
                    else
                    {
                        // On failure the transparent loading overlay is dismissed and the server's
                        // message is shown; onReceiveApplyAddFriend is not raised.
                        Loading.DismissTransparent();
                        Toast.MakeText((string)pack.GetField("message"), 2, ToastMark.correct);
                    }
                }
                break;
                #endregion
                #region 随机推荐列表
                // Random recommendation list. Every field except qqVipInfo is required on each
                // nested entry, and results go only to onReceiveFriendList.
                case SubFriendRandomQuery:
                {
                    List<NetPacket> playerList = pack.GetField<List<NetPacket>>("RecommendList");
                    List<FriendVO> friendLst = new List<FriendVO>();
                    for (int index = 0; index < playerList.Count; index++)
                    {
                        NetPacket player = playerList[index];
                        FriendVO vo = new FriendVO();
                        vo.id = (int)player.GetField("playerId");
                        vo.name = (string)player.GetField("playerName");
                        vo.level = (int)player.GetField("level");
                        vo.sex = (int)player.GetField("sex");
                        vo.online = (bool)player.GetField("online");
                        vo.vip = (int)player.GetField("vip");
                        vo.memLevel = (MembershipLevel)player.GetField<int>("memLevel");
                        // isApply is 0 for false and any other value for true.
                        vo.isApply = ((int)player.GetField("isApply") == 0) ? false : true;
                        vo.avatar = (string)player.GetField("avatar");
                        vo.serverid = (int)player.GetField("zoneId");
                        vo.noblelevel = (int)player.GetField("nobleLevel");
                        vo.nobleGrade = (int)player.GetField("nobleGrade");
                        if (player.HasField("qqVipInfo", "DEFAULT"))
                        {
                            vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(player.GetField<NetPacket>("qqVipInfo"));
                        }
                        friendLst.Add(vo);
                    }
                    if (FriendAction.Instance.onReceiveFriendList != null)
                    {
                        FriendAction.Instance.onReceiveFriendList(friendLst);
                    }
                }
                break;
                #endregion
                #region 获取全部黑名单
                // One page of the blacklist: index and count describe this page, while totalCount
                // and limitCount describe the whole list.
                case SubFriendBlackListQueryAll:
                {
                    int index = pack.GetField<int>("index");
                    int count = pack.GetField<int>("count");
                    int total = pack.GetField<int>("totalCount");
                    int limitCount = pack.GetField<int>("limitCount");
                    // Limits are written before the count check, so they update even on an empty
                    // page.
                    SocialityData.Data.BlacklistMax = limitCount;
                    SocialityData.Data.BlacklistNum = total;
                    List<FriendVO> blackList = new List<FriendVO>();
                    // The per-player lists are read only when this page has entries; the loop then
                    // runs over roleIds.Count.
                    if (count != 0)
                    {
                        List<int> roleIds = pack.GetField<List<int>>("roleIds");
                        List<string> roleNames = pack.GetField<List<string>>("roleNames");
                        List<int> levels = pack.GetField<List<int>>("levels");
                        List<int> sexs = pack.GetField<List<int>>("sexs");
                        List<int> status = pack.GetField<List<int>>("status");
                        List<int> vips = pack.GetField<List<int>>("vips");
                        List<int> memLevels = pack.GetField<List<int>>("memLevels");
                        List<int> datetimes = pack.GetField<List<int>>("datetimes");
                        List<int> zoneIds = new List<int>();
                        // zoneIds presence is detected by a null result from GetField rather than
                        // by HasField as for the other optional lists.
                        if (pack.GetField<List<int>>("zoneIds") != null)
                        {
                            zoneIds = pack.GetField<List<int>>("zoneIds");
                        }
                        List<string> avatars = new List<string>();
                        if (pack.HasField("avatars", "DEFAULT"))
                        {
                            avatars = pack.GetField<List<string>>("avatars");
                        }
                        List<int> nobleGrades = new List<int>();
                        if (pack.HasField("nobleGrades", "DEFAULT"))
                        {
                            nobleGrades = pack.GetField<List<int>>("nobleGrades");
                        }
                        List<int> nobleLevels = new List<int>();
                        if (pack.HasField("nobleLevels", "DEFAULT"))
                        {
                            nobleLevels = pack.GetField<List<int>>("nobleLevels");
                        }
                        List<NetPacket> qqVipInfos = new List<NetPacket>();
                        if (pack.HasField("qqVipInfos", "DEFAULT"))
                        {
                            qqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
                        }
                        for (int i = 0; i < roleIds.Count; i++)
                        {
                            FriendVO vo = new FriendVO();
                            vo.id = roleIds[i];
                            vo.name = roleNames[i];
                            vo.level = levels[i];
                            vo.sex = sexs[i];
                            vo.online = status[i] == InviteDefine.STATUS_OFF_LINE ? false : true;
                            vo.vip = vips[i];
                            vo.memLevel = (MembershipLevel)memLevels[i];
                            vo.status = status[i];
                            // Every entry here is blacklisted, so black is set to 1 and blackdate
                            // holds the server's time value.
                            vo.black = 1;
                            vo.blackdate = datetimes[i];
							vo.serverid = zoneIds.Count > i ? zoneIds[i] : vo.serverid;
                            vo.avatar = avatars.Count > i ? avatars[i] : vo.avatar;
                            vo.nobleGrade = nobleGrades.Count > i ? nobleGrades[i] : vo.nobleGrade;
                            vo.noblelevel = nobleLevels.Count > i ? nobleLevels[i] : vo.noblelevel;
                            if (qqVipInfos != null && i < qqVipInfos.Count)
                            {
                                vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfos[i]);
                            }
                            blackList.Add(vo);
                        }
                        // The chat system gets the raw id list only when the page has entries.
                        ChatSystem.GetInstance().ReceiveBlackList(roleIds);
                    }
                    // The manager is updated even with an empty list. The list passed on is the
                    // one read back from the manager, together with this page's index and count.
                    FriendManager.GetInstance().UpdateBlacklist(blackList);
                    List<FriendVO> vos = FriendManager.GetInstance().GetBlacklist();
                    if (FriendAction.Instance.onReceiveAllBlackLisk != null)
                    {
                        FriendAction.Instance.onReceiveAllBlackLisk(index, count, vos);
                    }
                }
                break;
                #endregion
                #region 添加黑名单
                // Here result 0 means success, the opposite convention from adding a friend, where
                // 1 is success.
                case SubFriendBlackAdd:
                {
                    int result = (int)pack.GetField("result");
                    int playerId = (int)pack.GetField("toPlayerId");
                    if (result == 0)
                    {
                        // On success the id is added to both the chat system and the manager; the
                        // callback then runs for any result.
                        ChatSystem.GetInstance().AddBlackList(playerId);
                        FriendManager.GetInstance().AddBlacklistIds(playerId);
                    }

                    if (FriendAction.Instance.onReceiveAddBlackLisk != null)
                    {
                        FriendAction.Instance.onReceiveAddBlackLisk(result, playerId);
                    }
                }
                break;
                #endregion
                #region 删除黑名单
                case SubFriendBlackDelete:
                {
                    int result = (int)pack.GetField("result");
                    int playerId = (int)pack.GetField("toPlayerId");
                    // On success the id leaves both the chat blacklist and the manager's
                    // blacklist. A stored friend object for that player, if any, has its black
                    // flag cleared so friend views no longer mark it.
                    if (result == 0)
                    {
                        ChatSystem.GetInstance().RemoveBlackList(playerId);
                        FriendManager.GetInstance().RemoveBlacklist(playerId);
                        FriendVO friendVO = FriendManager.GetInstance().getFriendVO(playerId);
                        if (friendVO != null)
                        {
                            friendVO.black = 0;
                        }
                    }
                    if (FriendAction.Instance.onReceiveRemoveBlackLisk != null)
                    {
                        FriendAction.Instance.onReceiveRemoveBlackLisk(result, playerId);
                    }
                }
                break;
                #endregion
                #region 举报角色
                // Forwards result and the toPlayerId value to the report callback unchanged.
                case SubReportPlayer:
                {
                    int result = (int)pack.GetField("result");
                    int success = pack.GetField<int>("toPlayerId");
                    if (FriendAction.Instance.onReceiveReportPlayer != null)
                    {
                        FriendAction.Instance.onReceiveReportPlayer(result, success);
                    }
                }
                break;
                #endregion
                #region 发送好友申请时，接收下线
                // This case and the next each forward a single status value; neither touches
                // stored state.
                case SubAddFriendOffline:
                {
                    int status = (int)pack.GetField("status");
                    if (FriendAction.Instance.onReceiveBeAddFriendOff != null)
                    {
                        FriendAction.Instance.onReceiveBeAddFriendOff(status);
                    }
                }
                break;
                #endregion
                #region 发送申请加好友时，接收在线推送
                case SubAddFriendUpdateStatus:
                {
                    int status = (int)pack.GetField("status");
                    if (FriendAction.Instance.onReceiveBeAddFriendStatus != null)
                    {
                        FriendAction.Instance.onReceiveBeAddFriendStatus(status);
                    }
                }
                break;
                #endregion
                #region 删除角色申请进行好友
                // Removes the player from FriendManager; no callback is raised.
                case SubRefusedFriend:
                {
                    int playerId = pack.GetField<int>("playerId");
                    FriendManager.GetInstance().delFriend(playerId);
                }
                break;
                #endregion
                #region 角色申请加为好友推送
                // Builds a friend from the pushed fields, stores it with addFriend and then passes
                // the same object to the callback. memLevel and the noble fields are not read
                // here.
                case SubApplyPushFriend:
                {
                    FriendVO friend = new FriendVO();
                    friend.id = (int)pack.GetField("friendId");
                    friend.name = (string)pack.GetField("friendName");
                    friend.level = (int)pack.GetField("level");
                    friend.sex = (int)pack.GetField("sex");
                    friend.online = (bool)pack.GetField("online");
                    friend.vip = (int)pack.GetField("vip");
                    friend.guild_name = (string)pack.GetField("guildName");
                    if (pack.HasField("avatar", "DEFAULT"))
                    {
                        friend.avatar = (string)pack.GetField("avatar");
                    }
                    if (pack.HasField("zoneId", "DEFAULT"))
                    {
                        friend.serverid = (int)pack.GetField("zoneId");
                    }
                    // Stored before the callback, so the handler finds the new friend in the
                    // manager.
                    FriendManager.GetInstance().addFriend(friend);
                    if (FriendAction.Instance.onReceiveApplyPushFriendOk != null)
                    {
                        FriendAction.Instance.onReceiveApplyPushFriendOk(friend);
                    }
                }
                break;
                #endregion
                #region 通知角色添加好友申请
                // Incoming friend request. Nothing is stored; the request goes to the callback
                // after the apply tip frame is registered.
                case SubFriendApplyFriendNotify:
                {
                    FriendApplyInfo vo = new FriendApplyInfo();
                    vo.id = (int)pack.GetField("playerId");
                    vo.name = (string)pack.GetField("playerName");
                    vo.level = (int)pack.GetField("level");
                    vo.sex = (int)pack.GetField("sex");
                    vo.vip = (int)pack.GetField("vip");
                    vo.applydate = (int)pack.GetField("applyTime");
                    //使用最新的弹框
                    Singleton<TipUIFrameManager>.Instance.RegisterFriendApplyAction();
                    if (FriendAction.Instance.onReceiveQuestApplyAddFriend != null)
                    {
                        FriendAction.Instance.onReceiveQuestApplyAddFriend(vo);
                    }
                }
                break;
                #endregion
                #region 角色申请加为好友推送可以加入程序
                // Like the notify case, but the packet also carries online and optional noble
                // fields. It is stored nowhere and only forwarded.
                case SubApplyPushFriendApply:
                {
                    FriendApplyInfo vo = new FriendApplyInfo();
                    vo.id = (int)pack.GetField("playerId");
                    vo.name = (string)pack.GetField("playerName");
                    vo.level = (int)pack.GetField("level");
                    vo.sex = (int)pack.GetField("sex");
                    vo.vip = (int)pack.GetField("vip");
                    vo.applydate = (int)pack.GetField("applyTime");
                    vo.online = (bool)pack.GetField("online");
                    if (pack.HasField("nobleLevel", "DEFAULT"))
                    {
                        vo.noblelevel = (int)pack.GetField("nobleLevel");
                    }
                    if (pack.HasField("nobleGrade", "DEFAULT"))
                    {
                        vo.nobleGrade = (int)pack.GetField("nobleGrade");
                    }
                    if (FriendAction.Instance.onReceiveApplyPushFriend != null)
                    {
                        FriendAction.Instance.onReceiveApplyPushFriend(vo);
                    }
                }
                break;
                #endregion
            }
		}
        else if (protocolMain == MainMap)
        {
            switch(protocolSub)
            {
                #region 获取角色附近信息
                // Nearby players lookup under MainMap. The lists use singular keys such as
                // playerId and level.
                case SubKartingGetPlayerInfo:
                {
                    List<FriendVO> friendList = new List<FriendVO>();
                    // A zero playerCount skips decoding and the callback gets an empty list.
                    int clientRoleCount = (int)pack.GetField("playerCount");
                    if (clientRoleCount != 0)
                    {
                        // These first lists use direct casts from GetField, while the later ones
                        // use the generic form; either way each must hold the listed element type.
                        List<int> roleIDs = (List<int>)pack.GetField("playerId");
                        List<string> roleNames = (List<string>)pack.GetField("playerName");
                        List<int> levels = (List<int>)pack.GetField("level");
                        List<int> genders = (List<int>)pack.GetField("sex");
                        List<string> m_guildNames = (List<string>)pack.GetField("guildName");
                        List<int> vips = pack.GetField<List<int>>("vip");
                        List<int> memLevels = pack.GetField<List<int>>("memLevel");
                        List<int> status = pack.GetField<List<int>>("online");
                        List<int> zoneIds = new List<int>();
                        // zoneId presence is detected by a null result rather than by HasField.
                        if (pack.GetField<List<int>>("zoneId") != null)
                        {
                            zoneIds = pack.GetField<List<int>>("zoneId");
                        }
                        List<string> avatars = new List<string>();
                        if (pack.HasField("avatar", "DEFAULT"))
                        {
                            avatars = pack.GetField<List<string>>("avatar");
                        }
                        List<int> nobleGrades = new List<int>();
                        if (pack.HasField("nobleGrades", "DEFAULT"))
                        {
                            nobleGrades = pack.GetField<List<int>>("nobleGrades");
                        }
                        List<int> nobleLevels = new List<int>();
                        if (pack.HasField("nobleLevels", "DEFAULT"))
                        {
                            nobleLevels = pack.GetField<List<int>>("nobleLevels");
                        }
                        List<NetPacket> qqVipInfos = new List<NetPacket>();
                        if (pack.HasField("qqVipInfos", "DEFAULT"))
                        {
                            qqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
                        }
                        for (int i = 0; i < roleIDs.Count; i++)
                        {
                            FriendVO vo = new FriendVO();
                            vo.id = roleIDs[i];
                            vo.name = roleNames[i];
                            vo.level = levels[i];
                            vo.sex = genders[i];
                            vo.guild_name = m_guildNames[i];
                            vo.vip = vips[i];
                            vo.memLevel = (MembershipLevel)memLevels[i];
                            // Only an exact STATUS_ON_LINE value counts as online here, stricter
                            // than the other cases, where anything not offline counts.
                            vo.online = (status[i] == InviteDefine.STATUS_ON_LINE);
                            vo.serverid = zoneIds.Count > i ? zoneIds[i] : vo.serverid;
                            vo.avatar = avatars.Count > i ? avatars[i] : vo.avatar;
                            vo.noblelevel = nobleLevels.Count > i ? nobleLevels[i] : vo.noblelevel;
                            vo.nobleGrade = nobleGrades.Count > i ? nobleGrades[i] : vo.nobleGrade;
                            if (qqVipInfos != null && i < qqVipInfos.Count)
                            {
                                vo.qqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfos[i]);
                            }
                            friendList.Add(vo);
                        }
                    }
                    // Results go only to the callback; FriendManager is not updated.
                    if (FriendAction.Instance.onReceiveFriendList != null)
                    {
                        FriendAction.Instance.onReceiveFriendList(friendList);
                    }
                }
                break;
                #endregion
            }
        }
		else
		{
			// Any other main number is left for other modules.
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Delegates the reset to the shared FriendAction instance, whose callbacks Process raises.
	/// </summary>
	public void ClearAllAction()
	{
        FriendAction.Instance.ClearActions();
	}
}
