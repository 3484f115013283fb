/// <summary>
/// 特权类型（借用背包的道具类型大类，在Data配置的Effect中编辑）
/// </summary>
public enum SuperPowerTypes
{

    /// <summary>
    /// Values run 0 to 30 without gaps; 0 to 10 hold amounts, ids, flags or discounts as each
    /// comment states.
    /// </summary>
    Vip_Money = 0,//“金币补偿”(USE_GOLD_ADD)：每次赠送金币数額；
    Vip_GiftItem = 1,//“赠送 赛车道具碎片”(USE_CAR_COUNT)：每次赠送赛车道具个数；
    Vip_GiftDress = 2,//“赠送 部件碎片”(USE_PART_COUNT)：每次赠送部件碎片个数；
    Vip_CarId = 3,//“赠送赛车ID”(USE_CAR_ID)：每次赠送赛车ID；
    Vip_MaxFriend = 4,//“好友个数上限”(USE_FRIEND_COUNT_MAX)：每次增加上限；
    Vip_VipLabel = 5,//“贵宾标签”(USE_VIP_LABEL_ID)：贵宾标签ID，0为无标签；
    Vip_LoginNotice = 6,//“上线提醒”(USE_HAS_LOGIN_NOTICE)：1-提醒，0-不提醒；
    Vip_CanGift = 7,//“权限”(USE_GIVE_ITEM_ENABLE)：1-好友赠送，0-不可赠送；
    Vip_BuyGiftItem = 8,//“商场道具购买打折”(USE_GIFT_ITEM_DISCOUNT)：购买道具的折扣。
    Vip_GiftPrice = 9,//“赠送商品时的价格折扣”(USE_GIFT_VALUE_DISCOUNT)：赠送给好友商品时的价格折扣；
    Vip_PromotionPrice = 10,//“推广购买折扣”(USE_PRESENTED_DISCOUNT)：推广页面购买的折扣。

    /// <summary>
    /// Entries 11 to 23 are switches deciding whether a feature may be used.
    /// </summary>
    Vip_HeadFrame = 11,//“头像框”(IWHSM 【USE_HEAD_PHOTO_FRAME】)：成就、贵族称号、社团、情侣等头像框功能是否可以使用。
    Vip_Ornaments = 12,//“头饰”(YHFF 【USE_HEAD_ORNAMENTS】)：情侣、成就、贵族、社团等挂饰功能是否可以使用。
    Vip_WchatColor = 13,//“世界聊天颜色”(SJLTYS 【USE_WORLD_CHAT_NAME_COLOR】)：世界聊天角色名字颜色是否可以使用。
    Vip_RoleAction = 14,//“角色状态动作”(JSZTDZ 【USE_ROLE_ACTION】)：角色当前是何种状态下使用的动作是否可以使用。
    Vip_RChatColor = 15,//“房间聊天颜色”(FJLTYS 【USE_ROOM_CHAT_NAME_COLOR】)：房间聊天角色名字颜色是否可以使用。
    Vip_RChatBubble = 16,//“房间聊天泡泡颜色”(FJLTPPYS 【USE_ROOM_CHAT_BUBBLE_COLOR】)：房间聊天角色名字泡泡颜色是否可以使用。
    Vip_CoupleAction = 17,//“情侣动作”(QLDZ 【USE_COUPLE_ACTION】)：情侣动作是否可以使用。
    Vip_MainAciton = 18,//“主界面动作”(ZJMDZ 【USE_MAIN_ACTION】)：主界面动作是否可以使用。
    Vip_BgHorn = 19,//“世界聊天背板”(SJLTBB 【USE_WORLD_CHAT_BACK】)：世界聊天喇叭背景板是否可以使用。
    Vip_MainEffect = 20,//“主界面特效”(ZJMTX 【USE_MAIN_EFFECT】)：大厅内特效是否可以使用。
    Vip_BgRoom = 21,//“房间对话框背景板”(FJDHKBJHTC 【USE_ROOM_DIALOG】)：房间对话框背景和弹出窗口是否可以使用。
    Vip_OtherAction = 22,//“好友其他动作”(HYQTDZ 【USE_OTHER_ACTION】)：好友其他动作是否可以使用。
    Vip_RoomStick = 23,//“置顶房间”(ZDFJ 【USE_ROOM_STICK】)：置顶当前创建房间操作是否可以使用。
    Vip_DeclineInterval = 24,//“小喇叭冷却时间”(XLBLQSJ 【USE_HORN_INTERVAL】)：视为弃权时间秒数。
    Vip_IsBuyGift = 25,//“购买赠送道具”(GMZSDJ 【USE_IS_BUY_GIFT_ITEM】)：购买社区礼物道具。

    /// <summary>
    /// 24 and 26 hold seconds; 27 holds a multiplier for the VIP level cap.
    /// </summary>
    Vip_WchatInterVal = 26,//“世界聊天时间间隔”(SJLTJGSJJG 【USE_WORLD_CHAT_INTERVAL】)：世界聊天间隔时间秒数。
    Vip_MaxVipLevel = 27,//“贵宾VIP等级”(USE_VIP_LEVEL_MAX)：提升VIP等级上限倍数。

    /// <summary>
    /// 28 is an amount per purchase; 29 and 30 are again usable switches.
    /// </summary>
    Vip_Currency = 28,//“皇室货币”(USE_GOLD_GIFT)：每次苹果支付完成后赠送皇室货币的数量。
    Vip_RoomAction = 29,//“房间动作”(FJDZ(1~4))：房间动作是否可以使用。 
    Vip_RoomTips = 30,//“房间提示”(FJTS(1~4))：房间提示是否可以使用。

}
