/*
 * Holds the numeric message codes of the client-server protocol. Each message is named by a main
 * command code, which picks a module, and a sub command code, which picks the message inside that
 * module. A sub code therefore only has meaning next to its main code, and the same small numbers
 * recur in every module. Most modules declare a main code followed by request and reply sub codes;
 * alias blocks then give the same numbers the names that senders and receivers use. A few main
 * codes are shared by two blocks (80, 61 and 13), and their sub code sets do not overlap. Two
 * helpers sit among the constants: IsMainThread returns a flag per main code, and getCurLangText
 * picks the current language's piece out of marked multi-language text, reading the language from
 * GameSetting.Instance.
 */
using System.Text.RegularExpressions;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;
using System;

/// <summary>
/// Only static members are declared, so every value is read as Protocol.Name. Const values are
/// copied into calling code when that code is compiled, so a changed number reaches a caller only
/// after the caller is rebuilt.
/// </summary>
public class Protocol
{
    /// <summary>
    /// Main code 100 carries error messages. Its first sub code, ERROR_COMMON, is also 100, so a
    /// 100 on its own does not say whether it is the main field or the sub field.
    /// </summary>
    public const int MAIN_ERROR = 100;		//错误提示
    public const int ERROR_COMMON = 100;	    //通用错误 显示数值+@转换名称+@
    public const int ERROR_SHOW_TOAST = 107;	//通用错误 动态显示文字+@

    /// <summary>
    /// Main code 110 is the largest main value in the class. MAIN_SERVERCONTENT near the end is
    /// another name for it, so both names select the same module.
    /// </summary>
    public const int MAIN_IPD = 110;	//IPD通讯，该协议由libEncrypt提供的接口来发包和接包
    public const int IPD_GetGameServerInfoOK = 2;	//Sender收到的MsgID，Value是IPD尾部数据。
    public const int IPD_LoginWaittingQueuePos = 4;	//登陆排队状态信息
    public const int IPD_RoomAddressNotice = 6;	//创建和加入房间返回房间地址
    public const int IPD_ClientRegisterToRoom = 7;	//客户端向服务器注册



    /// <summary>
    /// Heartbeat main code 80. MAIN_SYSTEM further down has the same value, so heartbeat and system
    /// sub codes share one numbering. Between them they use 1, 4, 8, 9, 10, 11, 13, 14, 15, 16 and
    /// 17, with no value repeated, and a new sub code under either name has to avoid all of them.
    /// IsMainThread tests for 80, so it treats both groups alike.
    /// </summary>
    public const int MAIN_HEART = 80;

    public const int HEART_TIME = 1;	//心跳时间，在100的基础上调整和圆整。
    public const int HEART_SUB = 4;	//由心跳协议发送的子命令通用消息。Value=(int)SubMsgID


    //为了防外挂，服务器需要再游戏过程中定时检查车辆属性。
    public const int HEART_CheckCarProperties = 9;     // 请发出检查车辆属性的计划.
    /// <summary>
    /// The three car check constants are declared as 9, 17 and 10, out of numeric order. The value,
    /// not the position in the list, identifies each message.
    /// </summary>
    public const int HEART_CheckCarItemConfig = 17;    // 请发出检查CarItemConfig的计划.
    public const int HEART_CheckCarResult = 10;        // 版本属性正确存在1，不正确存在零 (bool).

    /// <summary>
    /// The version request and response are 13 and 14 under main 80. They follow the
    /// request-then-reply pattern of consecutive numbers that most pairs in this class use.
    /// </summary>
    public const int RequestConfigVersionCode = 13;
    public const int ResponseConfigVersionCode = 14;

    //客户端发起车辆属性检查的询问，服务器返回中包含了被Hash的校验码
    public const int SYSTEM_VerifyCarAttributeCaptcha = 15;

    //一次游戏结束后客户端向服务器发汇报结束的信息。结果将有服务器处理并且下次检查的时候告知客户端。
    public const int SYSTEM_CarRaceAttributes = 16;



    /// <summary>
    /// Race record main code 82. Its sub codes 1 to 5 have the same values as sub codes in many
    /// other modules, such as account and room, and only the main code tells them apart.
    /// </summary>
    public const int MAIN_RACE_RECORD = 82;		//赛车记录
    public const int RACE_RequestRecordList = 1;	//返回一组赛车记录
    public const int RACE_ResponseRecordList = 2;	//请求一组赛车记录返回包
    public const int RACE_RequestRecord = 3;	//请求具体某次赛车记录回放
    public const int RACE_RequestPerRecord = 4;	//请求玩家赛车记录回放
    public const int RACE_ResponsePerRecordList = 5; //请求玩家赛车记录


    /// <summary>
    /// Account main code 10, also reachable as MAIN_CHARACTER and PersonInfo_MAIN_ACCOUNT. Its sub
    /// codes are not sorted and jump between ranges: 1 to 24, then 35 up to 172, then 201 and 202,
    /// and finally the notice code 255. Each value appears once, so a new account sub code has to
    /// be checked against the whole block, not only against its neighbours.
    /// </summary>
    public const int MAIN_ACCOUNT = 10;	        //账号模块(注册登录)
    public const int ACCOUNT_Register = 1;	    //请求注册
    public const int ACCOUNT_RegisterOk = 2;      //账号注册成功返回,返回账号ID和Token(Value=Sender+Token)
    public const int ACCOUNT_VerifyCodeRequest = 5;       //请求验证码
    public const int ACCOUNT_SendVerifyCode = 6;	//验证码不正确,返回0则客户端后续忽略此参数
    public const int ACCOUNT_VerifyCodeError = 7;
    public const int ACCOUNT_PasserToCustomer = 8;	//跳过了登录直接升级的账号, 服务器通知客户端要显示角色信息界面(无参数)
    public const int ACCOUNT_WYDLogin = 9;        //悟饭游戏平台的登录认证(Value = UID + SId + Token)
    /// <summary>
    /// Login success is 21. By value it sits next to the role login pair 22 and 23, not next to any
    /// request code.
    /// </summary>
    public const int ACCOUNT_LoginOK = 21;	    //登录成功(Sender =  UID, Value = Token)
    public const int ACCOUNT_CreateRoleActor = 10;    //请求创建人物
    public const int ACCOUNT_SendRoleActorList = 13;  //返回账号下角色列表
    /// <summary>
    /// Role creation is 10, and the role list exchange uses 12 for the request with the reply one
    /// above at 13.
    /// </summary>
    public const int ACCOUNT_GetRoleActorList = 12;   //请求角色列表
    public const int ACCOUNT_RealAuthRequest = 15;    //请求认证新加账户
    public const int ACCOUNT_RealAuthResponse = 16;       //认证结果
    public const int ACCOUNT_RoleActorLogin = 22;     //请求角色登陆
    public const int ACCOUNT_RoleActorLoginOk = 23;   //角色成功登陆
    public const int ACCOUNT_UpdateAreaId = 24;    //地区名称更新
    public const int ACCOUNT_ChangeSex = 35; //角色性别
    public const int ACCOUNT_ChangeSexOk = 36; //角色性别修改成 ok
    public const int ACCOUNT_SetAppearString = 44; //修改换装信息
    public const int ACCOUNT_SendBasicInfo = 45;  //角色基本信息(玩家客户端专用)
    public const int ACCOUNT_ChangeName = 47; //角色名称

    public const int ACCOUNT_ModifyPwd = 50; //修改密码请求
    public const int ACCOUNT_ModifyPwdOK = 51; //修改密码ok
    public const int ACCOUNT_FindPwd = 52; //请求找回密码
    public const int ACCOUNT_FindPwdOK = 53; //回覆找回密码结果

    /// <summary>
    /// ACCOUNT_GetRoleBasicInfo (59) pairs with ACCOUNT_SendBasicInfo (45), not with 60. The
    /// PersonInfo_ constants further down repeat exactly this 59 and 45 pairing.
    /// </summary>
    public const int ACCOUNT_GetRoleBasicInfo = 59; //申请角色基本信息
    public const int ACCOUNT_GetOtherRoleBasicInfo = 60; //请求其他玩家的基本信息(MateSelect)
    public const int ACCOUNT_SendOtherRoleBasicInfo = 61; //其他人的角色基本信息

    public const int ACCOUNT_ChargeCity = 62; //修改城市
    public const int ACCOUNT_ChargeCityOK = 63;
    public const int ACCOUNT_ChargeSignature = 64; //修改签名
    public const int ACCOUNT_ChargeSignatureOK = 65;

    public const int ACCOUNT_CheckName = 70; //检查名称是否可用
    public const int ACCOUNT_CheckNameBack = 71;
    public const int ACCOUNT_BindingAccountOption = 73; //绑定相关操作
    public const int ACCOUNT_BindingAccountLogin = 75; //绑定相关登录操作
    public const int ACCOUNT_BindingAccountOK = 74;
    public const int ACCOUNT_RandomName = 76; //随机名字
    public const int ACCOUNT_RandomNameOK = 77;

    public const int ACCOUNT_GetOtherRoleInfo = 82;   //请求其它角色信息.
    public const int ACCOUNT_GetOtherRoleInfoOK = 83;
    /// <summary>
    /// The values 82, 83 and 91 form the other-role info exchange. The failure reply 91 is declared
    /// next to 82 and 83 but is far from them in value.
    /// </summary>
    public const int ACCOUNT_GetOtherRoleInfoFailed = 91;
    public const int ACCOUNT_GetOtherRealInfo = 86;       //客户端请求其他人的账户信息
    public const int ACCOUNT_GetOtherRealInfoOK = 87; //账户下发现有账户具体信息

    public const int ACCOUNT_GetRoleExp = 92; //客户端请求自己的经验信息
    public const int ACCOUNT_GetRoleExpOK = 93;   //账户下发角色经验信息

    public const int ACCOUNT_GetRobotRealInfo = 96;
    public const int ACCOUNT_GetRobotRealInfoOK = 97;

    public const int ACCOUNT_GetRoleDiamond = 101; //客户端请求自己的钻石
    public const int ACCOUNT_GetRoleDiamondOK = 102;  //账户下发玩家钻石信息

    public const int ACCOUNT_GetMonthCard = 103;  //客户端请求月卡
    public const int ACCOUNT_GetMonthCardOK = 104;    //账户下发月卡信息

    public const int ACCOUNT_FeedBackInfo = 120; //反馈信息
    public const int ACCOUNT_FeedBackInfoOK = 121; //反馈信息

    public const int ACCOUNT_Logout = 126; //登出请求

    public const int ACCOUNT_RaceGuideProgress = 127; //更新赛车步骤引导进度

    public const int ACCOUNT_SetNewbieGuideProgress = 128; 	//设置新手引导进度
    public const int ACCOUNT_GetStamina = 129;	// 客户端请求自己的体力
    public const int ACCOUNT_GetStaminaOK = 130;// 账户下发玩家新手引导进度

    public const int ACCOUNT_SetWeakGuideFlags = 131; 	//设置新手引导进度

    public const int ACCOUNT_PostStoryState = 132; //新手剧情提交

    public const int ACCOUNT_ChooseCar = 135; //选车
    public const int ACCOUNT_ChooseCarResult = 136;

    public const int ACCOUNT_ApplyUploadAvatar = 141; //获取自己的个性头像上传格式
    public const int ACCOUNT_ApplyUploadAvatar_Result = 142;

    public const int ACCOUNT_UploadAvatarCompleted = 143; //客户端通知服务器传完图片了
    public const int ACCOUNT_UploadAvatarCompleted_Result = 144;

    /// <summary>
    /// Sub code 255 is reused as the local notice code under several mains. ACCOUNT_NOTICE_MSG,
    /// GCP_NOTICE_MSG, RELAYRACE_NOTICE_MSG and PVE_NOTICE_MSG all equal 255, so only the main code
    /// decides which module's notice it is.
    /// </summary>
    public const int ACCOUNT_NOTICE_MSG = 255;     // LocalNotice消息

    public const int ACCOUNT_MapBestRaceTime = 145;
    public const int ACCOUNT_MapBestRaceTime_Result = 146;


    public const int ACCOUNT_AuthCheckCrossOtherRoleInfo = 151; //申请完全显示其它用户信息 1
    public const int ACCOUNT_AuthCheckCrossOtherRoleInfoBack = 152; //申请完全显示其它用户信息结果 0 未激活 1已激活 -1激活失败

    public const int ACCOUNT_CheckAddiction = 161;               //检查防沉迷，客户端定时发送
    public const int ACCOUNT_CheckAddictionResult = 162;     //服务器返回n秒后再检测，防沉迷检查结果与距离下次检测时间：单位s，Sender 0为正常，1为异常 , Value距离下次请求的时间差

    public const int ACCOUNT_SwitchLanguage = 163;    //请求服务器推送设置项

    public const int ACCOUNT_GetAllPictureName = 165;       //拉取带头像信息的其它玩家信息
    public const int ACCOUNT_GetAllPictureNameResult = 166; //拉取的头像信息结果返回

    public const int ACCOUNT_SdkLoginExpire = 170; //SDK登陆失效

    public const int ACCOUNT_NoticeRealNameRegister = 172; //实名注册通知

    /// <summary>
    /// Guest conversion uses 201 and 202, the top of the account range below the notice value 255.
    /// </summary>
    public const int ACCOUNT_AccountGuestToSDK  = 201;          //游客转正初始转正信息发送
    public const int ACCOUNT_AccountGuestToSDKBack  = 202;   //游客转正返回游戏端



    /// <summary>
    /// State main code 7, also named MAIN_GAME in the alias block at the end of the class.
    /// </summary>
    public const int MAIN_STATE = 7;

    public const int STATE_ClientPause = 1;       //客户端暂停，需在Value中选择暂停的方式
    public const int STATE_ClientLogNotice = 2;   //客户端上传日志消息给服务器
    public const int STATE_ClientResume = 3;		//增加来自client恢复前台的类型



    /// <summary>
    /// Room main code 60. Sub codes run up to 50 with no repeats. Several replies sit far from
    /// their request: quick game 13 is answered by 23, and game ready 16 by 17.
    /// </summary>
    public const int MAIN_ROOM = 60;	//房间

    public const int ROOM_GetRoomList = 3;		//获取房间列表
    public const int ROOM_GetFriendRoomList = 9;  //获取好友房间列表
    public const int ROOM_GetRoomListOk = 4;		//response:返回房间列表
    public const int ROOM_EnterRoom = 5;		//加入房间
    public const int ROOM_CreateRoom = 1;     //创建一个房间
    public const int ROOM_EnterRoomOk = 6;		//加入房间成功
    public const int ROOM_GameReady = 16;   //客户端请求开始游戏
    public const int ROOM_SeatStatusUpdate = 50;  //观战流程里更新坐席状态
    public const int ROOM_QuickGame = 13;	//快速游戏
    public const int ROOM_QuickGame_OK = 23;    //快速游戏服务器返回房间地址

    public const int ROOM_QuitRoom = 7;		//退出房间
    public const int ROOM_QuitRoomOk = 8;		//退出房间成功
    public const int ROOM_GameReadyOk = 17; //游戏开始
    public const int ROOM_UpdateRoom = 12;		//房间内信息变化通知
    public const int ROOM_GetRoomInfo = 24;        //客户端获取房间信息.
    public const int ROOM_GetRoomInfoOk = 25;    //房间信息已返回.
    public const int ROOM_ChangeTeam = 27;     //客户端请求更换队伍（玩法暂定为启动友谊模式）
    public const int ROOM_KickPlayer = 26;    //请求踢出玩家
    public const int ROOM_SetEquipState = 28;    //设置战备状态
    /// <summary>
    /// Reconnection uses three codes: 29 asks whether the player is still in a room, 30 reports
    /// that they are not, and 31 carries the room info.
    /// </summary>
    public const int ROOM_GetInRoomInfo = 29;    //重连时获取是否在房间内
    public const int ROOM_GetRoomInfoFailed = 30;    //获取房间信息错误（不再房间内）
    public const int ROOM_UpdateRoomInfo = 31;    //重连时获取房间信息
    public const int ROOM_UpdateSeat = 11;     //主动刷新用户坐席（配合联机赛模式转换）
    public const int ROOM_LockSeat = 33;     //请求锁定用户坐席（配合联机赛模式转换）
    /// <summary>
    /// Join failure is 32, separate in value from the join request 5 and its success reply 6.
    /// </summary>
    public const int ROOM_EnterRoomFailed = 32;    //加入房间失败

    public const int ROOM_GAME_RETURN_ROOM = 37;//请求游戏结束返回房间
    public const int ROOM_GAME_RETURN_ROOM_RESP = 38;//允许游戏结束返回房间的响应
    public const int ROOM_QuickMatch = 39;  //快速匹配
    public const int ROOM_QuickMatching = 40;  //快速匹配中后台推送
    public const int ROOM_QuickMatchResp = 42; //快速匹配临时房间响应
    public const int ROOM_CancelMatch = 43;//取消快速匹配
    public const int ROOM_CancelMatchResp = 44;//取消快速匹配响应

    public const int ROOM_REQ_GM_ROOMNAME = 45;//获取GM房名
    public const int ROOM_RESP_GM_ROOMNAME = 46;//返回GM房名


    /// <summary>
    /// Mail main code 38. Send 5/6, delete 7/8 and the attachment pairs 16/17 and 23/24 put the
    /// reply one above the request.
    /// </summary>
    public const int MAIN_MAIL = 38;	//mail

    public const int MAIL_GetInboxMail = 1;			//request:获取收件箱
    /// <summary>
    /// The inbox request 1 is answered by 21 and the outbox request 9 by 29. Here the reply is the
    /// request plus twenty, not plus one.
    /// </summary>
    public const int MAIL_GetInboxMailOk = 21;			//response:返回收件箱邮件
    public const int MAIL_GetOutboxMail = 9;			//request:获取发件箱
    public const int MAIL_GetOutboxMailOk = 29;			//response:返回发件箱邮件
    public const int MAIL_SendMail = 5;			//request:发送邮件
    public const int MAIL_SendMailOK = 6;			//response:
    public const int MAIL_DeleteMail = 7;			//request:删除邮件
    public const int MAIL_DeleteMailOK = 8;			//response:
    public const int MAIL_SetMailIsRead = 3;			//request:设置邮件为已读
    public const int MAIL_GetMailAttachment = 16;			//request:提取邮件附件
    public const int MAIL_GetMailAttachmentOK = 17;			//response:提取邮件附件
    public const int MAIL_GetMailAttachmentFailed = 18;			//response:提取邮件附件
    public const int MAIL_GetMailAttachments = 23;			//request:提取邮件附件(多个)
    public const int MAIL_GetMailAttachmentsOK = 24;			//response:提取邮件附件(多个)
    public const int MAIL_NewMailNotification = 19;			//新邮件到达通知


    /// <summary>
    /// Main code 83, spelled Main_GCP. From 31 to 64 each request is odd and its response is the
    /// next even value. The tips request 57 stands alone.
    /// </summary>
    public const int Main_GCP = 83;
    //Game Garage Protocol
    public const int GCP_RequestCarportList = 31;
    public const int GCP_ResponseCarportList = 32;
    public const int GCP_RequestFriendList = 33;
    public const int GCP_ResponseFriendList = 34;
    public const int GCP_RequestCarList = 35;
    public const int GCP_ResponseCarList = 36;
    public const int GCP_RequestCarDynamic = 37;
    public const int GCP_ResponseCarDynamic = 38;
    public const int GCP_RequestCarportDynamic = 39;
    public const int GCP_ResponseCarportDynamic = 40;
    public const int GCP_RequestParkCar = 41;
    public const int GCP_ResponseParkCar = 42;
    public const int GCP_RequestRemoveCar = 43;
    public const int GCP_ResponseRemoveCar = 44;
    public const int GCP_RequestSnatchCarport = 45;
    public const int GCP_ResponseSnatchCarport = 46;
    public const int GCP_RequestGetCarReward = 47;
    public const int GCP_ResponseGetCarReward = 48;
    public const int GCP_RequestGetCarportReward = 49;
    public const int GCP_ResponseGetCarportReward = 50;
    public const int GCP_RequestCleanCarport = 51;
    public const int GCP_ResponseCleanCarport = 52;
    public const int GCP_RequestStickCard = 53;
    public const int GCP_ResponseStickCard = 54;
    public const int GCP_RequestCardList = 55;
    public const int GCP_ResponseCardList = 56;
    public const int GCP_RequestCarportTips = 57;
    public const int GCP_RequestNewbieParkCar = 59;	//请求新手引导停车
    public const int GCP_ResponseNewbieParkCar = 60;
    public const int GCP_RequestConfig = 61;  //请求GCP配置
    public const int GCP_ResponseConfig = 62;
    public const int GCP_RequestParkNum = 63;  //请求获取停满停车位所需的数量
    public const int GCP_ResponseParkNum = 64;

    /// <summary>
    /// Same notice value, 255, as ACCOUNT_NOTICE_MSG, with the main code 83 telling them apart.
    /// </summary>
    public const int GCP_NOTICE_MSG = 255;     // LocalNotice消息	

    /// <summary>
    /// Garage main code 71. Most pairs put the reply one above the request, with two exceptions:
    /// the other-car list request 45 is answered by 48, and the upgrade request 42 by 43. Codes 46
    /// and 47 in between are the star level pair.
    /// </summary>
    public const int MAIN_GARAGE = 71;	//车库

    public const int GARAGE_GetCarList = 1;	//request:获取车辆列表
    public const int GARAGE_ResponseCarIdListOK = 2;	//response:返回车辆列表
    public const int GARAGE_RequestCarInfo = 3;     //request:获取指定车辆信息
    public const int GARAGE_ResponseCarInfo = 4;	//response:返回指定车辆信息
    public const int GARAGE_LicenseInfoRequest = 5; //Request:获取车照信息
    public const int GARAGE_LicenseInfoResponse = 6;//Response:返回车照信息
    public const int GARAGE_LicenseStepRequest = 7; //Request:更新车照试炼步骤
    public const int GARAGE_LicenseUpNotice = 8;    //Notice:车照升阶
    public const int GARAGE_NewCarNotice = 10; //新车获得通知
    public const int GARAGE_RequestStrengthenPart = 11; //车库强化更换零件(s->c)
    public const int GARAGE_ResponseStrengthenPartOk = 12; //返回车库强化更换零件(c->s)
    public const int GARAGE_RequestAddGem = 13;     //车库添加宝石(s->c)
    public const int GARAGE_ResponseAddGemOk = 14;  //返回车库添加宝石(c->s)
    public const int GARAGE_RequestRemoveGem = 15;  //车库取出宝石(s->c)
    public const int GARAGE_ResponseRemoveGemOk = 16;       //返回车库取出宝石(c->s)
    public const int GARAGE_RequestSmeltGem = 21;  //销毁宝石(c->s)
    public const int GARAGE_ResponseSmeltGemOk = 22;       //返回宝石销毁结果(s->c)
    public const int GARAGE_RequestChangeColor = 31;    //涂装填充形态更换(s->c)
    public const int GARAGE_ResponseChangeColorOk = 32;     //返回车库涂装更换(c->s)
    public const int GARAGE_RequestCurrCar = 33;    // 请求切换为废品车(s->c)
    public const int GARAGE_RequestChangCurrCarOk = 34;     //返回废品车切换(c->s)
    public const int GARAGE_RequestCarColor = 36;   //获得车库车辆涂装ID()
    public const int GARAGE_RequestCarColorOk = 37; //返回车库车辆涂装
    public const int GARAGE_RequestBuyColor = 38;   //购买涂装(s->c)
    public const int GARAGE_RequestBuyColorOk = 39;     //返回购买涂装结果(c->s)
    public const int GARAGE_RequestCarUpgrade = 42; //车库车辆升级(s->c)
    public const int GARAGE_GetOtherCarIdList = 45; //获得车库车辆升级(s->c)
    public const int GARAGE_RespondOtherCarIdList = 48; //返回车库车辆升级(c->s)
    public const int GARAGE_RequestCarUpgradeOk = 43; //返回车辆升级结果(c->s)
    public const int GARAGE_RequestStarLevelUp = 46; //请求达成车辆阶级
    public const int GARAGE_RespondStarLevelUp = 47;	//返回车辆阶级提升结果
    public const int GARAGE_RequestTechList = 49;	//请求科技升级信息
    public const int GARAGE_ResponseTechList = 50;	//返回科技升级信息
    public const int GARAGE_RequestChipTechUpgrade = 51;	//请求科技升级
    public const int GARAGE_ResponseChipTechUpgrade = 52;	//返回科技升级结果
    public const int GARAGE_RequestCarChipUnlock = 53;	//请求车辆芯片槽解锁
    public const int GARAGE_ResponseCarChipUnlock = 54;	//返回车辆芯片槽解锁结果
    public const int GARAGE_RequestCarCompose = 57;     //请求车辆合成
    public const int GARAGE_ResponseCarComposeOK = 58;  //返回车辆合成
    public const int GARAGE_RequestCarMaintain = 59;    //请求定期维护
    public const int GARAGE_ResponseCarMaintainOK = 60;  //返回定期维护
    public const int GARAGE_RequestMaintainRecord = 61;    //维护记录
    public const int GARAGE_ResponseMaintainRecordOK = 62;  //维护记录
    public const int GARAGE_LicenseTestStartRequest = 63; //申请开始试炼
    public const int GARAGE_RequestEquipSuitPart = 65; //请求装备皮肤
    public const int GARAGE_RequestEquipSuitPartOK = 66;     //请求装备皮肤
    /// <summary>
    /// Codes 91 to 94 carry the ForTest suffix but are plain constants like the rest. Nothing in
    /// this class limits where they can be sent from.
    /// </summary>
    public const int GARAGE_OnKeyStarLevelUpForTest = 91;	//一键提升星级
    public const int GARAGE_OnKeyStarLevelUpOKForTest = 92;	//一键提升星级返回
    public const int GARAGE_OnKeyCarLevelUpForTest = 93;	//一键提升车辆
    public const int GARAGE_OnKeyCarLevelUpOKForTest = 94;	//一键提升车辆返回

    /// <summary>
    /// Guild main code 77. Sub codes 1 to 104 mostly pair an odd request with the even reply one
    /// above it. The recall codes 105 to 110 continue this range near the end of the class as
    /// static fields. The value 77 is also a guild sub code (GUILD_GuildAndMemberInfoById), sharing
    /// only its number with the main code.
    /// </summary>
    public const int MAIN_GUILD = 77;	//公会

    public const int GUILD_CreateGuild = 1;   //request:公会创建
    public const int GUILD_CreateGuild_Result = 2;   //response:公会创建结果
    public const int GUILD_RemoveGuild = 3;    //request:删除公会
    public const int GUILD_RemoveGuild_Result = 4;    //response:删除公会结果
    public const int GUILD_GetGuildList = 5;    //request:根据前缀模糊查找公会
    public const int GUILD_GetGuildList_Result = 6;    //response:模糊查找公会结果
    public const int GUILD_GetGuildInfoByNameOrId = 7;  //request:根据公会名或id精确查找公会信息
    public const int GUILD_GetGuildInfoByNameOrId_Result = 8;  //response:根据公会名或id精确查找公会信息结果
    public const int GUILD_GetGuildInfoById = 9;    //request:根据公会id查找公会信息
    public const int GUILD_GetGuildInfoById_Result = 10;   //response:根据公会id查找公会信息结果
    public const int GUILD_GetGuildInfoByCaptain = 11;   //request:根据会长角色id查找公会信息
    public const int GUILD_GetGuildInfoByCaptain_Result = 12;   //response:根据会长角色id查找公会信息结果
    public const int GUILD_AddMember = 13;   //request:加入公会
    public const int GUILD_AddMember_Result = 14;   //response:公会创建结果
    public const int GUILD_RemoveMember = 15;   //request:请离公会成员
    public const int GUILD_RemoveMember_Result = 16;   //response:请离公会成员结果
    public const int GUILD_ChangeMemberOfficeLevel = 17;	//request:修改公会成员职务
    public const int GUILD_ChangeMemberOfficeLevel_Result = 18;	//response:修改公会成员职务结果
    public const int GUILD_GetMemberInfoById = 21;   //request:通过角色id查找公会成员信息
    public const int GUILD_GetMemberInfoById_Result = 22;   //response:通过角色id查找公会成员信息结果
    public const int GUILD_GetMemberInfoByName = 23;   //request:通过角色名称查找公会成员信息
    public const int GUILD_GetMemberInfoByName_Result = 24;   //response:通过角色名称查找公会成员信息结果
    public const int GUILD_GetMemberList = 25;   //request:通过公会id查询成员列表
    public const int GUILD_GetMemberList_Result = 26;   //response:通过公会id查询成员列表结果
    public const int GUILD_AddApplicant = 27;   //request:添加申请者
    public const int GUILD_AddApplicant_Result = 28;   //response:添加申请者结果
    public const int GUILD_RemoveApplicant = 29;   //request:删除申请者
    public const int GUILD_RemoveApplicant_Result = 30;   //response:删除申请者结果
    public const int GUILD_GetApplicantList = 31;   //request:通过公会id查询申请者列表
    public const int GUILD_GetApplicantList_Result = 32;   //response:通过公会id查询申请者列表结果
    public const int GUILD_Upgrade = 33;   //request:公会升级
    public const int GUILD_Upgrade_Result = 34;   //response:公会升级结果
    public const int GUILD_Transfer = 35;   //request:"修改公会摊贩/会长"
    public const int GUILD_Transfer_Result = 36;   //response:修改公会摊贩/会长结果
    public const int GUILD_GetGuildIntegral = 37;   //request:获取公会积分
    public const int GUILD_GetGuildIntegral_Result = 38;   //response:获取公会积分结果
    public const int GUILD_SendGuildMail = 39;   //request:公会群组发邮件
    public const int GUILD_SendGuildMail_Result = 40;   //response:公会群组发邮件结果
    public const int GUILD_ChangeGuildName = 41;	//request:修改公会名称
    public const int GUILD_ChangeGuildName_Result = 42;	//response:修改公会名称结果
    public const int GUILD_ChangeGuildLogo = 43;	//request:修改公会队徽
    public const int GUILD_ChangeGuildLogo_Result = 44;	//response:修改公会队徽结果
    public const int GUILD_ChangeGuildDesc = 45;	//request:修改公会宣言
    public const int GUILD_ChangeGuildDesc_Result = 46;	//response:修改公会宣言结果
    public const int GUILD_CheckGuildName = 47;	//request:检查公会称名称是否重复
    public const int GUILD_CheckGuildName_Result = 48;	//response:检查公会称名称是否重复结果
    public const int GUILD_GetLevelConfig = 49;	//request:
    public const int GUILD_GetLevelConfig_Result = 50;	//response:
    public const int GUILD_GetApplicantNum = 53;   //request:获取申请者数量
    public const int GUILD_GetApplicantNum_Result = 54;   //response:获取申请者数量结果
    public const int GUILD_GetGuildLogoList = 55;	//request:获取公会LOGO列表
    public const int GUILD_GetGuildLogoListResult = 56;	//response:获取公会LOGO列表结果
    public const int GUILD_GetGuildShopList = 57;   //request:获取公会商店商品列表
    public const int GUILD_GetGuildShopList_Result = 58;   //response:获取公会商店商品列表结果
    public const int GUILD_BuyGuildShopItem = 59;   //request:购买公会商店商品
    public const int GUILD_BuyGuildShopItem_Result = 60;   //response:购买公会商店商品结果
    public const int GUILD_updateGuildSet = 61;   //request:更新公会设置
    public const int GUILD_updateGuildSet_Result = 62;   //response:更新公会设置结果
    public const int GUILD_getDonateInfo = 65;   //request: 请求所有捐赠信息
    public const int GUILD_getDonateInfoOk = 66;   //response: 
    public const int GUILD_getDonateInfoById = 67;   //request: 请求的捐赠信息
    public const int GUILD_getDonateInfoByIdOk = 68;   //response: 
    public const int GUILD_getDonateList = 69;   //request: 请求捐赠列表
    public const int GUILD_getDonateListOk = 70;   //response: 
    public const int GUILD_doDonate = 71;   //request:  进行捐赠
    public const int GUILD_doDonateOk = 72;   //response: 
    public const int GUILD_GetSkills = 73;  //request:  技能信息
    public const int GUILD_getSkillsOk = 74;   //response: 
    public const int GUILD_upSkill = 75;   //request:  技能升级
    public const int GUILD_upSkillOk = 76;   //response: 
    public const int GUILD_GuildAndMemberInfoById = 77;   //request:  用个人ID查询个人基本信息、公会信息
    public const int GUILD_getGuildAndMemberInfoByIdOk = 78;   //response: 
    public const int GUILD_quickAdd = 79;   //request:  快速加入公会
    public const int GUILD_quickAddOK = 80;   //response: 
    public const int GUILD_beQuitGuildOK = 82;   //response: 被服务器踢出公会
    public const int GUILD_getOperationRecord = 83;  //request:请求操作记录
    public const int GUILD_getOperationRecordOk = 84;
    public const int GUILD_doInvate = 85;			//request: 操作招募
    public const int GUILD_doInvateOK = 86;
    public const int GUILD_beInviteOk = 88;			//服务器通知被邀请者,request:请求邀请好友
    public const int GUILD_onInvite = 89;			//请求被邀请
    public const int GUILD_onInviteOk = 90;
    public const int GUILD_doRecruit = 91;			//操作招募
    public const int GUILD_doRecruitOk = 92;
    public const int GUILD_getRecommendGuildList = 93;  //request:请求推荐的公会列表
    public const int GUILD_getRecommendGuildListOk = 94;  //response:
    public const int GUILD_getWeekTargetStatus = 95; //request: 获取本周目标信息
    public const int GUILD_getWeekTargetStatusOK = 96; //response:
    public const int GUILD_getSetWeekMilePointInfo = 97; //request: 已设置周马上积分状态情况
    public const int GUILD_getSetWeekMilePointInfoOK = 98; //response
    public const int GUILD_getWeekConditionsCanSetting = 99; //request: 可以用来设置周马上积分的条件
    public const int GUILD_getWeekConditionsCanSettingOK = 100; //response
    public const int GUILD_getWeekConditions = 101; //request: 设置的周马上积分条件
    public const int GUILD_getWeekConditionsOK = 102; //response
    public const int GUILD_getWeekMileReward = 103; //request: 领取周马上积分奖励
    public const int GUILD_getWeekMileRewardOK = 104; //response
    // The same guild codes under the names the guild sender uses.
    public const int GUILD = MAIN_GUILD;
    /// <summary>
    /// Each alias is a const bound to another const, so it always carries the same value as its
    /// target. Renumbering the target moves the alias with it. GUILD itself is the main code 77.
    /// </summary>
    public const int GUILD_GetApplicantCount = GUILD_GetApplicantNum;
    public const int GUILD_GetLogoList = GUILD_GetGuildLogoList;
    public const int GUILD_ChangeCondition = GUILD_updateGuildSet;
    /// <summary>
    /// The record aliases map onto the donate codes: GetRecordInfo is 65, GetRecordInfoById is 67
    /// and GetRecord is 69.
    /// </summary>
    public const int GUILD_GetRecordInfo = GUILD_getDonateInfo;
    public const int GUILD_GetRecordInfoById = GUILD_getDonateInfoById;
    public const int GUILD_GetRecord = GUILD_getDonateList;
    public const int GUILD_DoDonate = GUILD_doDonate;
    public const int GUILD_GetSkillInfo = GUILD_GetSkills;
    public const int GUILD_UpdateSkill = GUILD_upSkill;
    /// <summary>
    /// GUILD_77 equals sub code 77 through GUILD_GuildAndMemberInfoById. That value matches the
    /// guild main code 77 by number only.
    /// </summary>
    public const int GUILD_77 = GUILD_GuildAndMemberInfoById;
    public const int GUILD_QuickJoin = GUILD_quickAdd;
    public const int GUILD_GetHistory = GUILD_getOperationRecord;
    /// <summary>
    /// The invitation aliases name only the request side: send is 85 and agree is 89. Their
    /// replies, 86 and 90, keep only their original names.
    /// </summary>
    public const int GUILD_sendGuildInvitation = GUILD_doInvate;
    public const int GUILD_agreeGuildInvitation = GUILD_onInvite;
    public const int GUILD_sendGuildRecruit = GUILD_doRecruit;
    public const int GUILD_GetWeekTargetStatus = GUILD_getWeekTargetStatus;
    public const int GUILD_GetSetWeekMilePointInfo = GUILD_getSetWeekMilePointInfo;
    public const int GUILD_GetWeekConditionsCanSetting = GUILD_getWeekConditionsCanSetting;
    /// <summary>
    /// GUILD_SendWeekMileStones resolves to 101, the same value as GUILD_getWeekConditions.
    /// </summary>
    public const int GUILD_SendWeekMileStones = GUILD_getWeekConditions;
    public const int GUILD_GetWeekMileReward = GUILD_getWeekMileReward;


    /// <summary>
    /// Friend main code 27. Most replies are the request plus one. The invitation flow spans four
    /// codes: 55 is the request, 56 the notice the invitee gets, 58 the invitee's answer, and 59
    /// the result sent back to the inviter.
    /// </summary>
    public const int MAIN_FRIEND = 27;

    public const int FRIEND_RequestFriendGroupMember = 1;	//request：获取好友分组成员
    public const int FRIEND_ResponseFriendGroupMemberOk = 2;		//response：返回好友分组成员 组数据结构：群组类型(byte) + 群组名(byte[] UTF-8) + 是否默认组(byte)
    public const int FRIEND_RequestAddFriendGroupMember = 3;	//request：往好友分组里添加好友
    public const int FRIEND_ResponseAddFriendGroupMemberOk = 4;		//response：添加好友到分组回应
    public const int FRIEND_RequestDelFriendGroupMember = 5;	//request：删除好友分组里的好友
    public const int FRIEND_ResponseDelFriendGroupMemberOk = 6;		//response：删除好友回应
    public const int FRIEND_RequestDetermineFriend = 7;//客户端请求是否我的好友
    public const int FRIEND_ResponseDetermineFriend = 8;//查询是否我的好友返回结果
    public const int FRIEND_ResponseAddFriendOk = 9;		//response：同意加对方为好友回应
    public const int FRIEND_RequestGetFriedApplyList = 11;	//request：获取好友申请列表
    public const int FRIEND_ResponseGetFriedApplyList = 12;		//response：返回获取好友申请列表，返回：好友列表(int id(obsolete) + LogoType16(logo) + string[] UTF-8(好友昵称) + Sex8(性别) + string[] UTF-8(个性签名) + string[] UTF-8(当前城市) + string[] UTF-8(好友请求验证信息))
    public const int FRIEND_RequestApplyAddFriend = 15;	//request：申请添加好友
    public const int FRIEND_ResponseApplyAddFriendOK = 16;	//response：申请添加好友回应
    public const int FRIEND_ResponseApplyBeFriend = 17;		//response:被申请好友提示
    public const int FRIEND_RequestRefuseApplyAddFriend = 18;	//request：拒绝好友申请
    public const int FRIEND_RequestRefuseApplyAddFriendOK = 19;	//response：拒绝好友申请回应
    public const int FRIEND_ResponseDelFriendByMember = 20;		//response:被主动好友删除
    public const int FRIEND_getRecommendFriend = 21;   //请求推荐好友
    public const int FRIEND_getRecommendFriendOK = 22;   //推荐好友OK
    public const int FRIEND_RequestRecentGamePlayerList = 23;	//request：获取最近游戏结束玩家列表
    public const int FRIEND_RequestRecentGamePlayerListOk = 24;		//response：返回最近游戏结束玩家列表
    public const int FRIEND_RequestGuildMemberList = 25;	//request：获取公会列表
    public const int FRIEND_RequestGuildMemberListOk = 26;		//response：返回公会列表

    public const int FRIEND_RequestAllBlackList = 31;	//request：请求黑名单列表
    public const int FRIEND_ResponseAllBlackList = 32;		//response：返回黑名单列表
    public const int FRIEND_RequestAddBlackList = 33;	//request：申请加黑
    public const int FRIEND_ResponseAddBlackList = 34;		//response：添加黑名单
    public const int FRIEND_RequestRemoveBlackList = 35;	//request：在黑名单里移除
    public const int FRIEND_ResponseRemoveBlackList = 36;		//response：在黑名单里移除
    public const int FRIEND_RequestReportPlayer = 37;	//request：玩家举报
    public const int FRIEND_ResponseReportPlayer = 38;		//response：玩家举报回应

    public const int FRIEND_ResponseBeAppliedPush = 40;			//response：被加为好友后推送SENDER=对方ID，提示“你被XXX申请了”
    public const int FRIEND_RequestGetBeAddFriendState = 41;  //request：获取当前用户的加好友状态(0=无，1=开启)
    public const int FRIEND_ResponseGetBeAddFriendState = 42; //response：返回当前用户的加好友状态
    public const int FRIEND_RequestBeAddFriendOff = 43;	//request：设置当前用户的被加好友状态
    public const int FRIEND_ResponseBeAddFriendOffBack = 44;  //response：设置当前用户的被加好友状态后返回，0=设置失败；1=设置成功

    public const int FRIEND_RequestNearPlayerList = 51;  //request: 请求附近玩家
    public const int FRIEND_RequestNearPlayerListOk = 52; //response:
    public const int FRIEND_RequestOnlinePlayerList = 53; // request:
    public const int FRIEND_RequestOnlinePlayerListOk = 54; // response:
    public const int FRIEND_RequestInvitationPlayer = 55;	// request:邀请玩家加入组队
    public const int FRIEND_NotificationInvitation = 56;	//被邀请者收到通知
    public const int FRIEND_ResponseInvitation = 58; //返回被通知的回应
    public const int FRIEND_InvitationBack = 59;    //服务器返回给邀对方是否被邀请成功
    public const int FRIEND_RequestFBFriendGroupMember = 60;//request：获取FB好友分组成员
    public const int FRIEND_ResponseFBFriendGroupMemberOk = 61;//response：获取FB好友分组成员回应

    /// <summary>
    /// Shadow main code 30, also named MAIN_BLUELEAGUE. It has three exchanges: upload and download
    /// ids use 1 to 4, shadow data uses 11 and 12, and the activity switch uses 15 and 16. Each
    /// reply is one above its request.
    /// </summary>
    public const int Main_Shadow = 30;

    public const int Shadow_GetUploadIDRequest = 1;
    public const int Shadow_GetUploadIDResponse = 2;
    public const int Shadow_DownloadIDRequest = 3;
    public const int Shadow_DownloadIDResponse = 4;

    public const int Shadow_SendShadowRequest = 11;
    public const int Shadow_SendShadowResponse = 12;

    public const int Shadow_SetActive = 15; //设置鬼影活动开关
    public const int Shadow_SetActiveOk = 16;

    /// <summary>
    /// Chat main code 73, also reached through PROTOCOL_MAIN_CHAT and PROTOCol_MAIN_USESPEAKER. Sub
    /// codes 1 to 34 are unique. The current-channel send 11 is followed by the channel message 12.
    /// </summary>
    public const int Main_Chat = 73;	//聊天
    public const int CHAT_JoinChannel = 1;   //聊天
    public const int CHAT_JoinChannelOK = 2;   //聊天
    public const int CHAT_QuitChannel = 3;   //聊天
    public const int CHAT_QuitChannelOK = 4;   //聊天
    public const int CHAT_SendChannelMsg = 9;   //发送消息指定频道
    public const int CHAT_SendChannelMsgOK = 10; //返回消息指定频道
    public const int CHAT_SendChannelMsgCurrent = 11;  //发送消息,当前频道
    public const int CHAT_ChannelMsg = 12;   //当前频道消息
    public const int CHAT_NormalBrocast = 13;   //系统普通广播
    public const int CHAT_RevolvingMsgBrocast = 14;    //系统滚动广播

    public const int CHAT_NormalBrocastOK = 15;   //系统普通广播(不做日志,不存储)
    public const int CHAT_RevolvingMsgBrocastOK = 16;   //系统滚动广播(不做日志,不存储)

    public const int CHAT_GetFriendRecords = 19;		//请求好友聊天记录
    public const int CHAT_GetFriendRecordsOK = 20;		//返回好友聊天记录
    public const int CHAT_DeleteFriendRecords = 21;		//请求删除好友聊天记录面板
    public const int CHAT_DeleteFriendRecordsOK = 22;		//返回删除好友聊天记录面板

    public const int CHAT_RequestHornAuthInfo = 23; //请求物品小喇叭使用列表数据
    public const int CHAT_HornAuthInfoBack = 24; //返回物品小喇叭使用列表数据
    public const int CHAT_UseHorn = 25; //物品小喇叭使用
    public const int CHAT_UseHornBack = 26; //物品小喇叭使用后返回(成功或失败!)

    public const int CHAT_HornMsgBack = 27; //物品小喇叭信息返回
    public const int CHAT_SystemMsgBack = 28; //系统通知信息返回
    public const int CHAT_UpdatePrivateOff = 29; //更新私聊开关
    public const int CHAT_UpdatePrivateOffBack = 30; //更新私聊开关返回
    public const int CHAT_GetPrivateOff = 31; //获取私聊开关
    public const int CHAT_GetPrivateOffBack = 32; //获取私聊开关返回
    public const int CHAT_CheckCanPrivateChat = 33; //检查能否私聊
    public const int CHAT_CheckCanPrivateChatBack = 34; //检查能否私聊返回

    // The chat codes under the names the chat sender and receiver use. World and horn sends are
    // answered on the broadcast codes 15 and 16; a received horn message comes as 27.
    public const int PROTOCOL_MAIN_CHAT = Main_Chat;
    /// <summary>
    /// Every PROTOCOL_ alias is a const copy of a CHAT_ or system constant, so the two name sets
    /// cannot disagree in value. A change to a CHAT_ value reaches these aliases on the next
    /// rebuild.
    /// </summary>
    public const int PROTOCOL_SUB_JOIN_CHANNEL = CHAT_JoinChannel;
    public const int PROTOCOL_SUB_JOIN_CHANNELOK = CHAT_JoinChannelOK;
    public const int PROTOCOL_SUB_QUIT_CHANNEL = CHAT_QuitChannel;
    public const int PROTOCOL_SUB_QUIT_CHANNELOK = CHAT_QuitChannelOK;
    public const int PROTOCOL_SUB_SEND_CHANNELMSG = CHAT_SendChannelMsg;
    public const int PROTOCOL_SUB_SEND_CHANNELMSGOK = CHAT_SendChannelMsgOK;
    public const int PROTOCOL_SUB_SEND_CHAT_CURRENT = CHAT_SendChannelMsgCurrent;
    public const int PROTOCOL_SUB_REPORT_CHANNELMSG = CHAT_ChannelMsg;
    /// <summary>
    /// PROTOCOL_SUB_SEND_TRUMPET is the rolling broadcast code 14. Its success reply alias is 16,
    /// not 15.
    /// </summary>
    public const int PROTOCOL_SUB_SEND_TRUMPET = CHAT_RevolvingMsgBrocast;
    public const int PROTOCOL_SUB_SEND_WORLDMSGOK = CHAT_NormalBrocastOK;
    public const int PROTOCOL_SUB_SEND_TRUMPETOK = CHAT_RevolvingMsgBrocastOK;
    public const int PROTOCOL_SUB_GETPRIVATERECORD = CHAT_GetFriendRecords;
    public const int PROTOCOL_SUB_GETPRIVATERECORDOK = CHAT_GetFriendRecordsOK;
    public const int PROTOCOL_SUB_DELETEPRIVATERECORD = CHAT_DeleteFriendRecords;
    public const int PROTOCOL_SUB_QUERY_SPEAKTABLE = CHAT_RequestHornAuthInfo;
    /// <summary>
    /// The speaker main and sub names are spelled with a lower-case "ol" in PROTOCol_, unlike the
    /// other aliases. C# names are case sensitive, so callers must use this exact spelling. The
    /// main value is still 73.
    /// </summary>
    public const int PROTOCol_MAIN_USESPEAKER = Main_Chat;
    public const int PROTOCol_SUB_USESPEAKER = CHAT_UseHorn;
    public const int PROTOCOL_SUB_USE_SPEAKOK = CHAT_UseHornBack;
    /// <summary>
    /// The report-speaker and receive-speaker aliases both resolve to 27. A handler keyed on one
    /// also catches messages named by the other, and the two cannot be told apart by code.
    /// </summary>
    public const int PROTOCOL_SUB_REPORT_SPEAKER = CHAT_HornMsgBack;
    public const int PROTOCOL_SUB_RECEIVE_SPEAKER = CHAT_HornMsgBack;
    public const int PROTOCOL_SUB_RECEIVE_SYSTEM = CHAT_SystemMsgBack;
    public const int PROTOCOL_SUB_ACCEPT_PRIVATE_CHAT_MSG = CHAT_UpdatePrivateOff;
    public const int PROTOCOL_SUB_ACCEPT_PRIVATE_CHAT_MSG_OK = CHAT_UpdatePrivateOffBack;
    public const int PROTOCOL_SUB_GET_PRIVATE_OFF = CHAT_GetPrivateOff;
    public const int PROTOCOL_SUB_GET_PRIVATE_OFF_OK = CHAT_GetPrivateOffBack;
    public const int PROTOCOL_SUB_CAN_PRIVATE_CHAT = CHAT_CheckCanPrivateChat;
    /// <summary>
    /// This name is spelled PROTOCL_ and has to be matched exactly by callers. Its value is 34, the
    /// private-chat check reply.
    /// </summary>
    public const int PROTOCL_SUB_CAN_PRIVATE_CHAT_OK = CHAT_CheckCanPrivateChatBack;
    /// <summary>
    /// These two aliases point at MAIN_SYSTEM and SYSTEM_CheatCommand, which are declared much
    /// further down. C# resolves const references regardless of declaration order; only a circular
    /// chain would fail to compile. The pair they give is 80 and 11.
    /// </summary>
    public const int PROTOCOL_MAIN_COMMAND = MAIN_SYSTEM;
    public const int PROTOCOL_SUB_COMMAND_SEND = SYSTEM_CheatCommand;
    /// <summary>
    /// This is the only string constant in the class. It is text, not a message code, and only sits
    /// next to the chat names.
    /// </summary>
    public const string ChatVoiceBeg = "<*Speech*:";

    /// <summary>
    /// These three repeat the values 10, 59 and 45 as literals instead of referring to
    /// MAIN_ACCOUNT, ACCOUNT_GetRoleBasicInfo and ACCOUNT_SendBasicInfo. A change to the account
    /// constants does not carry over to them, so both sets have to be edited together.
    /// </summary>
    public const int PersonInfo_MAIN_ACCOUNT = 10; //账号模块(注册登录)
    public const int PersonInfo_GetBasicInfo = 59; //申请角色基本信息
    public const int PersonInfo_GetBasicInfoOK = 45; //角色基本信息

    /// <summary>
    /// Inventory main code 66, spelled MAIN_INVENTROY and aliased as MAIN_MESSAGE. Sub codes 1 to
    /// 12, 18 and 30 are unique. The resolve request 10 is answered by 30, not by 11, which belongs
    /// to item use.
    /// </summary>
    public const int MAIN_INVENTROY = 66;

    public const int INVENTORY_GetInventoryInfo = 1;		//get basic info around a character
    public const int INVENTORY_GetInventoryInfoOK = 2;		//response: player admiration count
    public const int INVENTORY_UseItem = 3;		//use one item in inventory, value: index
    public const int INVENTORY_UpdateInventorySlot = 4;		//update inventory info (including equipment)
    public const int INVENTORY_RemoveItem = 5;		//remove one item from inventory
    public const int INVENTORY_MoveItem = 6;		//switch two items in inventory
    public const int INVENTORY_RenewItem = 7;		//renew one item info
    public const int INVENTORY_EquipItem = 8;		//Equip an item
    public const int INVENTORY_DeEquipItemByType = 9;		//DeEquip an item,including equipment,vehicle skin,vehicle in player inventory
    public const int INVENTORY_ResponseUseItem = 11;    //打开宝箱开启方式（增加个招财进宝）
    public const int INVENTORY_EquipResponse = 12;    //返回正在装备情况
    public const int INVENTORY_RequestResolve = 10;    // 分解
    public const int INVENTORY_ReceiveItemsUpdate = 18;    // 物品揽收补
    public const int INVENTORY_ResponseResolve = 30;    // 返回分解

    /// <summary>
    /// SStoreMainCmd is 61, the same value as MAIN_SHOPPINGMALL and MAIN_PROPERTY. The store block
    /// under 61 uses 1 to 10, 19 to 24, 31 to 36, 41, 42, 61 to 64, 81 and 82. The sub codes 13 to
    /// 17 here fall in a gap, so each main and sub pair still has one meaning.
    /// </summary>
    public const int SStoreMainCmd = 61;
    public const int SStoreReqInitCmd = 13;
    public const int SStoreRepInitCmd = 14;
    public const int SStoreReqBuyCmd = 15;
    public const int SStoreRepBuyCmd = 16;
    public const int SStoreRefreshCmd = 17; //请求刷商店

    /// <summary>
    /// Main code 75, also named MAIN_ACHIVEMENT. It holds task codes 1 to 20, then daily login,
    /// card flip and achievement codes 31 to 48. Each response is one above its request, apart from
    /// the lone finish request 17.
    /// </summary>
    public const int MAIN_REQUEST = 75;

    public const int REQUEST_RequestList = 1;  	//请求任务列表
    public const int REQUEST_ResponseListOk = 2;	//返回任务列表
    public const int REQUEST_RequestStatusInfo = 3;	  //请求指定任务状态信息
    public const int REQUEST_ResponseStatusInfoOk = 4;  //返回指定任务状态信息
    public const int REQUEST_RequestAward = 15; 	//请求提取任务奖励
    public const int REQUEST_ResponseAwardOk = 16;	//返回提取任务奖励
    public const int REQUEST_RequestFinish = 17;	//请求完成任务
    public const int REQUEST_RequestUpdate = 19;  //请求更新任务列表
    public const int REQUEST_ResponseUpdateOk = 20;		//返回更新任务开始时间

    /// <summary>
    /// The login award request 33 is answered by REQUEST_GetAwardOK 34, whose name drops the word
    /// Login.
    /// </summary>
    public const int REQUEST_GetLoginDay = 31;
    public const int REQUEST_GetLoginDayOK = 32;
    public const int REQUEST_GetLoginAward = 33;
    public const int REQUEST_GetAwardOK = 34;
    public const int REQUEST_GetFlopList = 35;
    public const int REQUEST_GetFlopListOK = 36;
    public const int REQUEST_GetFlopAward = 37;		//请求翻牌得到奖励
    public const int REQUEST_GetFlopAwardOk = 38;		//返回翻牌得到奖励
    public const int REQUEST_PeepCard = 39;
    public const int REQUEST_PeepCardOK = 40;
    public const int REQUEST_GetAchiList = 41;
    public const int REQUEST_GetAchiListOK = 42;
    public const int REQUEST_GetAchiStatus = 43;
    public const int REQUEST_GetAchiStatusOk = 44;
    public const int REQUEST_GetAchiAward = 45;
    public const int REQUEST_GetAchiAwardOK = 46;
    public const int REQUEST_UpdateTitle = 47;	//请求更新成就头衔
    public const int REQUEST_UpdateTitleOK = 48;	//返回更新成就头衔结果

    /// <summary>
    /// Rank main code 72. Most pairs put the reply one above the request. Values are not in
    /// declaration order: 55 to 60 are declared after 61 and 62, and the 81 to 88 block comes last.
    /// </summary>
    public const int MAIN_RANK = 72;		//排名

    public const int RANK_ListRank = 1;		//取得排名列表
    public const int RANK_ListRankOK = 2;		//返回排名列表
    public const int RANK_CheckGuildRank = 9;	//检查排行
    /// <summary>
    /// This reply is spelled with a doubled R in RRANK_. Its value 10 pairs with
    /// RANK_CheckGuildRank 9.
    /// </summary>
    public const int RRANK_CheckGuildRankOK = 10;   //返回检查排行

    public const int RANK_SubmitScore = 21;		//提交得分
    public const int RANK_SubmitScoreOK = 22;		//提交得分
    public const int RANK_RequestRankInfo = 23;     //请求战绩信息
    public const int RANK_ResponseRankInfo = 24;  //返回战绩信息
    public const int RANK_RequestRewardsInfo = 25;     //请求参加活动奖励信息
    public const int RANK_ResponseRewardsInfo = 26;  //返回参加活动奖励信息

    public const int RANK_RequestCountsRewardsInfo = 27;     //请求参加次数活动奖励信息
    public const int RANK_ResponseCountsRewardsInfo = 28;  //返回参加次数活动奖励信息

    public const int RANK_RequestMapId = 29;     //请求最近挑战排行榜地图ID
    public const int RANK_ResponseMapId = 30;  //返回最近挑战排行榜地图ID

    public const int RANK_RequestStartRace = 32;  //请求开始比赛
    public const int RANK_RequestStartRaceOk = 33;  //响应开始比赛

    public const int RANK_RequestRobotList = 35;	//请求一组对手赛车信息
    public const int RANK_ResponseRobotList = 36;	//返回一组对手赛车信息

    public const int RANK_QueryRaceTicket = 37;	 	//请求赛车券
    public const int RANK_QueryRaceTicketOK = 38;	 	//返回赛车券


    public const int RANK_RequestRankRewardsList = 39;		//请求活动奖励列表
    public const int RANK_ResponseRankRewardsList = 40;		//返回活动奖励列表

    public const int RANK_RequestTopOnePlayerList = 41;		//请求上周冠军玩家列表
    public const int RANK_ResponseTopOnePlayerList = 42;		//返回上周冠军玩家列表

    public const int RANK_ListWeekRank = 43; //排行榜每周冠军
    public const int RANK_ListWeekRankOK = 44;	//返回上周冠军玩家列表
    public const int RANK_GetWeekRankReward = 45;
    public const int RANK_GetWeekRankRewardOk = 46;


    public const int RANK_RequestStartChallenge = 51;	//发送挑战申请
    public const int RANK_ResponseStartChallenge = 52;	//返回挑战申请
    public const int RANK_RequestChallengeCommit = 53;	//请求挑战提交
    public const int RANK_ResponseChallengeCommit = 54;	//返回挑战提交

    public const int RANK_RequestAllMessage = 61;	//请求挑战提交
    public const int RANK_ResponseAllMessage = 62;	//返回挑战提交


    public const int RANK_RequestBestMapScore = 55;//请求玩家某个地图的跑步的最佳
    public const int RANK_ResponseBestMapScore = 56;//返回玩家某个地图的跑步的最佳
    public const int RANK_RequestCheckRankChange = 57;//请求排行榜是否发生变化
    public const int RANK_ResponseCheckRankChange = 58;//返回排行榜是否发生变化

    public const int RANK_RequestChallengeInfo = 59;	//请求挑战的排名信息
    public const int RANK_ChallengeInfoBack = 60;	//返回挑战的排名信息

    public const int RANK_RequestChallengeRankList = 81;	//请求挑战排行
    public const int RANK_ChallengeRankListBack = 82;	//返回挑战排行

    public const int RANK_GetMapRankReward = 83;	//手工发放奖励
    public const int RANK_GetMapRankRewardOk = 84;	//手工发放奖励返回


    public const int RANK_RequestGlobalRankList = 85;	//请求全球排行
    public const int RANK_ResponseGlobalRankList = 86;	//返回全球排行

    public const int RANK_RequestGlobalRankVote = 87;	//请求全球排行投票
    public const int RANK_ResponseGlobalRankVote = 88;	//返回全球排行投票


    /// <summary>
    /// Qualifying main code 70. Codes 11 to 14 are a sequence (lock, room info, refresh, game
    /// start) rather than request and reply pairs.
    /// </summary>
    public const int MAIN_QUALIFYING = 70; //车神签

    public const int QUALIFYING_RequestMatch = 1;				 //请求匹配(SENDER=类型(1=匹配,2=加锁,3=刷新))
    public const int QUALIFYING_ResponseMatch = 2;				 //返回匹配(SENDER=返回状态(0=匹配成功,10=匹配中,1=资格不符,2=匹配失败))
    public const int QUALIFYING_RequestCancelMatch = 3;			 //请求取消匹配
    public const int QUALIFYING_ResponseCancelMatch = 4;			 //返回取消匹配(文字)
    public const int QUALIFYING_RequestRankList = 5;			 //请求排行榜(SENDER=请求的页码)
    public const int QUALIFYING_ResponseRankList = 6;			 //返回排行榜
    public const int QUALIFYING_RequestRaceRecord = 7;			//请求挑战记录
    public const int QUALIFYING_ResponseRaceRecord = 8;			//返回挑战记录
    public const int QUALIFYING_RequestBaseInfo = 9;		//请求车神签基本信息
    public const int QUALIFYING_ResponseBaseInfo = 10;	//返回车神签基本信息
    public const int QUALIFYING_RequestLock = 11;		//请求锁定房卡
    public const int QUALIFYING_SendRoomInfo = 12;		//返回房间信息
    public const int QUALIFYING_RequestRefresh = 13;		//玩家刷新
    public const int QUALIFYING_SendGameStart = 14;		//开始游戏通知

    public const int QUALIFYING_RequestSeasonRewardCfg = 15;		//请求赛季奖励配置
    public const int QUALIFYING_ResponseSeasonRewardCfg = 16;		//返回赛季奖励配置
    public const int QUALIFYING_ResponseUpdateRankInfo = 18;		//返回玩家排名信息通知
    public const int QUALIFYING_ReqShowLastSeasonRank = 19;   //没有上赛季 请求显示上赛季排名
    public const int QUALIFYING_GetSeasonTaskReward = 21;   //赛季任务奖励通知
    public const int QUALIFYING_GetSeasonTaskRewardResult = 22;   //赛季任务奖励通知



    /// <summary>
    /// Relay race main code 74. Codes 1 to 12 pair each odd request with the even reply above it,
    /// and 255 is the shared local notice value.
    /// </summary>
    public const int MAIN_RELAYRACE = 74;	//接力赛
    public const int RELAYRACE_ReqCreate = 1;	//请求组队
    public const int RELAYRACE_RspCreate = 2;	//返回请求组队结果
    public const int RELAYRACE_ReqRaceList = 3;	//请求当天赛车列表
    public const int RELAYRACE_RspRaceList = 4;	//返回当天赛车列表
    public const int RELAYRACE_ReqRobotList = 5;	//请求传说赛车列表
    public const int RELAYRACE_RspRobotList = 6;	//返回传说赛车列表
    public const int RELAYRACE_ReqSubmitScore = 7;	//提交比赛成绩
    public const int RELAYRACE_RspSubmitScore = 8;	//返回提交比赛成绩结果
    public const int RELAYRACE_ReqRanking = 9;		//请求对应地图排行榜
    public const int RELAYRACE_RspRanking = 10;   	//返回对应地图排行榜
    public const int RELAYRACE_ReqRaceCfg = 11;   	//请求天速赛车配置
    public const int RELAYRACE_RspRaceCfg = 12;   	//返回天速赛车配置
    public const int RELAYRACE_NOTICE_MSG = 255;    // LocalNotice消息


    /// <summary>
    /// Reward race main code 76, with two request/reply pairs: 1/2 and 3/4.
    /// </summary>
    public const int MAIN_REWARDRACE = 76;			//奖励赛
    public const int REWARDRACE_ReqMatchRace = 1;		//request:匹配赛
    public const int REWARDRACE_RspMatchRace = 2;		// response: 匹配赛
    public const int REWARDRACE_ReqRaceInfo = 3;		// request:赛信息
    public const int REWARDRACE_RspRaceInfo = 4;		// response:信息



    /// <summary>
    /// Shopping mall main code 61. The single-item purchase 3 can end in 4 on success, 7 on failure
    /// or 8 when currency is short, so one request maps to several reply codes.
    /// </summary>
    public const int MAIN_SHOPPINGMALL = 61;	//商场

    public const int STORE_GetDiscount = 1;		//request:获取活动折扣
    public const int STORE_GetDiscountOK = 2;		//response:获取活动折扣
    public const int STORE_BuyItem = 3;		//request:购买单个商品
    public const int STORE_BuyItemOK = 4;		//response:购买单个商品
    public const int STORE_BuyItemForGift = 5;		//request:购买单个商品赠与好友
    public const int STORE_BuyItemForGiftOK = 6;		//response:购买单个商品赠与好友
    public const int STORE_BuyItemFailed = 7;		//response:购买单个商品失败
    public const int STORE_NotEnoughCurrency = 8;		//response:货币不足
    public const int STORE_BuyItemByList = 9;		//request:根据列表购买多件商品
    public const int STORE_BuyItemByListOK = 10;		//response:根据列表购买多件商品
    public const int STORE_MyQuotaInfoRequest = 19;		//request:请求我的限量物品信息
    public const int STORE_MyQuotaInfoResponse = 20;		//response:返回我的限量物品信息
    public const int STORE_GetQuotaItemsStatusList = 21;		//request:获取我的限量商品列表
    public const int STORE_GetQuotaItemsStatusListOK = 22;		//response:获取我的限量商品列表
    public const int STORE_QuotaItemStatusNotice = 24;		//response:限量道具库存数目推送

    public const int STORE_TRATE_RequestGetItemList = 31;	//request：获取交易商店购物信息
    public const int STORE_TRATE_ResponseGetItemList = 32;	//response：接收交易商品信息
    public const int STORE_TRATE_RequestRefreshShop = 33;	//request：请求刷新交易商店
    public const int STORE_TRATE_RequestBuyItem = 35;	//request：请求购物
    public const int STORE_TRATE_ResponseBuyItem = 36;	//response：接收购物信息

    public const int STORE_GetAdBgs = 41; //获取游戏任务栏的背景
    public const int STORE_GetAdBgsOK = 42; //返回游戏任务栏的背景

    public const int STORE_GetCatalogList = 81; //获取车辆交易所信息
    public const int STORE_GetCatalogListBack = 82;


    //限时商店
    public const int LIMITSHOP_GetItemList = 61; //客户端请求物品列表（可购买）
    /// <summary>
    /// The limited shop block 61 to 64 is part of the store sub codes. Its 61 is a sub code and
    /// only shares its number with the store main code 61.
    /// </summary>
    public const int LIMITSHOP_GetItemListBack = 62; // 服务器返回物品列表
    public const int LIMITSHOP_BuyItem = 63; // 客户端请求购买物品
    public const int LIMITSHOP_BuyItemBack = 64; // 服务器返回购买物品



    /// <summary>
    /// Pay main code 13, also named MAIN_RECHARGE and equal to MAIN_PURCHASE below. Across all
    /// three names the sub codes are 1 to 9, 17 to 20 and 23 to 26, with none repeated, so each
    /// main and sub pair stays distinct.
    /// </summary>
    public const int MAIN_PAY = 13;

    public const int Pay_RequestProductList = 1;		//请求物品列表
    public const int Pay_ResponseProductList = 2;		//返回物品列表
    public const int Pay_IOSSendProductCHeckInfo = 3;		//IOS 苹果内购结果校验
    public const int Pay_ResponsePaySuccess = 4;		//返回充值成功
    public const int Pay_ResponsePayFailed = 5;		//返回充值失败


    /// <summary>
    /// The Touch_ codes 6 to 9 continue the pay numbering right after the pay failure reply 5.
    /// </summary>
    public const int Touch_RequestProductList = 6;		//请求物品列表
    public const int Touch_ResponseProductList = 7;		//返回物品列表
    public const int Touch_switchInfo = 8;
    public const int Touch_switchInfoOK = 9;


    public const int Pay_RequestMonthCard = 23;		//请求购买月卡
    public const int Pay_ResponseMonthCard = 24;		//返回月卡购买结果
    public const int Pay_RequestFirstCharge = 25;		//请求首冲
    public const int Pay_ResponseFirstCharge = 26;	//返回首冲结果

    /// <summary>
    /// Notice main code 11, also named MAIN_BULLETIN. Only 1 and 2 form a request/reply pair; 3,
    /// 11, 12, 13, 15 and 17 are single messages.
    /// </summary>
    public const int MAIN_NOTICE = 11;

    public const int NOTICE_GetNotice = 1;		//获取公告
    public const int NOTICE_GetNoticeOK = 2;		//返回公告
    public const int NOTICE_BrocastSingle = 3;		//特定对象发送即时通知

    public const int NOTICE_Send = 11;		//服务器发送即时通知
    public const int NOTICE_BrocastA = 12;    // 广播通知
    public const int NOTICE_BrocastSingleRoll = 13;		//特定对象发送滚动广播
    public const int NOTICE_UpdateSingleRoll = 15;		//更新全量滚动广播消息
    public const int NOTICE_DeleteRollNotices = 17;		//后台删除滚动消息后，通知前台客户端删除对应的滚动消息。

    /// <summary>
    /// VIP main code 16, also named MAIN_MONEYFIGHT. It has two pairs: list 1/2 and gift purchase
    /// 3/4.
    /// </summary>
    public const int MAIN_VIP = 16;		//Main command

    public const int VIP_RequestInfoList = 1;		//request：获取VIP列表
    public const int VIP_RequestInfoListOK = 2;		//response：返回VIP列表
    public const int VIP_BuyGift = 3;		//request：购买VIP礼包
    public const int VIP_BuyGiftOK = 4;		//response：返回购买VIP礼包

    /// <summary>
    /// Activity main code 86, with the alias MAIN_ACTIVITY in capitals; both spellings resolve to
    /// the same value. The pairs from 11 to 36 each answer with the next value, and 18 is a single
    /// background message.
    /// </summary>
    public const int MAIN_Activity = 86;

    public const int ACTIVITY_RequestList = 11;		//请求活动列表
    public const int ACTIVITY_ResponseListOk = 12;		//返回活动列表
    public const int ACTIVITY_RequestStatusInfo = 13;		//请求指定活动状态信息
    public const int ACTIVITY_ResponseStatusInfoOk = 14;		//返回指定活动状态信息
    public const int ACTIVITY_RequestAward = 15;		//请求提取活动奖励
    public const int ACTIVITY_ResponseAwardOk = 16;		//返回提取活动奖励

    public const int ACTIVITY_BackgroundSend = 18;		//后台活动开启
    public const int ACTIVITY_RequestUpdateTime = 19;		//请求更新活动开始时间
    public const int ACTIVITY_ResponseUpdateTime = 20;		//返回更新活动开始时间

    public const int ACTIVITY_RequestRank = 23;		//请求活动排名信息
    public const int ACTIVITY_ResponseRank = 24;		//返回活动排名信息
    public const int ACTIVITY_RequestRankWardDec = 25;		//请求排名奖励描述
    public const int ACTIVITY_ResponseRankWardDec = 26;		//返回排名奖励描述
    public const int ACTIVITY_RequestHaveActivity = 27;		//请求是否有活动列表
    public const int ACTIVITY_ResponseHaveActivity = 28;		//返回是否有活动列表
    public const int ACTIVITY_RequestCumAward = 35;		    //请求累时奖励
    public const int ACTIVITY_ResponseCumAward = 36;		    //返回累时奖励

    /// <summary>
    /// Main code 87 groups lottery codes 1 to 12, box opening 21 and 22, and roulette 51 to 58. The
    /// lottery reward 12 is declared between 6 and 7. No sub value repeats.
    /// </summary>
    public const int MAIN_Gamble = 87;


    public const int LOTTERY_RequestStatus = 1;		//request:请求状态
    public const int LOTTERY_ResponseStatusOk = 2;		//response:响应状态
    public const int LOTTERY_RequestFreeDo = 3;		//request:项目免费使用
    public const int LOTTERY_RequestFreeDoOk = 4;		//response:项目免费使用
    public const int LOTTERY_RequestDo = 5;		//request:项目2使用
    public const int LOTTERY_RequestDoOk = 6;		//response:项目2使用
    public const int LOTTERY_PVPSendItemOk = 12;		//response:pk赛奖励
    public const int LOTTERY_Look = 7;		//request:
    public const int LOTTERY_LookOk = 8;		//response:


    public const int OPENBOX_ReqOpenBox = 21;// "request:宝箱开启请求(SENDER=物品类型(40002=普通宝箱(初级),40003=普通宝箱(中级),40004=普通宝箱(高级),40005=稀有宝箱(初级),40006=稀有宝箱(高级),40007=传说宝箱))"
    public const int PKRACE_RspOpenBox = 22;// "response:宝箱开启结果返回(SENDER=响应状态(1=成功,2=失败(已达开启上限),3=失败(道具1个都没有),4=失败(开启过程失败(开启过程中有信)),5=失败(钻石不足,6=失败(道具木有))))"


    public const int Roulette_RequestVersion = 51;	// "request:是否需要拉取数据"
    public const int Roulette_ReceiveVersion = 52;	// "response:是否需要拉取数据"
    public const int Roulette_RequestAllData = 53;	// "request:要求拉取全量数据"
    public const int Roulette_ReceiveAllData = 54;	// "response:返回全量数据"
    public const int Roulette_RequestRouletteOneTime = 55;	// "request:请求拉取一次奖池"
    public const int Roulette_ReceiveRouletteOneTime = 56;	// "response:返回一次奖池"
    public const int Roulette_RequestPrice = 57;	// "request:请求一次的价格"
    public const int Roulette_ReceivePrice = 58;	// "response:返回价格"


    /// <summary>
    /// System main code 80, identical to MAIN_HEART. Its sub codes 8 and 11 must stay clear of the
    /// heartbeat values. PROTOCOL_MAIN_COMMAND and PROTOCOL_SUB_COMMAND_SEND are aliases of this
    /// main and its code 11.
    /// </summary>
    public const int MAIN_SYSTEM = 80;
    public const int SYSTEM_UpdateConfig = 8;
    public const int SYSTEM_CheatCommand = 11;

    /// <summary>
    /// Buff main code 28, also named MAIN_USERGUIDE. Code 2 is an item use reply, and 3 and 4 are
    /// the list check pair.
    /// </summary>
    public const int MAIN_BUFF = 28;		//Command

    public const int BUFF_ResponseUseItem = 2;//背包物品使用返回是否成功(0:不能重复使用；1：成功；2：整个购买使用失败)(client<-server)
    public const int BUFF_RequestGetBuffList = 3;//请求校验增益BUFF(client->server)
    public const int BUFF_ResponseBuffList = 4;//响应增益BUFF(client<-server)


    /// <summary>
    /// PVE main code 29, also named MAIN_CHALLENGE. Pairs 1/2 through 17/18 answer with the next
    /// value. Code 19 is a single quit request, and 255 is the shared notice value.
    /// </summary>
    public const int MAIN_PVE = 29;			//Main Command

    public const int PVE_RequestSection = 1;	//request:获取关卡,sender:0未开始，1开始
    public const int PVE_ResponseSection = 2;	//response:返回关卡,sender:1成功,s_level_id,scores,star_level,AI,race_time;2失败
    public const int PVE_RequestScore = 3;	// "request:打完上传成绩（和是否成功）,sender：是否通关,value:race_time"
    public const int PVE_ResponseScore = 4;	//response:打完上传成绩（和是否成功）,sender：是否通关
    public const int PVE_RequestAI = 5;   //request:返回AI
    public const int PVE_ResponseAI = 6;   //response:返回AI
    public const int PVE_RequestTimeTrials = 7;   //request:计时赛
    public const int PVE_ResponseTimeTrials = 8;   //response:计时赛
    public const int PVE_RequestLevelInfo = 9;   //request:关卡信息
    public const int PVE_ResponseLevelInfo = 10;   //response:关卡信息
    public const int PVE_RequestSweep = 11;   //request:每日三刷:sender 关卡
    public const int PVE_ResponseSweep = 12;   //request:每日三刷:sender 关卡
    public const int PVE_RequestGiftBag = 13;   //礼包请求
    public const int PVE_ResponseGiftBag = 14;   //礼包回应
    public const int PVE_RequestGetGiftBag = 15;   //领取礼包
    public const int PVE_ResponseGetGiftBag = 16;   //领取礼包回应
    public const int PVE_NOTICE_MSG = 255;  //系统推送
    public const int PVE_RequestChallengeTimes = 17;   //请求剩余挑战次数
    public const int PVE_ResponseChallengeTimes = 18;   //返回剩余挑战次数
    public const int PVE_RequestQuitPveMatch = 19;   //请求退出竞速赛

    /// <summary>
    /// First-recharge main code 88. Codes 1 to 6 and 11 to 14 are request/reply pairs, each reply
    /// one above its request.
    /// </summary>
    public const int MAIN_FRecharge = 88;		//首充奖励


    public const int FRECHARGE_RequestStatus = 1;		//请求状态
    public const int FRECHARGE_ResponseStatusOk = 2;		//响应状态
    public const int FRECHARGE_RequestGet = 3;		//领取对应充值的奖励
    public const int FRECHARGE_ResponseGetOk = 4;		//返回领取结果
    public const int FRECHARGE_RequestBuyCard = 5;		//请求购买月卡
    public const int FRECHARGE_ResponseBuyCardOk = 6;		//返回购买结果
    public const int FRECHARGE_RequestCurStatus = 11;    // 请求当前首冲状态
    public const int FRECHARGE_RequestCurStatusBack = 12;   //返回当前首冲状态
    public const int FRECHARGE_RequestRewardInfo = 13;    // 请求首充奖励数据
    public const int FRECHARGE_RequestRewardInfoBack = 14;    //返回首充奖励数据


    /// <summary>
    /// Main code 81 with two pairs: info 1/2 and use 3/4.
    /// </summary>
    public const int MAIN_LUCKYCAT = 81;

    public const int LUCKYCAT_GET_INFO = 1;  //获取福猫信息
    public const int LUCKYCAT_GET_INFO_OK = 2;  //返回福猫信息
    public const int LUCKYCAT_USE = 3;  //使用福猫
    public const int LUCKYCAT_USE_Result = 4;  //使用福猫结果



    /// <summary>
    /// Daily sign-in main code 89, also named MAIN_DAILY_SIGNIN. The older pairs 1 to 4 and the
    /// newer 11 to 16 are all request/reply pairs. The reply DAILYLOG_ResponseRepariSignInOk has to
    /// be referenced with exactly that spelling.
    /// </summary>
    public const int MAIN_DAILYLOG = 89;		//每日签到


    public const int DAILYLOG_RequestStatus = 1;		//请求状态
    public const int DAILYLOG_ResponseStatusOk = 2;		//响应状态
    public const int DAILYLOG_RequestSignIn = 3;		//请求签到
    public const int DAILYLOG_ResponseSignInOk = 4;		//返回签到结果
    public const int DAILYLOG_RequestNewSignState = 11;		//请求新签到状态
    public const int DAILYLOG_ResponseNewSignStateOk = 12;		//返回新签到状态
    public const int DAILYLOG_RequestRepairSignIn = 13;		//补签
    public const int DAILYLOG_ResponseRepariSignInOk = 14;		//补签回复
    public const int DAILYLOG_RequestTotalAward = 15;		//领取本月累计签到奖励
    public const int DAILYLOG_ResponseTotalAwardOk = 16;		//领取本月累计签到奖励回复


    /// <summary>
    /// Purchase main code 13, equal to MAIN_PAY. Its stamina codes 17 to 20 fall in the gap between
    /// the pay codes 9 and 23.
    /// </summary>
    public const int MAIN_PURCHASE = 13;

    public const int PURCHASE_getStaminaStatus = 17; //请求购买体力面板更新
    public const int PURCHASE_getStaminaStatusOK = 18; //体力面板更新
    public const int PURCHASE_buyStamina = 19; //请求购买体力
    public const int PURCHASE_buyStaminaOK = 20; //购买体力结果


    /// <summary>
    /// CD key main code 78, aliased as MAIN_SURVEY. It has one use request 11 with its response 12.
    /// </summary>
    public const int MAIN_CDKEY = 78;		//cdkey 礼包


    public const int CDKEY_RequestUseCDKey = 11;		//请求使用cdkey
    public const int CDKEY_ResponseUseCDKey = 12;		//响应使用cdkey



    /// <summary>
    /// New-feature main code 62, aliased as MAIN_SERVAD. Code 4 is a background message with no
    /// request code.
    /// </summary>
    public const int MAIN_NewMsg = 62;		//新功能奖励


    public const int NEWMSG_RequestStatus = 1;		//请求状态
    public const int NEWMSG_ResponseStatusOk = 2;		//响应状态
    public const int NEWMSG_BackgroundState = 4;		//后台推送列表功能


    /// <summary>
    /// Questionnaire main code 90, aliased as MAIN_QUEST_PRIVATESURVEY. It has a status pair 1/2
    /// and an awards pair 3/4.
    /// </summary>
    public const int MAIN_QUESTION = 90;

    public const int QUESTION_RequestStatus = 1;		//请求问卷状态
    public const int QUESTION_ResponseStatusOK = 2;		//返回问卷状态
    public const int QUESTION_RequestAwards = 3;		//请求领取问卷奖励
    public const int QUESTION_ResponseAwardsOK = 4;		//返回领取问卷奖励状态


    /// <summary>
    /// House main code 91, aliased as MAIN_MARQUEE. The move broadcast 18 is separate from the
    /// mover's own request and reply, 16 and 17. Code 24 is the invitation received by the invited
    /// player.
    /// </summary>
    public const int MAIN_HOUSE = 91;		//小屋系统

    public const int HOUSE_RequestEnterHouse = 1;		//请求进入小屋
    public const int HOUSE_ResponseEnterHouseOK = 2;		//返回进入小屋的结果
    public const int HOUSE_RequestQuitHouse = 3;		//请求退出小屋
    public const int HOUSE_ResponseQuitHouseOK = 4;		//返回退出小屋的结果

    public const int HOUSE_RequestGetHouseInfo = 12;		//请求主人的小屋详细数据
    public const int HOUSE_RequestGetHouseInfoOK = 13;		//返回主人的小屋详细数据的结果
    public const int HOUSE_RequestSaveDress = 14;
    public const int HOUSE_RequestSaveDressOK = 15;
    public const int HOUSE_RequestMove = 16;		//请求移动某个道具
    public const int HOUSE_RequestMoveOK = 17;		//返回后台是否移动成功
    public const int HOUSE_BroadcastMove = 18;		//广播道具移动
    public const int HOUSE_RequestGetFriendList = 21;		//请求好友列表
    public const int HOUSE_RequestInvitePlayer = 22;		//请求邀请某人
    public const int HOUSE_ResponseInvitePlayerOK = 23;		//返回是否成功邀请某人
    public const int HOUSE_ResponseGetInvitedOK = 24;		//收到邀请协议

    public const int HOUSE_RequestRandomVisit = 53;		//请求随机进入
    public const int HOUSE_ResponseRandomVisitOK = 54;		//返回是否随机进入成功

    /// <summary>
    /// Lovers main code 92, aliased as MAIN_LOVER. Codes 1 to 14 are request/response pairs. From
    /// 17 on, the codes are single messages, with the notices at even values 30 to 38.
    /// </summary>
    public const int MAIN_LOVERS = 92;		//情侣系统

    public const int LOVERS_RequestSpaceInfo = 1;		//子命令 请求情侣空间数据
    public const int LOVERS_ResponseSpaceInfo = 2;		//子命令 响应请求情侣空间数据

    public const int LOVERS_RequestCourtship = 3;		//子命令 请求表白
    public const int LOVERS_ResponseCourtship = 4;		//子命令 响应请求表白

    public const int LOVERS_RequestBreakUp = 5;		//子命令 请求分手
    public const int LOVERS_ResponseBreakUp = 6;		//子命令 响应请求分手

    public const int LOVERS_RequestGiveRing = 7;		//子命令 送戒指
    public const int LOVERS_ResponseGiveRing = 8;		//子命令 响应送戒指

    public const int LOVERS_RequestRingList = 9;		//子命令 请求戒指列表
    public const int LOVERS_ResponseRingList = 10;		//子命令 响应请求戒指列表

    public const int LOVERS_RequestLoveRecord = 11;		//子命令 请求情侣空间记录(赠送戒指日志)
    public const int LOVERS_ResponseLoveRecord = 12;		//子命令 响应请求情侣空间记录

    public const int LOVERS_RequestFriendList = 13;		//子命令 请求情侣关系
    public const int LOVERS_ResponseFriendList = 14;		//子命令 获取情侣关系返回


    public const int LOVERS_ResponseSetDefaultActId = 17;	//子命令 保存默认动作，场景


    public const int LOVERS_RequestFeedbackCourtship = 27;	//子命令 请求表白回复

    public const int LOVERS_ReceiveCourtship = 30;	//子命令 表白通知玩家

    public const int LOVERS_ReceiveRingGift = 32;	//子命令 送戒指通知玩家

    public const int LOVERS_ReceiveBreakUp = 34;	//子命令 分手通知

    public const int LOVERS_ReceiveOwnLover = 36;	//子命令 接收情侣关系 SENDER=情侣ID PARAM=恋爱天数

    public const int LOVERS_ReceiveLoverRefuses = 38;	//子命令 情侣拒绝接收表白信协议


    /// <summary>
    /// Main code 99 for general tips, with the single sub code 2. The PET_ codes 6 to 18 declared
    /// after it continue the numbering of PET_GetPetList to PET_ChangeCurrentPet (1 to 5), which
    /// are declared near the end.
    /// </summary>
    public const int MAIN_NORMALTIP = 99;		// 一般提示

    public const int TIPINFOBACK = 2;		//btye[]：0szTipText,1first,2,last,3needClear(1byte:0false 1true),4haveButton(1byte:0false 1个按钮 2 2个按钮)，5haveEdit(1byte:0 false 1true)

    /// <summary>
    /// These pet codes are const, while pet codes 1 to 5 are static int fields. Only this half can
    /// be used in switch case labels or other constant expressions.
    /// </summary>
    public const int PET_ChangeCurrentPetOk = 6; //设置当前使用的宠物成功
    public const int PET_FeedPet = 7; //喂养宠物
    public const int PET_FeedPetOk = 8; //喂养宠物成功
    public const int PET_UpgradePet = 9; //升级宠物
    public const int PET_UpgradePetOk = 10; //升级宠物成功
    public const int PET_ShowPlace = 11; //展示橱窗
    public const int PET_ShowPlaceOk = 12; //展示橱窗
    public const int PET_GetOtherPetList = 13; //获取他人宠物列表
    public const int PET_GetOtherPetListOk = 14; //获取他人宠物列表返回
    public const int PET_GetOtherPetInfo = 15; //获取他人宠物信息
    public const int PET_GetOtherPetInfoOk = 16; //获取他人宠物信息返回
    public const int PET_TakeBackCurrentPet = 17; //召回宠物
    public const int PET_TakeBackCurrentPetOk = 18; //召回宠物


    /// <summary>
    /// Privilege main code 12, aliased as MAIN_ALITVPRIVILEGE. It has three request/result pairs:
    /// 1/2, 3/4 and 5/6.
    /// </summary>
    public const int MAIN_PRIVILEGE = 12;		//Main 会员特权
    public const int PRIVILEGE_GetPrivileges = 1;		//获取会员特权
    public const int PRIVILEGE_GetPrivilegesOK = 2;		//获取会员特权结果
    public const int PRIVILEGE_GetQQVipGift = 3;		//领取QQ会员礼包
    public const int PRIVILEGE_GetQQVipGiftResult = 4;		//领取QQ会员礼包返回
    public const int PRIVILEGE_GetQQVipGiftState = 5;		//领取QQ会员礼包状态
    public const int PRIVILEGE_GetQQVipGiftStateOK = 6;		//领取QQ会员礼包状态返回


    /// <summary>
    /// Main code 96. Most pairs put the reply one above the request. Settlement 12 is a notice and
    /// exit 13 a single request, so they are not a pair despite being adjacent.
    /// </summary>
    public const int MAIN_CAMPION = 96;					//车王争霸赛

    public const int CAMPIONRACE_Main = 1;	//协议1 UI主界面面板
    public const int CAMPIONRACE_MainOk = 2;	//响应UI主界面面板
    public const int CAMPIONRACE_ReqStatus = 3;	//请求石英钟界面面
    public const int CAMPIONRACE_ReqStatusOk = 4;	//响应石英钟界面面板
    public const int CAMPIONRACE_ReqEnter = 5;	//请求进入石英钟
    public const int CAMPIONRACE_ReqEnterResult = 6;	//响应进入石英钟
    public const int CAMPIONRACE_ReqMakePair = 7;	//请求匹配
    public const int CAMPIONRACE_MakePairOk = 8;	//响应匹配
    public const int CAMPIONRACE_Look = 9;	//请求出千
    public const int CAMPIONRACE_LookOk = 10;	//响应出千
    public const int CAMPIONRACE_Exit = 13;	//请求快速退出
    public const int CAMPIONRACE_Settlement = 12;  //响应结算通知
    public const int CAMPIONRACE_GetFirstWinReward = 15;  //领取首胜奖励成功
    public const int CAMPIONRACE_GetFirstWinRewardOk = 16;  //成功
    public const int CAMPIONRACE_Wager = 17;  //下注
    public const int CAMPIONRACE_WagerResult = 18;  //下注结果
    public const int CAMPIONRACE_Rank = 19;  //当前榜单
    public const int CAMPIONRACE_RankOk = 20;  //当前榜单
    public const int CAMPIONRACE_Record = 21;  //记录
    public const int CAMPIONRACE_RecordOk = 22;  //记录

    /// <summary>
    /// Main code 101, with a count pair 1/2 and a single increment message 3.
    /// </summary>
    public const int MAIN_FBLike = 101;	//FB分享模块
    public const int FBLike_GetFBLikeNum = 1;//请求FB分享次数
    public const int FBLike_GetFBLikeNumOK = 2;//返回FB分享次数
    public const int FBLike_UpFBLikeNum = 3;//增加FB分享次数

    /// <summary>
    /// Main code 97, aliased as MAIN_POLICECHASE. Its codes run from 1 to 10, and the CARLOGO_
    /// block that follows uses 21 to 35, so the two sets never overlap in value.
    /// </summary>
    public const int MAIN_COPS = 97;

    public const int COPS_RequestStartMatching = 1;//  请求开始匹配
    public const int COPS_ResponseStartMatching = 2;//  响应开始匹配
    public const int COPS_RequestCancelMatching = 3;//  请求取消匹配
    public const int COPS_ReceiveCarLogoSetttlmentList = 4;//  接收车标结算信息
    public const int COPS_RequstSelectCarLogo = 5;//  选择车标
    public const int COPS_ResponseSelectCarLogo = 6;//  响应选择车标
    public const int COPS_RequestDailyBoxStatus = 7;//  请求每日车标宝箱状态
    public const int COPS_ResponseDailyBoxStatus = 8;//  响应每日车标宝箱状态
    public const int COPS_RequestOpenDailyBox = 9;//  请求领取每日车标宝箱
    public const int COPS_ResponseOpenDailyBoxResult = 10;// 结果

    public const int CARLOGO_RequestCarLogos = 21;//  "request:请求拥有的车标列表"
    public const int CARLOGO_ResponseCarLogos = 22;//  "response:响应拥有的车标列表"
    public const int CARLOGO_ReceiveCarLogoUpdate = 24;//  "response:接受单个车标更新信息"
    public const int CARLOGO_RequestEquipCarLogo = 25;//  "request:请求装备车体车标"
    public const int CARLOGO_ResponseEquipCarLogo = 26;//  "response:响应装备车体车标"
    public const int CARLOGO_RequestCarLogoReward = 27;//  "request:请求车标段位奖励状态"
    public const int CARLOGO_ResponseCarLogoReward = 28;//  "response:响应车标段位奖励状态"
    public const int CARLOGO_RequestGetCarLogoReward = 29;//  "request:领取车标段位奖励"
    public const int CARLOGO_ResponseGetCarLogoReward = 30;//  "response:响应领取车标段位奖"
    public const int CARLOGO_RequestUpgradeCarLogo = 31;// "request:请求升级车标"
    public const int CARLOGO_ResponseUpgradeCarLogo = 32;// "response:响应升级车标"
    public const int CARLOGO_RequestCarLogoRecord = 33;//  "request:请求车标功勋获取记录"
    public const int CARLOGO_ResponseCarLogoRecord = 34;//  "response:响应车标功勋获取记录"


    /// <summary>
    /// Main code 44, aliased as MAIN_PCACTIVE. It has two pairs, 1/2 and 3/4, whose name prefixes
    /// differ by one letter; callers must spell each exactly.
    /// </summary>
    public const int MAIN_Admob = 44;

    public const int ADMOB_EndAdForGift = 1; //client->server 广告观看结束 请求礼物
    public const int ADMOB_EndAdForGiftBack = 2; //server->client 返回礼物

    public const int ADMOD_RequestCount = 3; //client->server 请求广告观看数量
    public const int ADMOD_RequestCountBack = 4; //server->client 返回广告观看数量

    /// <summary>
    /// Main code 4 is the smallest main value. Its codes 3 and 4 name the two directions of a data
    /// message.
    /// </summary>
    public const int MAIN_OTHER = 4;
    public const int OTHER_DataFromClient = 3;
    public const int OTHER_DataToClient = 4;


    /// <summary>
    /// Push gift main code 102, aliased as MAIN_SECONDARYKILL. Payment is 5 answered by 6, with 9
    /// as a separate failure message. Code 3 is a server push with no request code.
    /// </summary>
    public const int MAIN_PUSHGIFT = 102;	//推送礼包

    public const int PUSHGIFT_ReqState = 1;	//请求推送礼包状态
    public const int PUSHGIFT_ReqStateOk = 2;	//返回推送礼包状态
    public const int PUSHGIFT_Show = 3;	//服务器主动通知客户端显示推送礼包

    public const int PUSHGIFT_Pay = 5;	//请求支付推送礼包
    public const int PUSHGIFT_PayBack = 6;	//返回支付推送礼包结果
    public const int PUSHGIFT_GetReward = 7;	//请求获取推送礼包奖励
    public const int PUSHGIFT_GetRewardResult = 8;	//返回获取推送礼包奖励
    public const int PUSHGIFT_PayFail = 9;//客户端通知服务器支付失败


    /// <summary>
    /// Main code 103, aliased as MAIN_GIFT_PRIVILEGE. Codes 1 to 6 are three pairs, while 8 and 10
    /// stand alone.
    /// </summary>
    public const int MAIN_SPECIALGIFT = 103;	//特权宝箱

    public const int SPECIALGIFT_ReqState = 1;	//请求特权宝箱状态
    public const int SPECIALGIFT_ReqStateOk = 2;	//返回特权宝箱态
    public const int SPECIALGIFT_Activate = 3;	//激活特权宝箱
    public const int SPECIALGIFT_ActivateResult = 4;	//返回激活特权宝箱结果
    public const int SPECIALGIFT_Open = 5;	//开特权宝箱
    public const int SPECIALGIFT_OpenResult = 6;	//返回开特权宝箱结果

    public const int SPECIALGIFT_GetNewBox = 8;	//获取新的宝箱
    public const int SPECIALGIFT_GetNewReward = 10;//领取新的宝箱

    /// <summary>
    /// Main code 39, aliased as MAIN_LIBRARY. It has six request/reply pairs from 1 to 12, each
    /// reply one above its request.
    /// </summary>
    public const int MAIN_PICTUREWALL = 39;		//图腾照片墙模块

    public const int PICTUREWALL_GetPictureList = 1;			//请求图腾头像列表
    public const int PICTUREWALL_GetPictureListBack = 2;		//返回图腾头像列表
    public const int PICTUREWALL_AddPicture = 3;				//请求添加图腾头像
    public const int PICTUREWALL_AddPictureBack = 4;			//返回添加
    public const int PICTUREWALL_DeletePicture = 5;				//请求删除图腾头像请求ID
    public const int PICTUREWALL_DeletePictureBack = 6;			//返回删除图腾头像返回0，成功；1失败
    public const int PICTUREWALL_LikePicture = 7;				//请求点赞操作
    public const int PICTUREWALL_LikePictureBack = 8;			//返回点赞操作
    public const int PICTUREWALL_GeneratePictureName = 9;		//请求生成签名
    public const int PICTUREWALL_GeneratePictureNameBack = 10;	//返回生成签名
    public const int PICTUREWALL_SetAvatar = 11;				//设置图腾头像
    public const int PICTUREWALL_SetAvatarBack = 12;			//设置成功与否

    /// <summary>
    /// Main code 64, aliased as MAIN_SHOP. It has five pairs from 1 to 10, with odd requests and
    /// even replies.
    /// </summary>
    public const int MAIN_DEBRISSHOP = 64;	//碎片商店模块

    public const int DEBRISSHOP_GetDebrisList = 1;		//请求碎片列表
    public const int DEBRISSHOP_GetDebrislistBack = 2;	//返回碎片列表
    public const int DEBRISSHOP_GetItemList = 3;		//请求商店商品列表
    public const int DEBRISSHOP_GetItemListBack = 4;	//返回商品列表
    public const int DEBRISSHOP_BuyList = 5;			//请求购买商品
    public const int DEBRISSHOP_BuyListBack = 6;		//返回购买商品
    public const int DEBRISSHOP_PresentList = 7;		//请求赠送碎片
    public const int DEBRISSHOP_PresentListBack = 8;	//返回赠送碎片
    public const int DEBRISSHOP_CheckOpen = 9;  //验证是否开放用户权限
    public const int DEBRISSHOP_CheckOpenBack = 10;  //验证是否开放用户权限

    /// <summary>
    /// Main code 43, aliased as MAIN_SHOP_SEVENDAY. It has three pairs from 1 to 8, plus 10 as a
    /// single red-point reply.
    /// </summary>
    public const int MAIN_CARNIVAL = 43; //竞速狂欢节

    public const int CARNIVAL_GetBanner = 1;
    public const int CARNIVAL_GetBannerOk = 2;
    public const int CARNIVAL_GetMissionList = 3;
    public const int CARNIVAL_GetMissionListOk = 4;
    public const int CARNIVAL_PreviewMissionList = 5;
    public const int CARNIVAL_PreviewMissionListOk = 6;
    public const int CARNIVAL_TakeRewark = 7;
    public const int CARNIVAL_TakeRewarkOk = 8;
    public const int CARNIVAL_RedPointOk = 10;
    /// <summary>
    /// Maps a main command code to a flag: false for 80 and true for every other int.
    /// </summary>
    public static bool IsMainThread(int num)
    {
        // Starting at true means any code the switch does not list, including unknown or negative
        // values, returns true.
        bool retValue = true;
        // A switch on an int works here because MAIN_HEART is const; a static int field could not
        // be a case label.
        switch (num)
        {
            // 80 is also MAIN_SYSTEM, so system messages take this branch too. IsMainThread(80)
            // returns false and IsMainThread(10) returns true.
            case MAIN_HEART:
                retValue = false;
                break;
        }
        return retValue;
    }

    //从多语言文本中取出当前语言的内容
    public static string getCurLangText(string txt)
    {
        // Only text containing the start marker is rewritten; anything else, including an empty
        // string, is returned unchanged. A null txt throws NullReferenceException on this call.
        if (txt.Contains("@Mult@"))
        {
            // Contains and IndexOf match the start and end markers case sensitively. Only the
            // language separator is matched ignoring case, by Regex.Split below.
            string startTag = "@Mult@";
            string endTag = "@MultEnd@";
            string langSeparator = "@A@";
            char valueSeparator = '^';
            // IndexOf finds the first start marker. Any later occurrence stays inside the content
            // or the suffix.
            int startIndex = txt.IndexOf(startTag);
            // The text before the marker is kept and put back in front of whichever language value
            // is chosen.
            string prefix = txt.Substring(0, startIndex);
            // The first end marker is used. It is searched from the start of the string, not from
            // after the start marker.
            int endIndex = txt.IndexOf(endTag);
            string suffix;
            // With no end marker the block runs to the end of the string, so nothing follows it
            // and the suffix is empty.
            if (endIndex == -1)
            {
                suffix = string.Empty;
            }
            else
            {
                // Skipping the whole end marker keeps every character of it out of the output.
                suffix = txt.Substring(endIndex + endTag.Length);
            }
            int contentStart = startIndex + startTag.Length;
            int contentEnd = endIndex == -1 ? txt.Length : endIndex;
            // Substring takes a length, so the content length is the end index minus the start
            // index. An end marker placed before the start marker gives a negative length and
            // throws ArgumentOutOfRangeException.
            txt = txt.Substring(contentStart, contentEnd - contentStart);
            // Example: for "Hi @Mult@en^Hello@A@default^Hey@MultEnd@!" the prefix is "Hi ", the
            // suffix is "!", and the content "en^Hello@A@default^Hey" splits into "en^Hello" and
            // "default^Hey". The separator has no regex metacharacters, so it matches literally,
            // and IgnoreCase lets a lower-case "@a@" separate too.
            string[] langTexts = Regex.Split(txt, langSeparator, RegexOptions.IgnoreCase);
            // Segment keys are compared with the string form of GameSetting.Instance.Lang. They
            // must be spelled exactly as it prints, including case.
            string curLang = GameSetting.Instance.Lang.ToString();
            // If no segment matches and none is keyed default, this stays empty and the block
            // collapses to prefix plus suffix. The example with the default segment removed and an
            // unmatched language gives "Hi !".
            string defaultText = string.Empty;
            // Segments are tried in order, and the first one keyed with the current language wins
            // at once, wherever a default segment appears.
            foreach (string langText in langTexts)
            {
                // Each segment needs a ^ between key and value. Only parts[1] is used, so text
                // after a second ^ in the same segment is dropped. A matching segment with no ^
                // has a single part, and reading parts[1] then throws IndexOutOfRangeException.
                string[] parts = langText.Split(new char[] { valueSeparator });
                if (parts[0] == curLang)
                {
                    // With Lang printing en, the example returns "Hi Hello!".
                    return prefix + parts[1] + suffix;
                }
                // A later default segment overwrites an earlier one, so the last default in the
                // block is the one used.
                if (parts[0] == "default")
                {
                    defaultText = parts[1];
                }
            }
            // Reached when no segment matched the current language. The example with an unmatched
            // language returns "Hi Hey!".
            return prefix + defaultText + suffix;
        }
        // Text without the start marker passes through untouched, so callers can run any string
        // through this method.
        return txt;
    }

    /// <summary>
    /// From here on most codes are static int fields rather than const. They are read at run time,
    /// can be reassigned by any code, and cannot be switch case labels or attribute arguments.
    /// GUILD_GetRecallList to GUILD_recallNoticeRecv continue the guild sub codes after 104 under
    /// main 77.
    /// </summary>
    public static int GUILD_GetRecallList = 105; //request: 召回成员界面
    public static int GUILD_GetRecallList_Result = 106; //response
    public static int GUILD_applyRecall = 107; //request: 申请召回
    public static int GUILD_applyRecall_Result = 108; //response
    public static int GUILD_recallNotice = 109; //request: release时给此用户推送rocallInfo
    public static int GUILD_recallNoticeRecv = 110; //response

    /// <summary>
    /// Main code 94. Its six pairs from 1 to 12 answer each odd request with the next even value.
    /// </summary>
    public static int MAIN_Membership = 94; //保证金模块
    public static int MS_RequestCurInfo = 1; //请求会员信息
    public static int MS_ResponseCurInfo = 2; //返回会员信息
    public static int MS_RequestActiveMem = 3; //请求激活会籍
    public static int MS_ResponseActiveMem = 4; //返回激活会籍
    public static int MS_RequestPresentMem = 5; //请求赠送会籍
    public static int MS_ResponsePresentMem = 6; //响应赠送会籍
    public static int MS_RequestShopList = 7; //请求商店信息
    public static int MS_ResponseShopList = 8; //返回商店信息
    public static int MS_RequestBuy = 9; //请求购买物品
    public static int MS_ResponseBuy = 10; //返回购买物品
    public static int MS_RequestFreshItemList = 11; //刷新商店
    public static int MS_ResponseFreshItemList = 12; //刷新商店返回
    /// <summary>
    /// Main code 93 with a single list pair 1/2. Its field names have no module prefix, while the
    /// values 1 and 2 recur under many other mains.
    /// </summary>
    public static int MAIN_ExpireRemind = 93;//续期提醒模块
    public static int RequestExpireRemindList = 1;// 请求续期列表
    public static int ResponseExpireRemindList = 2;// 响应续期列表

    /// <summary>
    /// Main code 63, with the picture URL pair 3/4.
    /// </summary>
    public static int MAIN_SYSPUSH = 63;
    public static int SYSPUSH_GetGamePictureUrls = 3; //请求获取游戏图片url集合
    public static int SYSPUSH_GetGamePictureUrlsOK = 4; //获取游戏数据成功


    /// <summary>
    /// Team race main code 95. Codes 1 to 50 mix request/reply pairs with server messages such as
    /// the room info push 34 and the exception 36. The change-mode flow runs request 13, notice 14,
    /// confirm 15 and notice 16.
    /// </summary>
    public static int MAIN_COUPLERACE = 95; //cp赛
    public static int COUPLERACE_CreateTeamRoom = 1; // 创建teamId（报名）
    public static int COUPLERACE_EnterTeamRoomOk = 2; // 创建teamId返回
    public static int COUPLERACE_EnterTeamRoom = 3; // 加入teamId
    public static int COUPLERACE_EnterTeamRoomFail = 4; // 加入teamId失败
    public static int COUPLERACE_QuitTeamRoom = 5; // 退出teamId
    public static int COUPLERACE_QuitTeamRoomOk = 6; // 退出teamId
    public static int COUPLERACE_KickPlayer = 7; // 踢人
    public static int COUPLERACE_QuickFindTeammate = 9; // 请求快速加入战队
    public static int COUPLERACE_QuickFindTeammateResult = 10; // 响应快速加入战队
    public static int COUPLERACE_CancelFindTeammate = 11; // 请求取消快速组队

    public static int COUPLERACE_ReqChangeMode = 13; // 请求换牌
    public static int COUPLERACE_NotifyChangeMode = 14; // 通知客户端弹受邀献牌界面
    public static int COUPLERACE_ConfirmChangeMode = 15; // 请求确认换牌、拒绝换牌
    public static int COUPLERACE_NotifyConfirmChangeMode = 16; // 通知客户端同意换牌

    public static int COUPLERACE_ReqAction = 17; // 请求交互
    public static int COUPLERACE_NotifyAction = 18; // 通知赠送交互
    public static int COUPLERACE_Like = 19; // 请求点赞
    public static int COUPLERACE_LikeOk = 20; // 点赞结果
    public static int COUPLERACE_Flowers = 21; // 请求送花
    public static int COUPLERACE_FlowersOk = 22; // 送花结果
    public static int COUPLERACE_GameReady = 23; // 房主开始

    public static int COUPLERACE_MakePair = 25; // 发起匹配
    public static int COUPLERACE_MakePairResult = 26; // 发起匹配回复
    public static int COUPLERACE_CancelMakePair = 27; // 退出匹配队列

    public static int COUPLERACE_OpenDailyBox = 29; // 领取宝箱
    public static int COUPLERACE_OpenDailyBoxResult = 30; // 领取宝箱回复


    public static int COUPLERACE_SetEquipState = 31; // 准备或取消
    public static int COUPLERACE_RoomInfoOk = 34; // 房间信息, 服务器推送客户端
    public static int COUPLERACE_HandShake = 35;  //握手协议
    public static int COUPLERACE_Exception = 36;  //服务器发送异常协议

    public static int COUPLERACE_ReqNewState = 41; // 请求最新状态
    public static int COUPLERACE_ReqNewStateOk = 42; // 最新状态返回

    public static int COUPLERACE_FindTeammateNew = 43; // 请求快速加入战队new
    public static int COUPLERACE_FindTeammateNewResult = 44; // 响应快速加入战队new
    public static int COUPLERACE_CancelFindTeammateNew = 45; // 请求取消快速组队

    public static int COUPLERACE_SetInviteState = 47; //  设置是否响应组队邀请
    public static int COUPLERACE_SetInviteStateResult = 48; //  设置是否响应组队邀请结果返回
    public static int COUPLERACE_Invite = 49; //  请求发起邀请
    public static int COUPLERACE_InviteResult = 50; //  组队邀请结果返回

    /// <summary>
    /// Main code 98, with three pairs: base info 1/2, level-up check 3/4 and goods list 5/6.
    /// </summary>
    public static int MAIN_NOBLE = 98;//爵位系统
    public static int NOBLE_GetBaseInfo = 1;//请求爵位基本信息
    public static int NOBLE_GetBaseInfoBack = 2;//返回爵位基本信息
    public static int NOBLE_CheckLevelUp = 3;//检索能否升级
    public static int NOBLE_CheckLevelUpBack = 4;//检索能否升级
    public static int NOBLE_GoodsList = 5; //查询爵位商店
    public static int NOBLE_GoodsListBack = 6; //查询爵位商店
    /**
	 * 宠物模块
	 */
    public const int MAIN_PET = 84;		//宠物模块

    /// <summary>
    /// Pet sub codes 1 to 5 are mutable static fields, while 6 to 18 are declared const further up.
    /// MAIN_PET itself is const 84.
    /// </summary>
    public static int PET_GetPetList = 1; //请求宠物列表
    public static int PET_GetPetListOk = 2; //请求宠物列表返回
    public static int PET_GetPetInfo = 3; //请求宠物详细信息
    public static int PET_GetPetInfoOk = 4; //请求宠物详细信息返回
    public static int PET_ChangeCurrentPet = 5; // 设置当前要使用的宠物

    // Main codes under the names the receiver registration uses.
    public const int ERROR_STATE = MAIN_ERROR;
    /// <summary>
    /// Each alias is fixed at compile time to the main code on its right, so two names select one
    /// module. For example, MAIN_GAME is 7 and MAIN_CHARACTER is 10.
    /// </summary>
    public const int MAIN_GAME = MAIN_STATE;
    public const int MAIN_CHARACTER = MAIN_ACCOUNT;
    public const int MAIN_SERVAD = MAIN_NewMsg;
    public const int MAIN_SURVEY = MAIN_CDKEY;
    public const int MAIN_PROPERTY = MAIN_SHOPPINGMALL; // GarageReceive's renewal reply (61/4); its other main is MAIN_GARAGE (71)
    public const int MAIN_MESSAGE = MAIN_INVENTROY;
    public const int MAIN_USERGUIDE = MAIN_BUFF;
    public const int MAIN_SHOP = MAIN_DEBRISSHOP;
    public const int MAIN_PCACTIVE = MAIN_Admob;
    public const int MAIN_BULLETIN = MAIN_NOTICE;
    public const int MAIN_DAILY_SIGNIN = MAIN_DAILYLOG;
    public const int MAIN_CHALLENGE = MAIN_PVE;
    public const int MAIN_BLUELEAGUE = Main_Shadow;
    public const int MAIN_ACHIVEMENT = MAIN_REQUEST;
    public const int MAIN_ACTIVITY = MAIN_Activity;
    public const int MAIN_GIFT_PRIVILEGE = MAIN_SPECIALGIFT;
    public const int MAIN_QUEST_PRIVATESURVEY = MAIN_QUESTION;
    public const int MAIN_SERVERCONTENT = MAIN_IPD;
    public const int MAIN_MARQUEE = MAIN_HOUSE;
    public const int MAIN_LOVER = MAIN_LOVERS;
    public const int MAIN_SECONDARYKILL = MAIN_PUSHGIFT;
    public const int MAIN_SHOP_SEVENDAY = MAIN_CARNIVAL;
    public const int MAIN_POLICECHASE = MAIN_COPS;
    /// <summary>
    /// MAIN_RECHARGE is 13, the value also held by MAIN_PAY and MAIN_PURCHASE, so three names lead
    /// to one main code.
    /// </summary>
    public const int MAIN_RECHARGE = MAIN_PAY;
    public const int MAIN_MONEYFIGHT = MAIN_VIP;
    public const int MAIN_ALITVPRIVILEGE = MAIN_PRIVILEGE;
    public const int MAIN_LIBRARY = MAIN_PICTUREWALL;
}
