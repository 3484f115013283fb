//新手引导事件Id
public enum CondId
{
    //房间界面
    CreateRoomStartGame,

    //房间界面
    CreateRoomStartGameTeam,
    /// <summary>
    /// 道具赛使用 香蕉
    /// </summary>
    ItemRaceUseBanana,
    /// <summary>
    /// 道具赛使用 迷雾
    /// </summary>
    ItemRaceUseFog,
    /// <summary>
    /// 道具赛使用 干扰
    /// </summary>
    ItemRaceUsePretext,
    /// <summary>
    /// 道具赛使用 加速
    /// </summary>
    ItemRaceUseAngel,
    /// <summary>
    /// 道具赛使用 导弹
    /// </summary>
    ItemRaceUseMissile,
    /// <summary>
    /// 道具赛使用 地雷
    /// </summary>
    ItemRaceUseMine,
    /// <summary>
    /// 道具赛使用 导弹干扰
    /// </summary>
    ItemRaceUseWaterFly,
    /// <summary>
    /// 道具赛使用 加速缩小
    /// </summary>
    ItemRaceUseBlister,
    /// <summary>
    /// 道具赛使用 视线遮挡
    /// </summary>
    ItemRaceUseInk,
    /// <summary>
    /// 道具赛使用 减速
    /// </summary>
    ItemRaceUseDevil,
    /// <summary>
    /// 道具赛使用 缩小
    /// </summary>
    ItemRaceUseUFO,
    /// <summary>
    /// 竞速赛使用 单人氮气
    /// </summary>
    SpeedRaceUseGas,

    //竞速赛组队模式使用 两人氮气
    SpeedRaceTeamModeUseTeamGas,
    /// <summary>
    /// 导弹撞击 还有时间
    /// </summary>
    BlisterHitTwoPlayer,
    /// <summary>
    /// 组队模式 二人使用泡泡炸击中对手
    /// </summary>
    UseMissileHitTheTarget,
    /// <summary>
    /// 组队模式 反击支援完成
    /// </summary>
    DefenseAttackSuccess,
    /// <summary>
    /// 组队模式 二人使用香蕉炸击中对手
    /// </summary>
    UseBananaHitTheTarget,
    /// <summary>
    /// 竞速赛使用 两人氮气
    /// </summary>
    UseGas,
    // *************   新手引导  **************

    //设置面板设置按键模式
    VirtualKey,
    /// <summary>
    /// Touch and Gravity follow VirtualKey without a summary. Their values are still positional.
    /// </summary>
    Touch,
    Gravity,

    // *************   社交  **************
    /// <summary>
    /// 好友添加
    /// </summary>
    AddFriendNormal,

    /// <summary>
    /// This member has no summary, and its value is positional like the rest.
    /// </summary>
    AddFriendByFind,
    /// <summary>
    /// 推荐－附近的人
    /// </summary>
    AddFriendByNear,
    /// <summary>
    /// 推荐－过会上线
    /// </summary>
    AddFriendByOnline,
    /// <summary>
    /// 会员－随缘
    /// </summary>
    AddFriendByGuild,
    /// <summary>
    /// 排行漂移手排行
    /// </summary>
    OpenRank,

    // *************   个人界面  **************
    /// <summary>
    /// 领取成就奖励
    /// </summary>
    AchiveGetAward,
    /// <summary>
    /// 成就得星
    /// </summary>
    AchiveGetStar,
    /// <summary>
    /// 个人编辑设置城市和性别
    /// </summary>
    PersonFillCityAndSex,
    /// <summary>
    /// 个人界面设置形象
    /// </summary>
    PersonIntoCar,
    /// <summary>
    /// 个人界面设置换装
    /// </summary>
    PersonIntoDress,
    /// <summary>
    /// 个人界面编辑昵称
    /// </summary>
    PersonChangeNickName,
    /// <summary>
    /// 个人界面背包充值
    /// </summary>
    PersonRenewBagItem,
    /// <summary>
    /// 个人界面换装
    /// </summary>
    PersonHaveDiffDress,
    /// <summary>
    /// 查看个人信息界面
    /// </summary>
    PersonOtherBaseInfo,

    // *************   购物界面  **************
    /// <summary>
    /// 购物界面赠送礼物
    /// </summary>
    ShoppingMallSendGift,
    /// <summary>
    /// 购物界面赠送赛车（昵称）
    /// </summary>
    ShoppingMallSendOneCar,
    /// <summary>
    /// 购物界面赠送换装
    /// </summary>
    ShoppingMallSendOneDress,
    /// <summary>
    /// 购物界面换装
    /// </summary>
    ShoppingMallTryDiffSexDress,
    /// <summary>
    /// 购物界面购买一套时装 单件购买
    /// </summary>
    ShoppingMallBuyOneSuit,
    /// <summary>
    /// 购物界面购买上身衣服 单件购买
    /// </summary>
    ShoppingMallBuyUBody,
    /// <summary>
    /// 购物界面购买下身衣服 单件购买
    /// </summary>
    ShoppingMallBuyLBody,
    /// <summary>
    /// 购物界面购买头饰 单件购买
    /// </summary>
    ShoppingMallBuyHair,
    /// <summary>
    /// 购物界面购买脸饰 单件购买
    /// </summary>
    ShoppingMallBuyFace,
    /// <summary>
    /// 购物界面购买特效 单件购买
    /// </summary>
    ShoppingMallBuyEffect,
    /// <summary>
    /// 购物界面道具 单件购买
    /// </summary>
    ShoppingMallBuyProps,
    /// <summary>
    /// 购物界面购买轮胎 单件购买
    /// </summary>
    ShoppingMallBuyTire,
    /// <summary>
    /// 购物界面购买喇叭 单件购买
    /// </summary>
    ShoppingMallBuySpeaker,
    /// <summary>
    /// 购物界面消费记录
    /// </summary>
    ShoppingMallExpend,

    // *************   聊天界面  **************
    /// <summary>
    /// 聊天界面发送喇叭
    /// </summary>
    Chat_SendTrumpet,
    /// <summary>
    /// 聊天界面查看个人信息
    /// </summary>
    Chat_ChatShowPersonInfo,
    /// <summary>
    /// 聊天界面查看喇叭信息
    /// </summary>
    Chat_ChatShowObjectInfo,
    /// <summary>
    /// 聊天界面赠送礼物
    /// </summary>
    Chat_SendObject,
    /// <summary>
    /// 聊天界面发送表情
    /// </summary>
    Chat_SendFace,
    /// <summary>
    /// 聊天界面发送快捷聊天
    /// </summary>
    Chat_SendQuick,
    /// <summary>
    /// 聊天界面设置快捷聊天
    /// </summary>
    Chat_SetQuick,
    /// <summary>
    /// 聊天界面发送私聊
    /// </summary>
    Chat_SendPrivate,
    /// <summary>
    /// 聊天界面发送公会聊天
    /// </summary>
    Chat_SendGuild,
    /// <summary>
    ///聊天界面发送世界聊天
    /// </summary>
    Chat_SendWorldMsg,
    /// <summary>
    /// 邮寄界面发送个人邮件
    /// </summary>
    Mail_SendFriendMail,
    /// <summary>
    /// 邮寄界面发送公会邮件
    /// </summary>
    Mail_SendGuildMail,
    /// <summary>
    /// 邮寄界面领取gm礼物
    /// </summary>
    Mail_RecieveGmGift,
    /// <summary>
    /// 成就界面选择称谓
    /// </summary>
    Achieve_SelectOneTittle,
    /// <summary>
    ///  领取驾照
    /// </summary>
    NoviceDriverLiscence,
    /// <summary>
    ///  晋升驾照
    /// </summary>
    AdvanceDriverLiscence,

    /// 决斗功能
    /// <summary>
    /// 快速好战
    /// </summary>
    QuickGame,

    /// <summary>
    /// 找房间
    /// </summary>
    FindRoom,
    /// <summary>
    /// 领取活动奖励
    /// </summary>
    ReceiveReward,
    /// <summary>
    /// 设置页面操作模式
    /// </summary>
    OptionOperationMode,
    /// <summary>
    /// 设置页面绑定账号
    /// </summary>
    OptionAccountBind,
    /// <summary>
    /// 领取7日奖励
    /// </summary>
    SevenDayReward,
    /// <summary>
    /// 抽取随机卡牌
    /// </summary>
    RandomReward,
    /// <summary>
    /// 查看地图排行榜影子
    /// </summary>
    MapRankShadow,

	//赛道赛新增
	/// <summary>
	/// 漂移成功
	/// </summary>
	Race_DirftSuccess,
	/// <summary>
	/// QTE 氮气成功
	/// </summary>
	Race_QTESuccess,
	/// <summary>
	/// 弯道极速
	/// </summary>
	Race_GetPerfect,
	/// <summary>
	/// 弯道手Z
	/// </summary>
	Race_ToggleSpeedUp,
	/// <summary>
	/// 跑完一圈
	/// </summary>
	Race_LapFinish,
	/// <summary>
	/// 集齐一车氮气
	/// </summary>
	Race_CollectAGas,
	/// <summary>
	/// 集齐两小排氮气
	/// </summary>
	Race_DoubleSmallGas,
	/// <summary>
	/// 组队模式下集齐两人 两车氮气
	/// </summary>
	Race_GroupGas,
}
