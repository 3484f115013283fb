/*
 * Applies a server player-data packet to the shared player record in GlobalData. Each field is
 * copied only when the packet carries it, so a partial packet leaves every other value as it was.
 * The level, player id and integral are captured first, so the later checks can tell what this
 * packet changed. After the copy, the method refreshes the main-scene UI and fires the subscribed
 * callbacks. A level-up queues a message and, in the main scene or a later one, moves stage
 * progress forward through UpdateThroughData and the static ThroughDefines. The rest of the class
 * forwards random-name packets to CreateRoleAction and clears that action's callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AdditionalMethod;
using CarRaceGlobal;
using EventSpace;
using Glow11;
using NetModule;
using UnityEngine;

public class CreateRoleReceive
{
    public static CreateRoleReceive Instance = new CreateRoleReceive();

    public CreateRoleReceive()
    {
    }
    /// <summary>
    /// 获取玩家基础数据
    /// </summary>
    /// <param name="pkg"></param>
    public void GetPlayerData(NetPacket pkg)
    {
        PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
        // These three values are taken before any field is overwritten; the level-up, integral and
        // stage-refresh checks near the end compare them with the values written by this packet.
        int currentLevel = (int)data.Level;
        int playerId = data.PlayerId;
        int currentIntegral = data.integral;


        // Lover data is updated from the same packet before any other field, and it is done
        // whether or not the fields below are present.
        data.loverData.UpdateLoversData(pkg, true);


        if (pkg.HasField("qqVipInfo"))
        {
            data.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(pkg.GetField<NetPacket>("qqVipInfo"));
        }

        if (pkg.HasField("carLogos"))
        {
            data.carLogoIdList = pkg.GetField<List<int>>("carLogos");
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        if (pkg.HasField("createTime"))
        {
            data.RoleCreateTime = pkg.GetField<int>("createTime");
        }
        /// <summary>
        /// 角色ID
        /// </summary>
        if (pkg.HasField("playerId"))
        {
            data.PlayerId = pkg.GetField<int>("playerId");
        }
        /// <summary>
        /// 角色名
        /// </summary>
        if (pkg.HasField("name"))
        {
            data.PlayerName = pkg.GetField<string>("name");
        }
        /// <summary>
        /// 角色性别
        /// </summary>
        if (pkg.HasField("sex"))
        {
            data.Sex = pkg.GetField<int>("sex");
        }
        /// <summary>
        /// 角色级别
        /// </summary>
        if (pkg.HasField("level"))
        {
            data.Level = pkg.GetField<int>("level");
        }
        /// <summary>
        /// 称号
        /// </summary>
        if (pkg.HasField("title"))
        {
            data.Title = pkg.GetField<string>("title");
        }
        // <summary>
        /// 称号
        /// </summary>
        if (pkg.HasField("titleId"))
        {
            data.TitleId = pkg.GetField<int>("titleId");
        }
        // <summary>
        /// 称号Js
        /// </summary>
        if (pkg.HasField("titleGrade"))
        {
            data.TitleGrade = pkg.GetField<int>("titleGrade");
        }

        /// <summary>
        /// 卡路里
        /// </summary>
        if (pkg.HasField("stamina"))
        {
            data.Stamina = pkg.GetField<int>("stamina");
        }
        /// <summary>
        /// 魅力值
        /// </summary>
        if (pkg.HasField("glamour"))
        {
            data.Glamour = pkg.GetField<int>("glamour");
        }
        /// <summary>
        /// VIP等级
        /// </summary>
        if (pkg.HasField("vipLevel"))
        {
            data.VipLevel = pkg.GetField<int>("vipLevel");
        }
        /// <summary>
        /// 点卷
        /// </summary>
        if (pkg.HasField("ticket"))
        {
            data.CashCoupon = pkg.GetField<int>("ticket");
        }
        /// <summary>
        /// 会员等级
        /// </summary>
        if (pkg.HasField("memLevel"))
        {
            data.MembershipLevel = pkg.GetField<int>("memLevel");
        }
        /// <summary>
        /// 钻石
        /// </summary>
        if (pkg.HasField("diamond"))
        {
            data.Diamond = pkg.GetField<int>("diamond");
        }

        /// <summary>
        /// 银币
        /// </summary>
        if (pkg.HasField("gold"))
        {
            data.Gold = pkg.GetField<int>("gold");
        }

        /// <summary>
        /// 决战荣誉
        /// </summary>
        if (pkg.HasField("chamHonour"))
        {
            data.CHAMPIONMoney = pkg.GetField<int>("chamHonour");
        }

        if (pkg.HasField("weekChamHonour"))
        {
            data.WeekChampionMoney = pkg.GetField<int>("weekChamHonour");
        }

        if (pkg.HasField("sweepTicket"))
        {
            // This field uses the untyped GetField and a cast, unlike the typed reads around it.
            data.SweepTicket = (int)pkg.GetField("sweepTicket");
        }

        /// <summary>
        /// 车神等级
        /// </summary>
        if (pkg.HasField("DLvl"))
        {
            //导致车神等级比后台小1，目前后台的immortal级别为ID10，解锁车神后为车神级别最小值
            int tempLevel = pkg.GetField<int>("DLvl") + 1;
            // The clamp keeps the result between 6 and 11. For example, DLvl 0 gives 1, which
            // becomes 6; DLvl 7 gives 8 and stays 8; DLvl 12 gives 13, which becomes 11.
            data.OpenedDriverLevel = (DriverLevelType)Mathf.Clamp(tempLevel, 6, 11);
        }
        /// <summary>
        /// 性别
        /// </summary>
        if (pkg.HasField("sex"))
        {
            data.Sex = pkg.GetField<int>("sex");
        }
        /// <summary>
        /// 车神等级持续时间
        /// </summary>
        if (pkg.HasField("DUTm"))
        {
            int tempTime = pkg.GetField<int>("DUTm");
            data.DriverUpTime = tempTime;
        }
        /// <summary>
        /// 荣誉ID记录
        /// </summary>
        if (pkg.HasField("honor"))
        {
            int honorId = pkg.GetField<int>("honor");
            data.Honor = honorId;
        }
        /// <summary>
        /// 区服ID
        /// </summary>
        if (pkg.HasField("zoneid"))
        {
            data.ServerId = pkg.GetField<int>("zoneid");
        }
        /// <summary>
        /// 服装
        /// </summary>
        if (pkg.HasField("appear"))
        {
            // The appearance string is parsed with the Sex value, and Sex may already have been
            // replaced earlier from this same packet, so sex must be read before appear.
            String appearance = (String)pkg.GetField("appear");
            int index = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
            string[] clothesList = new string[21];
            clothesList = Utils.AnalyzeApearStringSuit(appearance, index);
            // IdentityClothes works on the parsed array through ref, so the adjusted array is what
            // gets saved on the next line.
            ChangeClothesLogic.IdentityClothes(ref clothesList);
            Singleton<GlobalData>.Instance.PlayerInfo.SetPlayerClothes(clothesList); //保存当前换装
            // The event is sent only after the clothes are saved, so listeners read the new
            // outfit.
            Singleton<EventDispatcher>.Instance.SendEvent(EventConstant.Update_Player_Appears);
        }
        if (pkg.HasField("GID"))
        {
            data.GuildID = pkg.GetField<int>("GID");
        }
        if (pkg.HasField("Glogo"))
        {
            data.GuideLogoId = pkg.GetField<int>("Glogo");
        }
        if (pkg.HasField("Gname"))
        {
            data.GuildName = pkg.GetField<string>("Gname");
        }
        if (pkg.HasField("GOL")) //GuildOfficeLevel
        {
            data.GuildOfficeLevel = pkg.GetField<int>("GOL");
        }
        //服务器给客户端同步的就是过程礼包赛车的id;
        if (pkg.HasField("carId"))
        {
            data.currentCar.car_id = pkg.GetField<int>("carId");
        }
        /// <summary>
        /// 下一等级经验上限
        /// 主要涉及等级经验信息的竞态，转移到cs上
        /// </summary>
        if (pkg.HasField("exp_up"))
        {
            data.UpExperience = pkg.GetField<int>("exp_up");
        }
        /// <summary>
        /// 当前等级经验值
        /// </summary>
        if (pkg.HasField("exp"))
        {
            data.Experience = pkg.GetField<int>("exp");
        }
        /// <summary>
        /// 当前等级经验下限
        /// </summary>
        if (pkg.HasField("exp_down"))
        {
            data.DownExperience = pkg.GetField<int>("exp_down");
        }
        if (pkg.HasField("hasRenamed"))
        {
            // Any nonzero value counts as renamed; only 0 counts as not renamed.
            data.hasRenamed = pkg.GetField<int>("hasRenamed") == 0 ? false : true;
        }
        if (pkg.HasField("reach"))
        {
            data.AchivementTotal = pkg.GetField<int>("reach");
        }
        if (pkg.HasField("titleGrade"))
        {
            // The titleGrade field was already copied into TitleGrade above; here it is also
            // stored in the separate lowercase member.
            data.titleGrade = pkg.GetField<int>("titleGrade");
        }
        if (pkg.HasField("ach"))
        {
            data.Achivement = pkg.GetField<int>("ach");
        }
        if (pkg.HasField("point"))
        {
            data.point = pkg.GetField<int>("point");
        }
        if (pkg.HasField("praise"))
        {
            data.prasie = pkg.GetField<int>("praise");
        }
        if (pkg.HasField("WGFs"))
        {
            // The whole flag list is handed to the TipFlags singleton for its own update.
            Singleton<TipFlags>.Instance.Update(pkg.GetField<List<int>>("WGFs"));
        }
        /// <summary>
        /// 默认车辆
        /// </summary>
        if (pkg.HasField("carId"))
        {
            // This block also runs whenever carId is present, and it runs after the earlier carId
            // block, so a car id from the server always resets the car colour and RGB to 0.
            data.currentCar.car_id = pkg.GetField<int>("carId");
            data.currentCar.car_color = 0;
            data.currentCar.car_color_RGB = 0;
        }
        /// <summary>
        /// 普通关卡ID
        /// </summary>
        if (pkg.HasField("pve_s"))
        {
            // Section and level ids are kept in static ThroughDefines fields. UpdateThroughData
            // reads them below, so they must be written before it runs.
            ThroughDefines.SectionId = pkg.GetField<int>("pve_s");
        }
        if (pkg.HasField("pve_l"))
        {
            ThroughDefines.LevelId = pkg.GetField<int>("pve_l");
        }
        /// <summary>
        /// 剧情主线玩法数据
        /// </summary>
        if (pkg.HasField("storyIds"))
        {
            List<int> ids = pkg.GetField<List<int>>("storyIds");
            // Story ids and their states arrive as two lists that are assigned separately. Each
            // list is replaced only when its own field is present.
            data.StoryStates.KeyList = ids;
        }
        if (pkg.HasField("storySts"))
        {
            List<int> sts = pkg.GetField<List<int>>("storySts");
            data.StoryStates.ValueList = sts;
        }

        if (pkg.HasField("integral"))
        {
            data.integral = pkg.GetField<int>("integral");
        }

        if (pkg.HasField("qualifyRank"))
        {
            data.qualifyRank = pkg.GetField<int>("qualifyRank");
        }

        if (pkg.HasField("matchWon"))
        {
            data.matchWon = pkg.GetField<int>("matchWon");
        }

        if (pkg.HasField("beckoning"))
        {
            data.beckoning = pkg.GetField<int>("beckoning");
        }

        if (pkg.HasField("weekGold"))
        {
            data.weekGold = pkg.GetField<int>("weekGold");
        }

        if (pkg.HasField("petId"))
        {
            data.petId = pkg.GetField<int>("petId");
        }

        if (pkg.HasField("lover_degree"))
        {
            data.lover_degree = pkg.GetField<int>("lover_degree");
        }

        if (pkg.HasField("max_degree"))
        {
            data.max_degree = pkg.GetField<int>("max_degree");
        }

        if (pkg.HasField("cupidBoxActivCnt"))
        {
            data.active_cupid_box = pkg.GetField<int>("cupidBoxActivCnt");
        }

        if (pkg.HasField("MaxCupidBoxCnt"))
        {
            data.max_cupid_box = pkg.GetField<int>("MaxCupidBoxCnt");
        }

        if (pkg.HasField("nobleGrade"))
        {
            data.SvipGrade = pkg.GetField<int>("nobleGrade");
        }

        if (pkg.HasField("nobleLevel"))
        {
            data.Sviplevel = pkg.GetField<int>("nobleLevel");
        }

        SceneMain scene = Singleton<SceneManager>.Instance.GetScene<SceneMain>(SceneId.Main.ToString());
        // The centre UI is refreshed only when the main scene's UI object exists.
        if (scene.uiMainScene != null)
        {
            scene.uiMainScene.UpdateCenterUI();
        }

        // The callback is invoked only when something has subscribed to it.
        if (PersonInfoAction.Instance.onReceiveUpdateGlamour != null)
        {
            PersonInfoAction.Instance.onReceiveUpdateGlamour();
        }

        #region 升级提示通知
        // A level-up is reported only when this packet did not change the player id and the
        // captured level was above 0. For example, going from 9 to 12 sends the message with (9,
        // 12). Any exception is logged with its stack trace and not rethrown.
        if (playerId == data.PlayerId && currentLevel > 0)
        {
            try
            {
                int tocurrentLevel = (int)data.Level;
                if (tocurrentLevel > currentLevel)
                {
                    WindowPriorityMessageQueue.SendPlayerLevelUpMessage(currentLevel, tocurrentLevel);

                    PersonInfoAction.Instance.OnLevelUpReceive(tocurrentLevel);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }

        if (playerId == data.PlayerId && currentIntegral > 0)
        {
            var tocurrentIntegral = data.integral;
            if (tocurrentIntegral > currentIntegral)
            {
                var currentRankInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(currentIntegral);
                var nextRankInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(tocurrentIntegral);
            }
        }
        #endregion
        // The check relies on the order of the SceneId values: the top widget is refreshed only in
        // the Main scene or a scene with a higher id.
        if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
        {
            UITopWidget.Current.UpdateValue();
        }

        if (GrabParkingAction.Instance.onUpdatePrasie != null)
        {
            GrabParkingAction.Instance.onUpdatePrasie();
        }
        /// <summary>
        /// 如果是主城场景，且等级有变化则刷新pve的全局数据
        /// </summary>
        if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main && currentLevel != data.Level)
        {
            // This runs on any level change, including a decrease. It uses the section and level
            // ids that may have just been updated from this packet.
            UpdateThroughData();
            //要同时向后台重新请求列表数据，因为不知道还有没有下一个carpack
            ThroughDefines.ReqPveList((int)data.Level);
        }
        
        /// <summary>
        /// 头像
        /// </summary>
        if (pkg.HasField("avatar"))
        {
            // Avatar and room-power fields are applied after the UI refreshes and callbacks above
            // have already run.
            data.Avatar = pkg.GetField<string>("avatar");
        }
        //处理职业聊天频道
        if (pkg.HasField("professionRoomPower"))
        {
            int ppower = pkg.GetField<int>("professionRoomPower");
            // The raw integer is converted to the RoomPower enum by Utils.ChangeType.
            data.roomPower = Utils.ChangeType<RoomPower>(ppower);
        }
        //处理权限持续时间
        if (pkg.HasField("professionRoomPowerTime"))
        {
            int time = pkg.GetField<int>("professionRoomPowerTime");
            // The raw time is converted by Utils.GetUtc before it is stored.
            data.RoomPowerTime = Utils.GetUtc(time);
        }
    }
    /// <summary>
    /// 收到随机昵称包
    /// </summary>
    /// <param name="pack"></param>
    public void ReceiveRandomName(NetPacket pack)
    {
        // The name field is read without a HasField check, unlike the fields in GetPlayerData.
        string randomName = (String)pack.GetField("name");
        CreateRoleAction.Instance.OnReceiveRandomName(randomName);
    }

    /// <summary>
    /// When the current section's last card is reached, this moves stage progress to the next
    /// section if that section exists and the player's level unlocks it. For example, with
    /// SectionId 2, LevelId 10 and StyleInfo[1].ThroughCardNum_OneStyle 10, nextStyle is 3. If
    /// ThroughStyleNum is at least 3 and the player meets StyleInfo[2].playerLevelToUnlock,
    /// CurrentStyle becomes 3, CurrentCard becomes 1, and the first card's lock state is set to 1.
    /// </summary>
    private void UpdateThroughData()
    {
        // Nothing happens until the style list has been filled.
        if (ThroughDefines.StyleInfo == null || ThroughDefines.StyleInfo.Count <= 0)
        {
            return;
        }
        int currentSection = ThroughDefines.SectionId;
        int currentLevel = ThroughDefines.LevelId;
        // SectionId is 1-based, hence the index minus 1. A section of 0 is skipped, which also
        // avoids index -1.
        if (currentSection != 0 && currentLevel >= ThroughDefines.StyleInfo[currentSection - 1].ThroughCardNum_OneStyle)
        {
            int nextStyle = currentSection + 1;
            if (nextStyle <= ThroughDefines.ThroughStyleNum)
            {
                if ((int)Singleton<GlobalData>.Instance.PlayerInfo.Level >= ThroughDefines.StyleInfo[nextStyle - 1].playerLevelToUnlock)
                {
                    ThroughDefines.CurrentStyle = nextStyle;
                    ThroughDefines.CurrentCard = 1;
                    ThroughDefines.StyleInfo[nextStyle - 1].CardInfo[0].cardLockState = 1;
                }
            }
        }
    }

    public void ClearActions()
    {
        // Clearing is delegated to the CreateRoleAction singleton.
        CreateRoleAction.Instance.ClearActions();
    }
}
