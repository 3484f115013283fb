using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using UnityEngine;

/// <summary>
/// Each method builds one NetPacket and sends it with a fixed main id (27, or 10 for role info) and
/// a sub id. Replies come back through FriendAction events, not through these methods.
/// </summary>
public class FriendSendData
{
    #region 6.1	请求好友或帮派成员及分组简要信息

    /*======================================
     * 1.6.1	1006：请求好友或帮派成员及分组简要信息
        名称    值    描述
        playerId    INT    请求发起者Id
        groupId    INT    好友组ID 
        index    INT    请求起始索引
        count    INT    请求数量
        filterType int 过滤类型 0 非公会 1 公会

        返回
        参考 ： 5.1  好友返回
     *   请求帮派成员 返回
        参考 ： 7.3.1  请求帮派成员信息返回
    *======================================*/
    public static void RequestFriendGroupMember(int index, int count, int isGuild = 0)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        // The friend group id is always 1 in these requests.
        packet.SetField("groupId", 1);
        packet.SetField("index", index);
        packet.SetField("count", count);
        // 0 asks for non-guild players and 1 for guild members, as in the table above.
        packet.SetField("filterType", isGuild);
        NetManager.Instance.GSend(packet, 27, 1);
    }

    #endregion

    #region 6.5.附近玩家

    /*======================================
      * 1.6.5	1051：请求附近玩家

         名称    值    描述
             playerId INT 用户Id
             areaId STRING 城市标识
             index INT 请求起始索引
             count INT 请求数量
         返回
         1052 ： 返回附近玩家
         名称    值    描述
             returnCode int 请求结果code ：  0 ： 成功    ；  其他  ： 出错标识
             playerList Array 返回附近玩家列表 弹出列表参考 ：CarRaceGlobal.PlayerInfo
             totalCount int 附近玩家总数
      *======================================*/
    public static void RequestNearPlayerList(string city, int index, int count)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        packet.SetField("areaId", city);
        packet.SetField("index", index);
        packet.SetField("count", count);
        NetManager.Instance.GSend(packet, 27, 51);
    }

    #endregion

    #region 6.6	在线玩家

    /*======================================
      * 1.6.8	1053：在线玩家

     名称    值    描述
         playerId INT 玩家Id
         index INT 请求起始索引
         count INT 请求数量
         filterType INT 过滤类型 0 非公会 1 公会
         返回
        1054 返回在线玩家
        名称    值    描述
            returnCode int 请求结果code ：  0 ： 成功    ；  其他  ： 出错标识
            playerList Array 返回玩家列表 弹出列表参考 ：CarRaceGlobal.PlayerInfo
            totalCount int邀请列表总数
      *======================================*/
    public static void RequestOnlinePlayerList(int index, int count, int isGuild = 0)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        packet.SetField("index", index);
        packet.SetField("count", count);
        packet.SetField("filterType", isGuild);
        NetManager.Instance.GSend(packet, 27, 53);
    }

    #endregion

    #region 6.15 最近游戏玩家请求
    /*======================================
         * 1.6.15	1023：最近游戏玩家请求入参
            名称    值    描述
                playerIds ARRAY 玩家Id集合

            返回
             1024：请求过的最近游戏玩家请求返回
            名称    值    描述
            returnCode INT 请求结果code 
         *======================================*/
    public static void RequestPlayerRecent(int[] playerIds)
    {
        NetPacket packet = new NetPacket();
        // The array is copied into a List before it is set as the packet field. A null playerIds
        // throws here.
        List<int> ids = new List<int>(playerIds);
        packet.SetField("playerIds", ids);
        NetManager.Instance.GSend(packet, 27, 23);
    }

    #endregion

    #region 6.21 请求公会成员

    /*======================================
      * 1.6.21	1025：请求帮派成员
     
      * 值                描述
      * GlobalData.playerId  请求者的ID  INT
      *  index 请求开始玩家对应的index   INT
      *  count 请求数量                  INT
     
      返回 1026：返回帮派成员
     
      * 值                       描述
      * returnCode       INT 请求返回的错误码 如果为0 表示请求成功
      * index  返回列表起始位置的Index        INT
      *  count    返回列表起始数量              INT
      *  totalCount  返回好友总数              INT
      * friendList   返回好友列表              Array
      参考 CarRaceGlobal.PlayerInfo
      返回的数组在前就进行了排序
  *======================================*/
    public static void RequestGuildMembers(int index, int count)
    {
        int currPlayerId = GlobalData.Instance.PlayerInfo.PlayerId;

        NetPacket packet = new NetPacket();
        packet.SetField("playerId", currPlayerId);
        packet.SetField("index", index);
        packet.SetField("count", count);

        NetManager.Instance.GSend(packet, 27, 25);
    }

    #endregion

    #region 6.3.3.	好友删除 DelFriendGroupMember 1004

    /*======================================
         * 1.6.3.3	1004：好友删除
         入参
         名称    值    描述
             playerId INT 请求发起者Id
             groupId INT 分组Id
             friendId INT 好友Id

         返回
         名称    值    描述
             returnCode INT 请求结果code ：  0 ： 成功    ；  其他  ： 出错标识

         参考 ： 5.4.4  删除返回
         *======================================*/
    public static void RequestDelFriendGroupMember(FriendVO friend)
    {
        NetPacket pak = new NetPacket();
        pak.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        pak.SetField("groupId", 1);
        pak.SetField("friendId", friend.id);

        NetManager.Instance.GSend(pak, 27, 5);
    }

    #endregion

    #region 6.3.4.	好友添加1002

    /*======================================
        * 1.6.3.4	1002：好友添加
        入参
        名称    值    描述
            playerId INT 请求发起者Id
            groupId INT 分组Id
            friendId INT 好友Id

        返回
        名称    值    描述
            returnCode INT 请求结果code ：
                0 ： 成功    ；  其他  ： 出错标识
                2：对方已是好友
                4：对方拒绝请求好友
                5：自身人数已达到好友分组上限
                6：对方人数已达到好友分组上限
        参考： 5.4.3  添加返回
        *======================================*/
    public static void RequestAddFriendGroupMember(int friendId)
    {
        NetPacket pak = new NetPacket();
        pak.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        pak.SetField("groupId", 1);
        pak.SetField("friendId", friendId);

        NetManager.Instance.GSend(pak, 27, 3);
    }

    #endregion

    #region 6. 请求其他玩家信息基类

    /*======================================
         * 1.6.24	1060：请求其他玩家信息基类RoleBase
        入参
        名称    值    描述
            role_name_id STRING 玩家名字或玩家ID 
        返回
        10606 返回其他玩家信息
    *======================================*/
    //给资料页面用的
    public static void RequestOtherRoleBaseInfo(string info)
    {
        NetPacket nPake = new NetPacket();
        // The value may be a player name or a player id given as text.
        nPake.SetField("role_name_id", info);
        NetManager.Instance.GSend(nPake, 10, 60);
    }
    #endregion

    #region 6.3.6.	邀请某在线好友INVITATION 1056
    /*======================================
         * 1.6.3.6	1056：邀请某一在线好友
        入参
         名称    值    描述
             player_id  int    被邀请者的PlayerId
             room_id INT 房间id
             password STRING 房间密码
             room_mode INT 房间模式
             game_mode INT 游戏模式（除飘移的其它模式）
             roomChannel INT 房间频道
             room_level INT 赛道id
             source INT 来源
             zone_id INT 区服ID
             check_switch INT 动态加速项是否选中

         返回
        参考： 5.6.1  请求返回
        1057 请求来自好友被邀请返回
        名称    值    描述
            returnCode INT 请求结果code 
         *======================================*/
    public static void RequestInvitationPlayer(int otherPlayerId, FriendListType source, int roomId, string password, int room_mode, int game_mode, int roomChannel, int room_level, int zone_id, bool check_switch = false)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("player_id", otherPlayerId);
        packet.SetField("room_id", roomId);
        packet.SetField("password", password);
        packet.SetField("room_mode", room_mode);
        packet.SetField("game_mode", game_mode);
        packet.SetField("roomChannel", roomChannel);
        packet.SetField("room_level", room_level);
        packet.SetField("source", (int)source);
        packet.SetField("zone_id", zone_id);
        // The server expects 0 or 1 here, not a bool.
        if (check_switch)
        {
            packet.SetField("check_switch", 1);
        }
        else
        {
            packet.SetField("check_switch", 0);
        }
        NetManager.Instance.GSend(packet, 27, 55);
    }


    #endregion

    #region 6.17 请求是否是好友

    /*======================================
       * 1.6.17	1007：是否好友请求
      入参
      名称    值    描述
          playerId INT 玩家ID
          groupId INT 分组Id
          friendId INT 好友Id

      返回
      1008    是否好友请求返回接口
      名称    值    描述
      returnCode INT 请求结果code ：   1:是好友 0：不是好友
      *======================================*/
    public static void RequestCheckFriend(FriendVO friend)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        packet.SetField("groupId", 1);
        packet.SetField("friendId", friend.id);
        NetManager.Instance.GSend(packet, 27, 7);
    }

    /// <summary>
    /// Sends the same request as the FriendVO overload, for callers that only have an id.
    /// </summary>
    public static void RequestCheckFriend(int friendId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        packet.SetField("groupId", 1);
        packet.SetField("friendId", friendId);
        NetManager.Instance.GSend(packet, 27, 7);
    }
    #endregion

    #region 6.18 请求添加好友申请列表
    /*======================================
        * 1.6.18	1012：请求添加好友申请列表
        入参
        名称    值    描述
            playerId INT 玩家ID
            zoneId INT 服务器ID

        返回
         1013    请求添加好友申请列表返回接口
        名称    值    描述
        returnCode INT 请求结果code 
        applyList ARRAY 添加好友申请列表
        参考 5.7.1
        totalCount INT 添加好友申请列表总数

        申请人相关信息：

        APPLYID    添加好友申请ID    INT    添加好友申请ID
        PLAYERID    申请人ID    INT    请求添加好友Id
        NAME    申请人名    STRING    搜索好友人名
        SEX    性别    0：女

        1：男
        INT    
        LEVEL    等级    INT    
        MEMBERLEVEL    会员等级    INT       
        OPENEDId    已开通的最高车型ID    INT       
        OPENEDCARLEVEL 已开通的最高车型级别 INT
        VIPLEVEL    VIP等级    INT    
        SERVERNAME    区服    STRING    
        ZONEID    区服ID    INT    
        BARID    所在车吧id    INT    
        BARNAME    所在车吧名称    STRING    
        CARNAME    车辆名称s    ARRAY    
        CARPLATEOWN    车辆拥有数量s    ARRAY    
        CARID    车型Id    INT(ARRAY)    CARID相对应
        CARLEVEL 车辆级数s ARRAY CARID相对应
        PSDTEXT    说明文案    STRING    
        ISCANCEL    申请是否被取消    INT    
    *======================================*/
    public static void RequestFriedApplyList()
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        packet.SetField("zoneId", GlobalData.Instance.PlayerInfo.ServerId);//请求添加好友申请列表
        NetManager.Instance.GSend(packet, 27, 11);
    }

    #endregion

    #region 6.19.2 同意加好友   
    /*======================================
      * 1.6.19.2	1014：同意申请加好友
     名称    值    描述
         playerId INT player ID
         applyId INT 申请添加好友申请ID
         zoneId INT 区服ID（可选）

     返回
     1015 同意申请加好友返回接口
     名称    值    描述
         returnCode INT 请求结果code 
     *======================================*/
    public static void RequestRequestApplyAddFriend(int applyId, int serverId = -100)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        packet.SetField("applyId", applyId);
        // -100 means "not given". zoneId is sent only when the caller passes another value,
        // matching the optional field.
        if (serverId != -100)
            packet.SetField("zoneId", serverId);
        NetManager.Instance.GSend(packet, 27, 15);
    }

    #endregion

    #region 6.19.3 拒绝加好友
    /*======================================
          * 1.6.19.3	1016：拒绝申请加好友
    名称    值    描述
    playerId INT player ID
        List<int> applyIdList<int> 添加好友申请ID列表

    返回
        1015 拒绝申请加好友返回接口
    名称    值    描述
    returnCode INT 请求结果code 
      *======================================*/
    public static void RequestRefuseApplyAddFriend(List<int> listId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        // One packet can reject several applications. UIFriendApply filters out an empty list
        // before it gets here.
        packet.SetField("applyIdList", listId);
        NetManager.Instance.GSend(packet, 27, 18);
    }
    #endregion

    #region 6.1.4 推荐好友
    /*======================================
    * 1.6.1.4	1022：推荐好友
    名称    值    描述
        playerId INT player ID 
        
    返回
    1023    推荐好友返回接口
    名称    值    描述
    returnCode INT 请求结果code 
    totalCount INT 推荐好友总数
    totalRecommendCount INT 可推荐好友总数
    friendList List<FriendBean> 推荐列表内容
     *======================================*/
    public static void RequestRecommendFriend()
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", GlobalData.Instance.PlayerInfo.PlayerId);
        NetManager.Instance.GSend(packet, 27, 21);
    }

    #endregion

    #region 6.20请求举报好友


    /*======================================
        * 1.6.20	1036：请求举报其他人
    名称    值    描述
        toPlayerId INT 将要对谁进行举报
        zoneId INT 区服ID
        reason STRING 举报原因

        returnCode INT 请求结果code 
        *======================================*/

    public static void RequestReportPlayer(int playerId, int zoneId, string reason)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("toPlayerId", playerId);
        packet.SetField("zoneId", zoneId);
        packet.SetField("reason", reason);
        NetManager.Instance.GSend(packet, 27, 37);

    }
    #endregion

    #region 6.22 请求黑名单列表

    /*======================================
       * 1.6.22	1032：请求黑名单列表
      名称    值    描述
          index INT 请求起始索引
          count INT 请求数量
       *======================================*/

    public static void RequestAllBlackList(int index, int count)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("index", index);
        packet.SetField("count", count);
        NetManager.Instance.GSend(packet, 27, 31);
    }

    #endregion

    #region 6.23 将某玩家加入黑名单

    /*======================================
        * 1.6.23	1034：加入黑名单
    名称    值    描述
        toPlayerId INT 将某玩家加入黑名单
        zoneId INT 区服ID（可选）
    返回
    returnCode INT 请求结果code 
   *======================================*/
    public static void RequestAddBlackList(int playerId, bool isNeedZoneId = false, int zoneId = 0)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("toPlayerId", playerId);
        // zoneId is optional on the wire and is included only when isNeedZoneId is set.
        if (isNeedZoneId)
            packet.SetField("zoneId", zoneId);
        NetManager.Instance.GSend(packet, 27, 33);
    }
    #endregion

    #region 请求将黑名单中的某玩家移除黑名单
    /*======================================
        * 1.6.24	1036：移除黑名单
    名称    值    描述
        toPlayerId INT 将某玩家移出黑名单
    返回
    returnCode INT 请求结果code 
    *======================================*/
    public static void RequestRemoveBlackList(int playerId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("toPlayerId", playerId);
        NetManager.Instance.GSend(packet, 27, 35);
    }
    #endregion

    #region 添加好友状态记录设置请求
    /*======================================
        * 1.6.28	1044：添加好友状态记录设置请求
    名称    值    描述
        status INT 0：拒绝被添加为好友 1：需要验证 2：允许任何玩家添加为好友
    返回
    returnCode INT 请求结果code 
    *======================================*/

    public static void RequestBeAddFriendOff(int status)
    {
        NetPacket packet = new NetPacket();
        // 0 refuses all requests, 1 requires verification, and 2 allows anyone to add.
        packet.SetField("status", status);
        NetManager.Instance.GSend(packet, 27, 43);
    }
    /*======================================
        * 1.6.29	1042：添加好友状态记录请求
        名称    值    描述
        returnCode INT 请求结果code 
        status INT 0：拒绝被添加为好友 1：需要验证 2：允许任何玩家添加为好友
     *======================================*/
    public static void RequestBeAddFriendState()
    {
        NetPacket packet = new NetPacket();
        // The body is empty; the server answers with the current status.
        NetManager.Instance.GSend(packet, 27, 41);
    }
    #endregion
}
