using System;
using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using SimpleJSON;
using UnityEngine;
using quicksdk;

public class AccountReceive : IModuleReceive
{
    #region IModuleReceive 成员

    private bool isCreateRole = false;
public bool Process(NetPacket pack)
{
    int protocolMain = pack.protocolMain;
    int protocolSub = pack.protocolSub;

    switch (protocolMain)
    {
        case 10:
            {
                switch (protocolSub)
                {

                    //绑定游戏账户
                    case 2:
                    {
                        int result = pack.GetField<int>("result");
                        if (OptionAction.Instance.onReceiveBind != null)
                        {
                            OptionAction.Instance.onReceiveBind(result);
                        }
                        break;
                    }

                    //登陆账户(回包)
                    case 21:
                        {
                            PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;
                            player.AccountName = pack.GetField<string>("accName");
                            player.PassWord = pack.GetField<string>("pwr");
                            player.AccountId = pack.GetField<int>("accountId") ;

                            player.Sex = pack.GetField<int>("sex");
                            player.Age = pack.GetField<int>("age");

                            player.is_building = pack.GetField<int>("is_building")==1?true:false;

                            int realAuth = pack.GetField<int>("realAuth");

                            Singleton<LoginUtily>.Instance.HasSendIdCard = (realAuth == 1);

                            //返回帐号消息
                            if (pack.HasField("isNotAccountOperate", TDRHelper.TlvMarker.DEFAULT))
                            {
                                player.IsNotAccountOperate = pack.GetField<int>("isNotAccountOperate") == 1;
                            }

                            player.PlayerId = pack.GetField<int>("playerId");

                            Singleton<GlobalData>.Instance.bAccountLogin = true;
                            Singleton<LoginUtily>.Instance.SaveLogin(NetManager.GateWay.ServerName, player.AccountName, player.PassWord,player.is_building, player.IsNotAccountOperate);

                            Singleton<ServerListConfig>.Instance.SaveLoginServerVo();
                            if (player.PlayerId <= 0)
                            {
                                Async.Start()
                                    .Then(delegate(Action next)
                                    {
                                        Loading.DismissSimple();
                                        if (Singleton<LoginUtily>.Instance.OnGetGameServerInfoOK != null)
                                        {
                                            Singleton<LoginUtily>.Instance.OnGetGameServerInfoOK(next);
                                        }
                                        else
                                        {
                                            next();
                                        }
                                    })
                                    .Then(delegate
                                    {
                                        Singleton<GlobalData>.Instance.isReconnect = false;

                                        if (GlobalConfig.IsOpenGameIntroduce)
                                        {
                                            Singleton<SceneManager>.Instance.SetScene(SceneId.GameIntroduce, 0, true);
                                        }
                                        else
                                        {
                                            SceneGame scene = Singleton<SceneManager>.Instance.CurrentScene;
                                            if (scene != null && scene.Id == SceneId.CreateCharactor)
                                            {
                                                Singleton<SceneManager>.Instance.SetScene(SceneId.Login, 0, true);
                                            }
                                            else
                                            {
                                                Singleton<SceneManager>.Instance.ReplaceScene(SceneId.CreateCharactor, 0, true);
                                            }
                                        }
                                    });
                            }
                            LoginServerVo vo = Singleton<ServerListConfig>.Instance.GetCurrentServerVo();
                            Singleton<LoginUtily>.Instance.SendLoginServerInfo(vo, EnvUtil.IsSdk() ? CommonSdkInstance.Instance.Uid : player.AccountName);
                            Singleton<GlobalManager>.Instance.StartReconnectListening();
                            
                            break;
                        }


                    //账户选择角色返回
                    case 13:
                        {
                            PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;
                            player.PlayerId = pack.GetField<int>("playerId");//角色ＩＤ

                            int code = pack.GetField<int>("rtCode");
                            string tips = string.Empty;

                            if (code == 0)
                            {
                                isCreateRole = true;
                            }

                            //错误处理
                            if (pack.HasField("rtMsg", TDRHelper.TlvMarker.DEFAULT))
                            {
                                tips = pack.GetField<string>("rtMsg");
                            }

                            if (code != 0)
                            {
                                Dictionary<string, string> props = new Dictionary<string, string>();
                                props.Add("reason", tips);
                                DataAmbush.OnEvent(AmbushEvent.CreateCharaFailed, props);
                            }
                            else
                            {
                                Dictionary<string, string> props = new Dictionary<string, string>();
                                props.Add("playerId",player.PlayerId.ToString());
                                DataAmbush.OnEvent(AmbushEvent.SelectCharaCreateSuccess, props);
                            }

                            Loading.DismissSimple();


                            if (tips != string.Empty)
                            {
                                Toast.MakeText(tips, 2f, ToastMark.correct);
                            }
                        
                            
                            break;
                        }

                    case 23:
                        doRoleActorLoginOK(ref pack);
                        break;


                    //改变玩家的性别
                    case 36:
                        if (PersonInfoAction.Instance.onReceiveChangeSexOk != null)
                        {
                            PersonInfoAction.Instance.onReceiveChangeSexOk();
                        }
                        break;

                    //角色属性改变推送
                    case 45:

                        int oldGuildId = Singleton<GlobalData>.Instance.PlayerInfo.GuildID;
                        CreateRoleReceive.Instance.GetPlayerData(pack);
                        if (GameMainAction.Instance.onReceiveUpdatePlayerInfo != null)
                        {
                            GameMainAction.Instance.onReceiveUpdatePlayerInfo();
                            
                        }

                        int newGuildId = Singleton<GlobalData>.Instance.PlayerInfo.GuildID;
                        if (oldGuildId <= 0 && newGuildId>0)
                        {
                            ChatSystem.GetInstance().JoinGuildChannel();
                        }

                        if (oldGuildId > 0 && newGuildId <= 0)
                        {
                            ChatSystem.GetInstance().QuitGuildChannel(oldGuildId);
                        }

                        // 角色属性推送
                        if (EnvUtil.IsSdk())
                        {
                            if (Application.platform == RuntimePlatform.Android)
                            {
                                HeroHelperPlugin.Instance.RoleInfoSubmit(new HeroSdk.HeroHelperRoleInfo().ToString());

                                PlayerData other = Singleton<GlobalData>.Instance.PlayerInfo;
                                HeroHelperPlugin.Instance.OnCurrencyChange(other.CashCoupon.ToString(), other.Diamond.ToString());

                            }
                            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                HeroHelperPlugin.Instance.RoleInfoSubmit(new HeroSdk.HeroHelperRoleInfo().ToString());
                            }
                        }

                        D.Log("====== Protocol.ACCOUNT_SendBasicInfo : read to send");
                        PlayerData dat = Singleton<GlobalData>.Instance.PlayerInfo;
                        JSONClass jsonNode = new JSONClass();
                        jsonNode.Add("EventType", new JSONData("SendBasicInfo"));

                        jsonNode.Add("roleName", new JSONData(dat.PlayerName));
                        jsonNode.Add("roleLevel", new JSONData(dat.Level.ToString()));
                        jsonNode.Add("roleId", new JSONData(dat.PlayerId.ToString()));
                        jsonNode.Add("vipLevel", new JSONData(dat.VipLevel.ToString()));
                        jsonNode.Add("serverName", new JSONData(Singleton<ServerListConfig>.Instance.GetCurrentServerVo().ServerName));
                        jsonNode.Add("serverId", new JSONData(Singleton<ServerListConfig>.Instance.GetCurrentServerVo().ServerId.ToString()));
                        jsonNode.Add("zoneName", new JSONData(Singleton<GlobalData>.Instance.ZoneConfig.ZoneId));
                        jsonNode.Add("zoneId", new JSONData(Singleton<GlobalData>.Instance.ZoneConfig.ZoneId));
                        jsonNode.Add("roleAvatar", new JSONData((dat.Avatar = (dat.Avatar == null ? string.Empty : dat.Avatar))));
                        jsonNode.Add("CreateTime", new JSONData(dat.RoleCreateTime));
                        jsonNode.Add("gold1", new JSONData(dat.CashCoupon.ToString()));
                        jsonNode.Add("gold2", new JSONData(dat.Diamond.ToString()));
                        jsonNode.Add("productKey", new JSONData("YOUR_PRODUCT_KEY"));
                        jsonNode.Add("pcode", new JSONData("YOUR_PCODE"));
                        jsonNode.Add("gameUserId", new JSONData(dat.AccountId.ToString()));
                        string content = jsonNode.ToString();

                        if (string.IsNullOrEmpty(dat.PlayerName))
                        {
                            D.LogError("============ playerData.PlayerName is null or nil ");
                        }
                        else if (dat.Level <= 0)
                        {
                            D.LogError("============ playerData.Level = " + dat.Level);
                        }
                        else
                        {
                            bellera.BelleRaPassport.getInstance().accountOthers(content);
                        }

                        break;
                    
                    //修改账号密码
                    case 51:
                    {
                        if (OptionAction.Instance.onReceiveChangePass != null)
                        {
                            OptionAction.Instance.onReceiveChangePass();
                        }
                        break;
                    }

                    //找回密码
                    case 53:
                    {
                        int result = pack.GetField<int>("result");
                        if (OptionAction.Instance.onReceiveFindPass != null)
                        {
                            OptionAction.Instance.onReceiveFindPass(result);
                        }

                        break;
                    }

                    //游客账号绑定
                    case 74:
                    {
                        int result = pack.GetField<int>("result");
                        if (OptionAction.Instance.onReceiveBind != null)
                        {
                            OptionAction.Instance.onReceiveBind(result);
                        }
                        if (OptionAction.Instance.onReceiveBindBool != null)
                        {
                            OptionAction.Instance.onReceiveBindBool(result==0);
                        }
                        break;
                    }

                    //获取角色名字随机
                    case 77:
                        CreateRoleReceive.Instance.ReceiveRandomName(pack);
                    break;

                    //意见反馈
                    case 121:
                        {
                            int result = (int)pack.GetField("result");
                            if (OptionAction.Instance.onReceiveFeedBack != null)
                            {
                                OptionAction.Instance.onReceiveFeedBack(result);
                            }
                            break;
                        }

                    //体力推送 
                    case 130:
                    {
                        int stamina = pack.GetField<int>("stamina");
                        int staminlimit = pack.GetField<int>("staminaLimit");

                        Singleton<GlobalData>.Instance.PlayerInfo.Stamina = stamina;
                        Singleton<GlobalData>.Instance.PlayerInfo.StaminaLimit = staminlimit;

                        if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
                        {
                            UITopWidget.Current.UpdateValue();
                        }
                    }
                        break;

                    //详细页选择默认车回包 
                    case 136:
                    {
                        int result = (int) pack.GetField("result");
                        CarRace.DrivingAction.Current.onReceiveChooseDefaultCarOk(result);
                    }
                        break;

                    //由系统发送的通知信息 
                    case 255:
                    {
                        D.Log("ACCOUNT_NOTICE_MSG");
                        MsgBox.Show(pack.GetField<string>("rtMsg"), MsgBoxType.OK_ONLY, null);
                        break;
                    }

                    // 月卡状态返回
                    case 104:
                    Singleton<RechargeAction>.Instance.ResponseMonthCardStatus(pack);
                    break;

                    //验证码校验回包
                    case 5:
                        {
                            Loading.DismissSimple();
                            Singleton<LoginUtily>.Instance.VerifyCode.Visbale = true;
                            break;
                        }

                    //验证码错误回包
                    case 7:
                        {
                            int result = pack.GetField<int>("rtCode");
                            if (LoginModel.Instance.OnVerifyCodeError != null)
                            {
                                LoginModel.Instance.OnVerifyCodeError(result);
                            }
                            break;
                        }
                    
                    //请求上传头像
                        case 142:
                        {
                            int result = pack.GetField<int>("rtCode");
                            string url = pack.GetField<string>("avatar");
                            if (AvatarSettingModel.Instance.OnApplyUploadAvatarResp != null)
                            {
                                AvatarSettingModel.Instance.OnApplyUploadAvatarResp(result, url);
                            }
                        }
                        break;

                    //上传头像完成回调
                        case 144:
                        {
                            int result = pack.GetField<int>("rtCode");
                            string url = pack.GetField<string>("avatar");

                            if (AvatarSettingModel.Instance.OnUploadCompletedResp != null)
                            {
                                AvatarSettingModel.Instance.OnUploadCompletedResp(result, url);
                            }
                        }
                        break;

                    //防沉迷提示，根据rCode值弹对话框属性提示对应的时间
                        case 162:
                        {
                            int result = pack.GetField<int>("rtCode");


                            //提示2小时,约定99表示水平被取消，不提示，不处理
                            if (result > 0 && result != Singleton<GlobalData>.Instance.StatusWallow &&
                                Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.CommonRace &&
                                Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
                            {
                                string tips = pack.GetField<string>("rtMsg");
                                if (string.IsNullOrEmpty(tips))
                                {
                                    tips = "您的在线时间已满2小时，请注意休息，合理安排游戏时间。";
                                }
                                MsgBox.Show(tips, MsgBoxType.OK_ONLY, null);

                                Singleton<GlobalData>.Instance.StatusWallow = result;
                            }

                            break;
                        }

                    case 166:
                    {
                        List<string> names = pack.GetField<List<string>>("names");
                        if (AvatarSettingModel.Instance.GetAllPicture != null)
                        {
                            AvatarSettingModel.Instance.GetAllPicture(names);
                        }
                    }
                    break;

                    case 170: //要求重登
                        if (EnvUtil.IsSdk())
                        {
                            WebGlSdk.Instance.ReLogin();
                        }
                    break;

                    case 172://请求实名认证
                        if (EnvUtil.IsSdk())
                        {
                            WebGlSdk.Instance.RealNameVerifyCount++;
                        }
                    break;
                    
                    
                    // 通知SDK Guest账号转成Game账号
                    case 202:
                        int rTCode = pack.GetField<int>("rtCode");
                        Debug.Log("ACCOUNT_AccountGuestToSDKBack:"+rTCode);
                        switch (rTCode)
                        {
                            // 成功
                            case 0:
                                #if UNITY_EDITOR
#elif UNITY_IPHONE
                                CommonSdkInstance.Instance.Logout("Login");
#elif UNITY_ANDROID
                                CommonSdkInstance.Instance.Logout("Login");
#endif
                                break;
                            case 1:
                                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("参数错误"), MsgBoxType.OK_ONLY, (MsgBoxEvent e) => { });
                                break;
                            case 2:
                                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("guest帐号找不到"), MsgBoxType.OK_ONLY, (MsgBoxEvent e) => { });
                                break;
                            case 3:
                                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("绑定账户已存在"), MsgBoxType.OK_ONLY, (MsgBoxEvent e) => { });
                                break;
                        }
                        break;
                }
                break;
            }
        case 100:
        {
            switch (protocolSub)
            {
                    //loginError
                    case 100:
                    Loading.DismissSimple();
                    string tips = pack.GetField<string>("rtMsg");
                    int result = pack.GetField<int>("rtCode");
                    LoginModel.Instance.LoginError(result);
                    LoginModel.Instance.RegisterError(result);
                    break;
            }

            return false;
        }

        case 78:
        {
                switch (protocolSub)
                {
                    //领取永久保存领取CDKEY物品
                    case 12:
                    {
                        int result = (int)pack.GetField("result");
                        List<NetPacket> items = null;
                        if (result == 0)
                        {
                            items = pack.GetField<List<NetPacket>>("items");
                        }
                        else
                        {
                            items = null;
                        }

                        if (OptionAction.Instance.onReceiveCDkey != null)
                        {
                            OptionAction.Instance.onReceiveCDkey(result, items);
                        }

                        break;
                    }
                }
                break;
        }

            case 62:
                    switch (protocolSub)
                    {
                    // GAME_NOTIFY_UNREAD 有未读通知
                    case 2:
                        break;
                    // GAME_UNREAD_STATE 未读提示状态请求
                    case 4:
                        int type = pack.GetField<int>("type");
                        int state = pack.GetField<int>("state");
                        switch (type)
                        {
                            // 天才赛车手
                            case 1:
                        
                                UIMainScene.SetExistUnreadType(
                                    MainUnreadType.Gameble, 
                                    state == 0);
                                if (state > 0)
                                {
                                    Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
                                    {
                                        UIMainScene.SetExistUnreadType(
                                            MainUnreadType.Gameble, true);
                                    }, state);
                                }
                                break;
                            // 成就
                            case 2:
                                UIMainScene.SetExistUnreadType(MainUnreadType.Achivement, state > 0);
                                TaskUnreadData.setExistUnread(SceneTaskSub.AchievementTask, state > 0);
                                break;
                            // 公会申请
                            case 3:
                                UIBottomWidget.Current.SetPointUIVisable(UIBottomWidget.BottomWidgetPoint.GuildApply, state > 0);
                                GuildModel.Instance.StatePointApply = state;
                                GuildModel.Instance.OnNewMsgResponse(state);
                                break;
                            //公会里程碑申请
                            case 9:
                                UIBottomWidget.Current.SetPointUIVisable(UIBottomWidget.BottomWidgetPoint.GuildMileage, state > 0);
                                GuildModel.Instance.StatePointApplyMileage = state;
                                GuildModel.Instance.OnNewMsgResponseMileage(state);
                                break;
                            // 邮件
                            case 4:
                                UIMainScene.SetExistUnreadType(MainUnreadType.Mail, state > 0);
                                break;
                            // 好友申请
                            case 6:
                                FriendManager.GetInstance().setHasApplyAddFriend(state > 0);
                                break;
                            // 争夺车位
                            case 7:
                                GrabParkingDataManager.Instance.NewMsgStatus = state;
                                break;
                            // 活动
                            case 8:
                                UIMainScene.SetExistUnreadType(MainUnreadType.Acivity, state > 0);
                                break;
                        }
                        break;
                }
                break;

            // 获取宠物信息
            case Protocol.MAIN_PET:
                if (protocolSub == Protocol.PET_GetPetInfoOk)
                {
                    PetData data = Singleton<GlobalData>.Instance.ThePetData;
                    List<PetNetVo> ownedList = new List<PetNetVo>(data.OwnedPetList);
                    int oldCount = data.CountPet();
                    NetPacket petPack = pack.GetField<NetPacket>("pet");

                    // 协议处理
                    PetNetVo petdata = data.HandlePetInfo(petPack);

                    int newCount = data.CountPet();
                    UIPetMain ui = data.MainView;
                    if (ui != null)
                    {
                        if (oldCount != newCount)
                        {
                            ui.Reflash();
                        }
                    }

                    if (petdata != null)
                    {
                        PetNetVo oldPet = ownedList.Find(lhs => lhs.petId == petdata.petId);
                        if (oldPet == null)
                        {
                            WindowPriorityMessageQueue.SendPetGotMessage(new[] { petdata.petId });
                            data.NotifyGotNewPet(petdata.petId);
                        }
                    }
                }
                break;
        }


        return true;
    }

        private void doRoleActorLoginOK(ref NetPacket pack)
        {
            D.Log("[10,23] back");

            // 加载资源前必走

            // 更新游戏配置
            HttpDownloadCaches.Data.ReqConfig();

            //账户信息



            //账户id
            int serverid = NetManager.GateWay.ServerID;
            string accountid = Singleton<GlobalData>.Instance.PlayerInfo.AccountId.ToString();
            string roleid = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId.ToString();
            string channelid = bellera.BelleRaUtil.getInstance().getChannelID();

            //请求人物配置
            ThroughSend.ThroughMainSend(ThroughProtocolMain.Player);

            //请求活动配置（要在CreateRoleReceive.Instance.GetPlayerData前面）
            Singleton<ActivitiesLogic>.Instance.CreateActivitiesReward();

            CreateRoleReceive.Instance.GetPlayerData(pack);

            //请求玩家自己的形象信息
            AccountSend.UpdateAreaId(PersonInfoData.TrueCity);

            //重置监听器
            ChatSystem.GetInstance().ResetReceiver();

            // 请求好友信息
            FriendManager.GetInstance().RequestFriend();

            int chargeState = pack.GetField<int>("chargeState");
            Singleton<GlobalData>.Instance.RechargeData.State = chargeState;//充值数据

            //历史记录
            Chat_NetSender.GetFriendRecords();

            // 公会数据获取
            GuildSendData.GetLevelConfig();
            GuildSendData.ReqDonateInfo();

            // 账号表数据
            PersonInfoData.m_trueSex = pack.GetField<int>("rSex");
            PersonInfoData.m_trueAge = pack.GetField<int>("rAge");
            PersonInfoData.m_trueCity = pack.GetField<string>("rCity");
            PersonInfoData.m_trueBirthy = pack.GetField<string>("rBirth");
            PersonInfoData.m_signature = pack.GetField<string>("rSign");

            // 活动示例初始化
            ActivitySceneViewModel.Instance.Init();

            //检查活动推送
            ActivitiesSend.RequestHasActivity();

            if (!GlobalConfig.IsOpenNewBeeProgress)
            {
                Singleton<TipManager>.Instance.SendDone(FocusId.PVEFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.GoldGambleFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.DiamondGambleFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.PVEChapterFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.DressFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.GarageFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.TechNologyFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.GrabParkFocus);
                Singleton<TipManager>.Instance.SendDone(FocusId.PVPFocus);
            }
            Singleton<TipManager>.Instance.UpdateTips();

            //成就
            Singleton<CarRaceGlobal.GlobalData>.Instance.TaskData.RequestTaskList();

            // 聊天数据
            ChatSpeakerPool.Instance.ClearAllMsgs();
            ChatMain.GetInstance().OnDestroy();
            ChatPrivateMain.GetInstance().DestroyMainChat();
            Singleton<ChatMsgGameObjectPool>.Instance.ClearMsgs();
            ChatPrivate_MsgDataPool.GetInstance().clearMsg();
            Chat_MsgDataPool.Instance.ClearMsgs();
            ChatPrivateMainStatusUI.GetInstance().reset();
            ChatPrivateMain.GetInstance().refreshIcon();
            UIBottomWidget.Current.RefreshMsg();
            UIBottomWidget.Current.ClearSpeakers();
            Chat_NetSender.GetPrivateOffBack(null);

            PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;
            int professionRoomPower = pack.GetField<int>("professionRoomPower");
            playerData.roomPower = Utils.ChangeType<RoomPower>(professionRoomPower);
            int professionRoomPowerTime = pack.GetField<int>("professionRoomPowerTime");
            playerData.RoomPowerTime = Utils.GetUtc(professionRoomPowerTime);

            ChampionRaceSend.RequestRankRewardsList();

            string playerName = playerData.PlayerName;
            int playerLevel = playerData.Level;
            int playerId = playerData.PlayerId;
            int playerVip = playerData.VipLevel;
            LoginServerVo loginSever = Singleton<ServerListConfig>.Instance.GetCurrentServerVo();
            string serverName = loginSever.ServerName;
            int httpId = loginSever.ServerId;
            string zoneName = Singleton<GlobalData>.Instance.ZoneConfig.ZoneId;//zone的名字
            int GuildID = playerData.GuildID;
            if (GuildID > 0)
            {
                ChatSystem.GetInstance().JoinGuildChannel();
            }
            int createTime = pack.GetField<int>("createTime");
            List<int> blackList = pack.GetField<List<int>>("fBlacks");
            ChatSystem.GetInstance().ReceiveBlackList(blackList);
            SocialityData.Data.BlacklistIds = blackList;

            // Sdk统计函式
            if (EnvUtil.IsSdk())
            {
                PlayerData _playerInfo = Singleton<GlobalData>.Instance.PlayerInfo;
             
            if(bellera.BelleRaUtil.getInstance().IsQuickSdk())
            {
                 GameRoleInfo info = new GameRoleInfo();
                info.serverName = NetManager.GateWay.ServerName;
                info.serverID = NetManager.GateWay.ServerID.ToString();
                info.gameRoleName = _playerInfo.PlayerName;
                info.gameRoleID = _playerInfo.PlayerId.ToString();
                

                info.gameRoleBalance = _playerInfo.CashCoupon.ToString();
                info.vipLevel = _playerInfo.VipLevel.ToString();
                info.gameRoleLevel = _playerInfo.Level.ToString();
                info.partyName = string.IsNullOrEmpty(_playerInfo.GuildName) ? "无" : _playerInfo.GuildName;
                info.roleCreateTime =_playerInfo.RoleCreateTime.ToString();
                info.gameRoleGender = _playerInfo.Sex == 1 ? "男" : "女";
                info.partyId = _playerInfo.GuildID.ToString();
                info.partyRoleId = _playerInfo.GuildOfficeLevel + string.Empty;
                info.partyRoleName =GuildDefine.GetOfficialLevel(_playerInfo.GuildOfficeLevel);
                

                if (isCreateRole)
                {
                    isCreateRole = false;
                    QuickSDK.getInstance().createRole(info);
                    QuickSDK.getInstance().enterGame(info);
                }
                else
                {
                    QuickSDK.getInstance().updateRole(info);
                }
            }
            else
            {
                JSONClass jsonNode = new JSONClass();
                jsonNode.Add("EventType", new JSONData("SendRoleMsgToSDK"));
                jsonNode.Add("roleName", new JSONData(playerName));
                jsonNode.Add("roleLevel", new JSONData(playerLevel.ToString()));
                jsonNode.Add("roleId", new JSONData(playerId.ToString()));
                jsonNode.Add("vipLevel", new JSONData(playerVip.ToString()));
                jsonNode.Add("serverName", new JSONData(serverName));
                jsonNode.Add("serverId", new JSONData(loginSever.ServerId.ToString()));
                jsonNode.Add("zoneName", new JSONData(zoneName));
                jsonNode.Add("zoneId", new JSONData(zoneName));
                jsonNode.Add("roleCTime", new JSONData(createTime.ToString()));
                jsonNode.Add("scene", new JSONData(isCreateRole ? "Create" : "Enter_Game"));
                jsonNode.Add("roleAvatar", new JSONData((playerData.Avatar = (playerData.Avatar == null ? string.Empty : playerData.Avatar))));
                jsonNode.Add("CreateTime", new JSONData(_playerInfo.RoleCreateTime));

                jsonNode.Add("gold1", new JSONData(playerData.CashCoupon.ToString()));
                jsonNode.Add("gold2", new JSONData(playerData.Diamond.ToString()));
                jsonNode.Add("productKey", new JSONData("YOUR_PRODUCT_KEY"));
                jsonNode.Add("pcode", new JSONData("YOUR_PCODE"));
                jsonNode.Add("Balance", new JSONData((int)playerData.CashCoupon));
                jsonNode.Add("guildName", playerData.GuildID > 0 ? _playerInfo.GuildName : string.Empty);
                jsonNode.Add("gameUserId", new JSONData(playerData.AccountId.ToString()));
                jsonNode.Add("CreateTime", new JSONData(_playerInfo.RoleCreateTime));
                JSONClass roleNode = jsonNode;
                

                if (isCreateRole)
                {
                    jsonNode = new JSONClass();
                    jsonNode.Add("EventType", new JSONData("OnCreateRole"));
                    jsonNode.Add("roleName", new JSONData(playerName));
                    jsonNode.Add("roleId", new JSONData(playerId));
                    jsonNode.Add("serverName", new JSONData(serverName));
                    jsonNode.Add("serverId", new JSONData(serverid));
                    jsonNode.Add("roleLevel", new JSONData(playerLevel));
                    jsonNode.Add("vipLevel", new JSONData(playerVip));
                    jsonNode.Add("Balance", new JSONData((int)playerData.CashCoupon));
                    jsonNode.Add("guildName", playerData.GuildID > 0 ? _playerInfo.GuildName : string.Empty);
                    jsonNode.Add("CreateTime", new JSONData(_playerInfo.RoleCreateTime));

                    CommonSdkInstance.Instance.AccountOthers(jsonNode.ToString());
                }

                DataAmbush.OnEvent(AmbushEvent.phoneType, "deviceModel", SystemInfo.deviceModel, "deviceName", SystemInfo.deviceName, "area_id", Singleton<GlobalData>.Instance.ZoneConfig.ZoneId,
                    "chanel_Id", bellera.BelleRaUtil.getInstance().getChannelID(), "createTime", System.DateTime.Now.ToString());

                isCreateRole = false;
                CommonSdkInstance.Instance.AccountOthers(roleNode.ToString());
            }
                HeroHelperPlugin.Instance.OnLoginSuccess(CommonSdkInstance.Instance.Uid, _playerInfo.PlayerId.ToString());
                HeroHelperPlugin.Instance.OnRoleChoose(_playerInfo.PlayerId, _playerInfo.PlayerName);
                HeroHelperPlugin.Instance.RoleInfoSubmit(new HeroSdk.HeroHelperRoleInfo().ToString());
                HeroHelperPlugin.Instance.RoleRegistTime(_playerInfo.PlayerId.ToString(), _playerInfo.VipLevel.ToString(), Utils.ConvertIntDateTime(createTime).ToString("yyyyMMddHHmmss"));
                AccountUtil.SaveAccountInfo(httpId.ToString(), _playerInfo.PlayerId.ToString(), _playerInfo.PlayerName, playerData.Level.ToString(), bellera.BelleRaUtil.getInstance().getChannelID());
            }

            PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
            //判断体力字段是否乱入，如果是0，就重新拉一次信息
            if (data != null && data.StaminaLimit <= 0)
            {
                //请求玩家体力信息
                AccountSend.RequestPersonStamina();
            }

            DataAmbush.Instance.SetPlayerSignIn(serverName, playerData);
            LoggerWritter.SetPlayerSignIn(httpId.ToString(), playerData.PlayerId.ToString());

            //重连成功
            if (Singleton<GlobalData>.Instance.isReconnect)
            {
                D.Log("[AccountReceive] [10, 23] ACCOUNT_RoleActorLoginOK");
                Loading.DismissSimple();
                Singleton<LoginUtily>.Instance.OnReconnectFinish();
                return;
            }

            UI3DBgMainViewCtrl.InitInstance(() =>
            {
                UI3DBgSubViewCtrl.InitInstance(() =>
                {
                    Loading.DismissSimple();
                    DriverLevelType lvl = Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel;
                    if ((int)lvl <= 6)
                    {
                        if (!GlobalConfig.IsOpenNoviceTest || GlobalConfig.IsUsingMouse)
                        {
                            // 正常的引导
                            playerData.OpenedDriverLevel = DriverLevelType.LicenseC;
                            CarSend.SendLicenseStep(DriverLevelType.LicenseD, 1, 1);//发送自动解锁C1到D1
                            Singleton<SceneManager>.Instance.SetScene(SceneId.Main, 0, false);
                        }
                        else
                        {
                            Singleton<GlobalData>.Instance.CurrentDriverLicense = 
                                Singleton<DriverLicenseCofing>.Instance.GetDriverLicense(DriverLevelType.LicenseD, 1);
                            DriverLicenseData.GoToRace(Singleton<GlobalData>.Instance.CurrentDriverLicense);
                        }
                    }
                    else
                    {
                        D.Log("Go to MainScene");
                        Singleton<SceneManager>.Instance.SetScene(SceneId.Main, 0, false);
                    }

                });
            });
        }
    

    public void ClearAllAction()
    {
        OptionAction.Instance.ClearAction();
        PersonReceiveData.Instance.ClearActions();
        GameMainAction.Instance.ClearActions();
        CreateRoleReceive.Instance.ClearActions();
    }

    
    #endregion
}
