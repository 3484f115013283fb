public enum FriendListType
{
    /// <summary>
    /// Implicit values in declaration order, from Friend at 0 to BlackList at 12. Inserting a
    /// member shifts every later list id.
    /// </summary>
    Friend = 0,              // 好友
    Near,                    // 附近的人
    Recent,                  // 近期联系人
    Online,                  // 游戏中
    CupidNewInvite,          // 最新丘比特受邀玩家
    Search,               //搜索
    Apply,                //申请
    Recommend,            //推荐
    NewBeeRecommend,      //无等级推荐
    Guild,                //会员列表
    Invite,               //邀请列表
    Select,               //选择列表
    BlackList,            //黑名单
}
