/*
 * Holds the client-side state for a timed match activity and its car-logo collection, filled from
 * server packets and read by scenes and views. Each OnResponse/OnReceive handler parses one
 * NetPacket, overwrites the related fields (seats, owned logos, daily box status, reward lists)
 * and then invokes the matching callback field if a view has set one. Owned logos are kept twice,
 * in ownCarLogoList and ownCarLogoDic, which share the same CarLogoItem objects and must be
 * changed together. Query methods join that owned data with the static CarLogoConfig tables, and
 * GetCopsStartTime/GetCopsEndTime turn seconds-of-day values into clock times for today.
 */
using System;
using System.Collections.Generic;
using NetModule;


/// <summary>
/// Other code reaches the one shared instance through Singleton&lt;CopsViewModel&gt;.Instance, so
/// every field below is shared state between the packet handlers and the views.
/// </summary>
public class CopsViewModel : Singleton<CopsViewModel>, IInit
{
    // 0 不能领，1 能领，2 已领
    public enum BoxStatus { NotTaken = 0, Taken = 1, Opened = 2 }
    // 0 and 1 as OnResponseMatching reads them; the other codes are numbered in the order of use
    public enum MatchResponse { ResponseMatchSuccess, ResponseWaitForOther, ResponseMatchCancel, ResponseMatchFail, ResponseNotInOpenTimeRange, WaitForOtherTimeout }

    // 房间ID
    public int roomId;
    // 生成两个人，还是生成六个人
    public int playerNum;
    /// <summary>
    /// Set only by a matching response with code 0, together with roomId and playerNum.
    /// </summary>
    public int mapId;
    // 活动开始时间（当天的秒数）
    public long CopsStartTime;
    // 活动持续时间
    public long CopsDuraton;
    /// <summary>
    /// Stored as the raw integer from the daily box status packet, with no conversion.
    /// </summary>
    public int isOpenDate;
    /// <summary>
    /// Set only when a matching response carries code 1; other codes leave the previous value in
    /// place.
    /// </summary>
    public int waitTime = 0;


    // 当前获取到积分
    public int curPoint;
    // 积分上限值
    public int maxPoint;

    //---------------------------------------------------------

    public Int32 availableBoxCount;                 // 可用的席位箱子数量

    /// <summary>
    /// Filled from the packet's boxCount field in OnResponseDailyBoxStatusResult.
    /// </summary>
    public Int32 gottenBoxCount;                 // 已经领取的席位箱子数量



    #region 筛选动作

    /// <summary>
    /// 服务器返回匹配结果
    /// </summary>
    public Action<Int32> callbackResponseMatching;

    /// <summary>
    /// 响应装备车标
    /// </summary>
    public Action<Int32> callbackResponseEquipCarLogo;

    /// <summary>
    /// 应答客户端勾选的车标
    /// </summary>
    public Action<Int32> callbackResponseSelectCarLogos;

    /// <summary>
    /// 接收勾选的车标信息
    /// </summary>
    public Action<Int32, Int32, List<Int32>, List<string>> callbackReceiveSelectedCarLogos;

    /// <summary>
    /// 接收每日箱子的实时状态
    /// </summary>
    public Action callbackResponseDailyBoxStatusResult;

    /// <summary>
    /// 响应合成车标
    /// </summary>
    public Action<Int32, List<ObtainItemData>> callbackResponseCarLogoGetRewarResult;

    /// <summary>
    /// 响应发放奖励
    /// </summary>
    public Action callbackResponseCarLogoRewarResult;

    /// <summary>
    /// 响应访问战绩
    /// </summary>
    public Action<List<CarLogoRecordVo>> callbackResponseCarLogoRecord;

    #endregion

    #region 服务器数据

    /// <summary>
    /// Replaced with a new list when matching succeeds and cleared when it fails, so a view holding
    /// the old list reference will not see the replacement.
    /// </summary>
    public List<RoomMember> SeatesData = new List<RoomMember>();


    /// <summary>
    /// 拥有的车标信息
    /// </summary>
    public List<CarLogoItem> ownCarLogoList = new List<CarLogoItem>();

    /// <summary>
    /// Index by template id over the same objects as ownCarLogoList; CanCarLogoCompound reads only
    /// this dictionary, so both collections must be kept in step.
    /// </summary>
    public Dictionary<Int32, CarLogoItem> ownCarLogoDic = new Dictionary<int, CarLogoItem>();


    /// <summary>
    /// 可以合成的车标信息
    /// </summary>
    public List<Int32> CanRewardCarLogoList = new List<Int32>();

    #endregion

    // 活动开放日期
    public List<Int32> weekDates = new List<int>();

    // 活动开放日期(用顿号分割)
    public string stringOpenDates = string.Empty;

    /// <summary>
    /// Parallel to status: the entry at each index of status belongs to the box id at the same
    /// index; both lists are replaced wholesale by the box status response.
    /// </summary>
    public List<Int32> boxIds = new List<Int32>();

    /// <summary>
    /// Replaced by reference with the packet's list, not copied.
    /// </summary>
    public List<Int32> status = new List<int>();

    #region UI表现用数据

    /// <summary>
    /// 战绩列表
    /// </summary>
    public List<CarLogoRecordVo> listRecord = new List<CarLogoRecordVo>();
    /// <summary>
    /// 活动ID对应的箱子列表
    /// </summary>
    public List<XmlActivityBoxInfo> activityBox = new List<XmlActivityBoxInfo>();

    #endregion

    #region IInit methods

    /// <summary>
    /// Rebuilds activityBox from the table rows whose activity_type is 4, copying only id, type and
    /// icon into new objects.
    /// </summary>
    public void Init()
    {
        // Clearing first keeps repeated Init calls from adding the same rows twice.
        activityBox.Clear();

        List<XmlActivityBoxInfo> active = TableReader.GetInfos<XmlActivityBoxInfo>(null);
        foreach (XmlActivityBoxInfo data in active)
        {
            if (data.activity_type == 4)
            {
                XmlActivityBoxInfo boxData = new XmlActivityBoxInfo();
                boxData.id = data.id;
                boxData.activity_type = data.activity_type;
                boxData.activity_icon = data.activity_icon;
                activityBox.Add(boxData);
            }
        }
    }

    #endregion
    /// <summary>
    /// 获取到开服的开始时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetCopsStartTime()
    {
        // DateTime.Today is local midnight; adding the configured seconds gives the start time.
        // Example: CopsStartTime 72000 gives today 20:00.
        DateTime date = DateTime.Today;

        // The long value is narrowed to Int32 before building the TimeSpan.
        TimeSpan getDuration = new TimeSpan(0, 0, (Int32)CopsStartTime);
        date = date.Add(getDuration);

        return date;
    }

    /// <summary>
    /// 获取到开服结束时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetCopsEndTime()
    {
        // Start time plus duration. Example: start 79200 (22:00) plus duration 14400 gives 02:00
        // on the next day, which IsCopsOpen handles by comparing only the time of day.
        DateTime date = DateTime.Today;

        TimeSpan getDuration = new TimeSpan(0, 0, (Int32)CopsStartTime);
        date = date.Add(getDuration);

        getDuration = new TimeSpan(0, 0, (Int32)CopsDuraton);

        date = date.Add(getDuration);

        return date;
    }

    // 判断一个车标是否可以合成
    public Boolean CanCarLogoCompound(Int32 id)
    {
        // Starts as true and is turned false by the first requirement that is not met, so the loop
        // can stop early.
        Boolean canCompound = true;
        //通过id找到车标对应的合成需求
        CarLogoItemInfo itemInfo = Singleton<CarLogoConfig>.instance.GetItemById(id);

        // Requirements come from the config item; GetItemById is expected to return an entry for
        // this id because its result is used without a check.
        List<ItemSimple> requireList = itemInfo.compoundList;

        // A logo with no recipe is treated as not compoundable, not as free.
        if (requireList.Count == 0)
        {
            canCompound = false;
        }
        else
        {
            // Every requirement must be met. Example: a requirement of itemId 5 with countOrTime 3
            // fails when ownCarLogoDic holds item 5 with count 2, and also fails when item 5 is
            // absent.
            for (int i = 0; i < requireList.Count; i++)
            {
                ItemSimple require = requireList[i];
                if (ownCarLogoDic.ContainsKey(require.itemId))
                {
                    // 如果有，对比current计数与requirement计数
                    // 如果current计数小于requirement计数，标成为不能合成
                    CarLogoItem logoData = ownCarLogoDic[require.itemId];
                    if (require.countOrTime > logoData.count)
                    {
                        canCompound = false;
                        break;
                    }
                }
                else
                {
                    // 如果没有，标成为不能合成
                    canCompound = false;
                    break;
                }
            }
        }
        return canCompound;
    }

    /// <summary>
    /// Returns true as soon as any configured logo at this level can be compounded; returns false
    /// when the level has no config entry.
    /// </summary>
    public Boolean CanCarLogoCompoundByLevel(CarLogoLevel level)
    {
        bool canCopmound = false;

        if (Singleton<CarLogoConfig>.instance.logoListByLevel.ContainsKey(level))
        {
            List<CarLogoItemInfo> infoList = Singleton<CarLogoConfig>.instance.logoListByLevel[level];

            for (int i = 0; i < infoList.Count; i++)
            {
                if (CanCarLogoCompound(infoList[i].itemId))
                {
                    canCopmound = true;

                    break;
                }
            }
        }

        return canCopmound;
    }

    /// <summary>
    /// The sender takes the logo id first and the slot index second, which is the reverse of this
    /// method's parameters.
    /// </summary>
    public void EquipCarLogo(Int32 carLogoIndex, Int32 carLogoId)
    {
        CopsSender.RequestEquipCarLogo(carLogoId, carLogoIndex);
    }

    /// <summary>
    /// 更新车标页展示的数据
    /// </summary>
    /// <returns></returns>
    public Dictionary<CarLogoLevel, List<CarLogoItem>> UpdateShowCarLogoData()
    {
        // Builds the collection page from config, not from ownership: every configured logo gets
        // an entry, and owned data is merged in where it exists.
        Dictionary< CarLogoLevel , List<CarLogoItem>> showData = new Dictionary< CarLogoLevel , List<CarLogoItem>>();

        foreach (var level in Singleton<CarLogoConfig>.instance.logoListByLevel)
        {
            // 如果还没有创建对应的list
            if(!showData.ContainsKey(level.Key))
            {
                showData.Add(level.Key, new List<CarLogoItem>());
            }

            for( int i = 0 ; i < level.Value.Count ; ++i )
            {
                CarLogoItemInfo info = level.Value[i];
                // A new display object is made per config entry, so the page list does not share
                // objects with ownCarLogoList.
                CarLogoItem logo = new CarLogoItem();
                logo.id = info.itemId;
                logo.iconId = info.iconId;
                logo.sortValue = info.sortValue;
                logo.level = info.logoLevel;
                logo.quality = info.logoQuality;
                // 看是否拥有
                var ownedLogo = ownCarLogoList.Find(item1 => item1.id == logo.id);

                // Unowned logos keep the default count and time of a fresh CarLogoItem. Owned
                // logos that have no config entry never appear on the page.
                logo.hasOwn = ownedLogo != null;

                if( logo.hasOwn )
                {
                    logo.count = ownedLogo.count;
                    logo.time = ownedLogo.time;
                }

                showData[level.Key].Add(logo);
            }
        }

        return showData;
    }

    /// <summary>
    /// Unlike the count methods below, this skips owned entries whose count has dropped to 0, which
    /// OnReceiveCarLogoUpdate can leave in the list.
    /// </summary>
    public List<CarLogoItem> getOwnCarListByLevel(CarLogoLevel level)
    {
        List<CarLogoItem> ownCar = new List<CarLogoItem>();

        for(int i = 0 ; i < ownCarLogoList.Count ; ++i)
        {
            var logo = ownCarLogoList[i];
            if(logo.level == level && logo.count > 0)
            {
                ownCar.Add(logo);
            }
        }

        return ownCar;
    }

    /// <summary>
    /// Returns the stored count of one owned logo, or 0 when it is not in the owned list.
    /// </summary>
    public int getCountOfOwnCarLogo(int _carLogoId)
    {
        int _num = 0;

        var ownedLogo = ownCarLogoList.Find(item1 => item1.id == _carLogoId);


        if (ownedLogo != null)
        {
            _num = ownedLogo.count;
        }

        return _num;
    }

    /// <summary>
    /// 根据等级和品质获取拥有的车标数量
    /// </summary>
    /// <param name="_level"></param>
    /// <param name="_quality"></param>
    /// <returns></returns>
    public int getCountOfOwnCarLogo(CarLogoLevel _level, CarLogoQuality _quality)
    {
        // Counts distinct owned logo entries matching both level and quality, not the sum of their
        // counts, and entries with count 0 are included.
        int _num = 0;

        var ownedLogoList = ownCarLogoList.FindAll(item1 => item1.level == _level && item1.quality == _quality);


        if (ownedLogoList != null)
        {
            _num = ownedLogoList.Count;
        }

        return _num;
    }


    /// <summary>
    /// Looks up the config entry and returns its equip flag; an id with no config entry cannot be
    /// equipped.
    /// </summary>
    public bool CanBeEquiped(int carLogoId)
    {
        CarLogoItemInfo _itemInfo = Singleton<CarLogoConfig>.Instance.GetItemById(carLogoId);

        if( _itemInfo == null )
        {
            return false;
        }

        return _itemInfo.equip;
    }

    /// <summary>
    /// Number of configured logos at a level, or 0 when the level has no config list.
    /// </summary>
    public int GetCountFromConfigByLevel(CarLogoLevel level)
    {
        int _num = 0;

        if ( Singleton<CarLogoConfig>.Instance.logoListByLevel.ContainsKey(level))
        {
            _num = Singleton<CarLogoConfig>.Instance.logoListByLevel[level].Count;
        }

        return _num;
    }

    /// <summary>
    /// Counts owned entries at the level, including ones with count 0, so it can differ from
    /// getOwnCarListByLevel(level).Count.
    /// </summary>
    public int GetOwnCountByLevel(CarLogoLevel level)
    {
        int _num = 0;

        var ownedLogoList = ownCarLogoList.FindAll(item1 => item1.level == level);


        if (ownedLogoList != null)
        {
            _num = ownedLogoList.Count;
        }

        return _num;
    }

    /// <summary>
    /// 返回框的spriteName
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public string GetSpriteNameOfCarLogoInfo(CarLogoItemInfo info)
    {
        // Frame sprite name: a null info gives the plain background; otherwise the quality value
        // is appended to one of two format strings chosen by level. Example: a non-Achievement
        // logo whose quality casts to 2 gives "ChampionScene_chebiaoicon_Background_Normal2".
        string _name = string.Empty;
        string _spriteName = string.Empty;

        // 如果是没有获得的车标，全部用白底
        if (info == null)
        {
            _spriteName = "ChampionScene_iconbg_Background_Normal";
        }
        else
        {
            if (info.logoLevel == CarLogoLevel.Achievement)
            {
                _name = "ChampionScene_chengjiuicon_Background_Normal{0}";

                _spriteName = string.Format(_name, (int)info.logoQuality );
            }
            else
            {
                _name = "ChampionScene_chebiaoicon_Background_Normal{0}";

                _spriteName = string.Format(_name, (int)info.logoQuality);
            }
        }
        return _spriteName;
    }

    /// <summary>
    /// 返回图本身的spriteName
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public string GetSpriteNameOfCarLogoIcon(CarLogoItemInfo info)
    {
        // The name part comes from LGUtils.getNameByCarLevel; info must not be null because it is
        // read without a check.
        string _name = "Common_{0}ico_Background_Normal";

        _name = string.Format(_name, LGUtils.getNameByCarLevel(info.logoLevel) );

        return _name;
    }

    public string GetOpenDateStringOfCops()
    {
        // Builds the open-days label from weekDates.
        string getResult = string.Empty;

        // 如果长度是7，那么是每天
        if ( weekDates.Count == 7 )
        {
            getResult = "每天";
        }
        else
        {
            // Otherwise each entry is converted with LGUtils.NumberToChn and the entries are
            // joined with "、" after the "周" prefix; an empty list gives just "周".
            getResult += "周";
            for (int i = 0; i < weekDates.Count; i++)
            {
                if (i != weekDates.Count - 1)
                {
                    getResult += string.Format("{0}、", LGUtils.NumberToChn(weekDates[i]));
                }
                else
                {
                    getResult += string.Format("{0}", LGUtils.NumberToChn(weekDates[i]) );
                }
            }

            // Every "七" in the joined text is replaced with "日".
            getResult = getResult.Replace("七","日");
        }

        return getResult;
    }
    #region 服务器响应方法

    #region 匹配
    /// <summary>
    /// 收到服务发送的匹配响应
    /// </summary>
    /// <param name="pack"></param>
    public void OnResponseMatching(NetPacket pack)
    {
        // With no subscriber, the packet is ignored entirely: SeatesData, roomId and waitTime all
        // keep their old values.
        if( callbackResponseMatching != null )
        {
            Int32 resultCode = (Int32)pack.GetField("rtCode");

            // Any non-zero code clears the seats, including code 1, which still reads waitTime
            // below.
            if (resultCode != 0)
            {
                SeatesData.Clear();
            }
            else
            {
                roomId = (Int32)pack.GetField("roomId");
                // 生成的人数
                // 生成两个人，还是生成六个人
                playerNum = (Int32)pack.GetField("playerNum");

                mapId = (Int32)pack.GetField("mapId");

                SeatesData = getSeatesData(pack);
            }

            if (resultCode == 1)
            {
                waitTime =  (Int32)pack.GetField("waitTime");
            }

            // The view gets the raw code after the state has been updated, so it can read
            // SeatesData and waitTime in its handler.
            callbackResponseMatching(resultCode);
        }
    }

    /// <summary>
    /// Reads up to six seats from the fields "_1" to "_6" of seatList; fields that are missing or
    /// null are skipped, so the list can hold fewer than six members and is ordered by field name.
    /// </summary>
    private static List<RoomMember> getSeatesData(NetPacket pack)
    {
        NetPacket srvSeatesList = (NetPacket)pack.GetField("seatList");
        List<RoomMember> arrayList = new List<RoomMember>();

        for (Int32 i = 1; i <= 6; i++)
        {
            String tmpAssetName = "_" + i;
            if (srvSeatesList.HasField(tmpAssetName, "DEFAULT"))
            {
                NetPacket pkg2 = (NetPacket)srvSeatesList.GetField(tmpAssetName);
                if (pkg2 == null)
                {
                    continue;
                }
				RoomMember gameRoomVo = new RoomMember();
                gameRoomVo.serverSeatIndex = pkg2.GetField<Int32>("seatIndex");
                // The server index is 1-based and the client index is 0-based. Example: seatIndex
                // 3 gives clienSeatIndex 2.
                gameRoomVo.clienSeatIndex = gameRoomVo.serverSeatIndex - 1;
                gameRoomVo.carLogos = pkg2.GetField<List<Int32>>("carLogos");

                BuildPlayerData(pkg2, gameRoomVo);
                arrayList.Add(gameRoomVo);
            }
        }
        return arrayList;
    }
    /// <summary>
    /// Copies one seat's player fields into gameRoomVo.Player; the fields guarded by HasField are
    /// optional and keep their previous values when absent.
    /// </summary>
    private static void BuildPlayerData(NetPacket pkg2, RoomMember gameRoomVo)
    {
        gameRoomVo.Player.PlayerName = pkg2.GetField<string>("playerName");
        gameRoomVo.isReady = pkg2.GetField<bool>("isReady");
        gameRoomVo.Player.PlayerId = pkg2.GetField<int>("playerId");
        gameRoomVo.Player.Sex = pkg2.GetField<Int32>("playerSex");
        gameRoomVo.Player.currentCar.car_id = pkg2.GetField<Int32>("carId");
        gameRoomVo.Player.currentCar.end_time = pkg2.GetField<Int32>("carEndTime");
        gameRoomVo.Player.currentCar.equipSuitPartIds = pkg2.GetField<List<Int32>>("hyun");
        gameRoomVo.Player.team = (RaceTeam)pkg2.GetField<Int32>("team");
        gameRoomVo.Player.Glamour = pkg2.GetField<Int32>("glamour");
        gameRoomVo.Player.OpenedDriverLevel = (DriverLevelType)pkg2.GetField<Int32>("driverLevel");
        gameRoomVo.Player.guildData.guild_logo = pkg2.GetField<Int32>("guildLogo");
        gameRoomVo.Player.isEquipping = pkg2.GetField<Boolean>("isEquipping");
        gameRoomVo.Player.VipLevel = (Int)pkg2.GetField<Int32>("vipLevel");
        gameRoomVo.Player.Level = (Int)pkg2.GetField<Int32>("level");
        gameRoomVo.Player.MembershipLevel = pkg2.GetField<Int32>("memShip");
        if (pkg2.HasField("nobleGrade", "DEFAULT"))
            gameRoomVo.Player.SvipGrade = pkg2.GetField<Int32>("nobleGrade");
        if (pkg2.HasField("nobleLevel", "DEFAULT"))
            gameRoomVo.Player.Sviplevel = pkg2.GetField<Int32>("nobleLevel");
        if (pkg2.HasField("qqVipInfo", "DEFAULT"))
            gameRoomVo.Player.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(pkg2.GetField<NetPacket>("qqVipInfo"));
        gameRoomVo.Player.integral = pkg2.GetField<int>("integral");
        if (pkg2.HasField("avatar", "DEFAULT"))
            gameRoomVo.Player.Avatar = pkg2.GetField<string>("avatar");
        if (pkg2.HasField("isRobot", "DEFAULT"))
            gameRoomVo.Player.IsRobot = (Boolean)(pkg2.GetField("isRobot") ?? false);
        if (pkg2.HasField("behaviorId", "DEFAULT"))
            gameRoomVo.Player.RobotId = (Int32)(pkg2.GetField("behaviorId") ?? 0);
        gameRoomVo.Player.Title = pkg2.GetField<String>("title");
        gameRoomVo.Player.titleGrade = pkg2.GetField<int>("titleGrade");
        gameRoomVo.Player.rankLogo = pkg2.GetField<Int32>("rankLogo");
        gameRoomVo.Player.ServerId = pkg2.GetField<Int32>("zoneid");
        gameRoomVo.Player.petId = pkg2.GetField<int>("petId");
        // Robots take the local player's ServerId in place of the packet's zoneid; this has to
        // follow the isRobot read.
        if (gameRoomVo.Player.IsRobot)
        {
            gameRoomVo.Player.ServerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
        }
        String appearString = pkg2.GetField<String>("appearString");
        // Clothes are applied only when the appearance string parses to exactly 21 entries;
        // otherwise Player keeps its current clothes.
        if (Utils.AnalyzeApearStringSuit(appearString, 1).Length == 21)
        {
            gameRoomVo.Player.SetPlayerClothes(Utils.AnalyzeApearStringSuit(appearString, ref gameRoomVo.Player.suitId, gameRoomVo.Player.Sex));
        }
        gameRoomVo.Player.isEquipping = pkg2.GetField<Boolean>("isEquipping");
    }
    #endregion


    #region 响应结算中勾选车标信息接收

    /// <summary>
    /// 响应结算时服务器发回勾选的车标数据
    /// </summary>
    /// <param name="pack"></param>
    public void OnReceiveCarLogoSettlement(NetPacket pack)
    {
        // All four fields are read before the subscriber check, then passed to the callback
        // unchanged.
        Int32 _selectCount = pack.GetField<Int32>("selectCount");

        Int32 _ownCarLogo = pack.GetField<Int32>("playerCarLogo");

        List<Int32> _selectedCarLogoList = pack.GetField<List<Int32>>("carLogos");

        List<string> _names = pack.GetField<List<String>>("playerNames");

        if (callbackReceiveSelectedCarLogos  != null)
        {
            callbackReceiveSelectedCarLogos(_selectCount, _ownCarLogo, _selectedCarLogoList, _names);
        }
    }
#endregion

    /// <summary>
    /// 服务器响应客户端勾选的卡片
    /// </summary>
    /// <param name="pack"></param>
    public void OnResponseSelectCarLogo(NetPacket pack)
    {
        // Forwards the server's result code for a logo selection to the view, if one is listening.
        Int32 _searchResult = pack.GetField<Int32>("rtCode");

        if (callbackResponseSelectCarLogos != null)
        {
            callbackResponseSelectCarLogos(_searchResult);
        }
    }

    /// <summary>
    /// 收到服务器推送的已拥有的车标列表
    /// </summary>
    /// <param name="pack"></param>
    public void OnReceiveCarLogoList( NetPacket pack )
    {
        // Three parallel lists; templateId sets the loop length, so count and getTime must have at
        // least as many entries.
        List<Int32> templateIdList = pack.GetField<List<Int32>>("templateId");
        List<Int32> countList = pack.GetField<List<Int32>>("count");
        List<Int32> getTimeList = pack.GetField<List<Int32>>("getTime");

        // This is a full replacement: both collections are emptied before the new data is added.
        ownCarLogoList.Clear();
        ownCarLogoDic.Clear();

        for (int i = 0; i < templateIdList.Count; ++i)
        {
            // Level, icon, quality and sort value are not in the packet and are copied from the
            // config entry for the template id.
            CarLogoItem logo = new CarLogoItem(templateIdList[i], countList[i], getTimeList[i]);

            CarLogoItemInfo _info =Singleton<CarLogoConfig>.instance.GetItemById(templateIdList[i]);

            logo.iconId = _info.iconId;

            logo.level = _info.logoLevel;

            logo.quality = _info.logoQuality;

            logo.sortValue = _info.sortValue;
            
            ownCarLogoList.Add(logo);

            // Dictionary.Add throws if the packet repeats a template id.
            ownCarLogoDic.Add(logo.id, logo);
        }
    }

    /// <summary>
    /// 收到拥有的车标更新数据
    /// </summary>
    /// <param name="pack"></param>
    public void OnReceiveCarLogoUpdate(NetPacket pack)
    {        
        // Updates or adds one owned logo.
        Int32 templateId = (Int32)pack.GetField("templateId");
        Int32 count = (Int32)pack.GetField("count");
        Int32 getTime = (Int32)pack.GetField("getTime");

        // 先查一下已有的里面是否有对应的车标
        CarLogoItem existLogo = ownCarLogoList.Find(logo => logo.id == templateId);

        // 如果有，那么更新数据
        if (existLogo != null)
        {
            // Changing the object in place also updates ownCarLogoDic, because both hold the same
            // instance. A count of 0 is stored as is and the entry stays in both collections.
            existLogo.count = count;
            existLogo.time = getTime;
        }
        else
        {
            // 如果没有，那么新建数据
            existLogo = new CarLogoItem(templateId, count, getTime);

            CarLogoItemInfo _info = Singleton<CarLogoConfig>.instance.GetItemById(templateId);

            existLogo.level = _info.logoLevel;
            existLogo.iconId = _info.iconId;
            existLogo.quality = _info.logoQuality;
            existLogo.sortValue = _info.sortValue;

            // New entries go into both collections so that CanCarLogoCompound sees them.
            ownCarLogoList.Add(existLogo);

            ownCarLogoDic.Add(existLogo.id, existLogo);
        }
    }

    #region 响应装备车标

    /// <summary>
    /// Forwards the equip result code to the view, if one is listening.
    /// </summary>
    public void OnResponseEquipCarLogo(NetPacket pack)
    {
        Int32 _responseCode = (Int32)pack.GetField("rtCode");

        if( callbackResponseEquipCarLogo!= null )
        {
            callbackResponseEquipCarLogo(_responseCode);
        }
    }

    #endregion

    #region 处理服务器返回的领取奖励状态


    /// <summary>
    /// 处理服务器返回的领取奖励状态的信息
    /// </summary>
    /// <param name="pack"></param>
    public void OnResponseDailyBoxStatusResult(NetPacket pack)
    {
        // All fields are read first and then assigned; the lists are kept by reference.
        List<Int32> _boxIds = pack.GetField<List<int>>("boxId");
        List<Int32> _status = pack.GetField<List<int>>("status");
        Int32 _curPoint = (Int32)pack.GetField("curPoint");
        Int32 _maxPoint = (Int32)pack.GetField("maxPoint");
        Int32 _openTime = (Int32)pack.GetField("openTime");
        Int32 _duration = (Int32)pack.GetField("duration");
        List<Int32> _weekDates = pack.GetField<List<int>>("weekDate");
        Int32 _isOpenDate = (Int32)pack.GetField("isOpenDate");
        Int32 _boxCount = (Int32)pack.GetField("boxCount");
        boxIds = _boxIds;
        status = _status;
        curPoint = _curPoint;
        maxPoint = _maxPoint;
        CopsStartTime = _openTime;
        CopsDuraton = _duration;
        isOpenDate = _isOpenDate;
        weekDates = _weekDates;
        gottenBoxCount = _boxCount;

        // Must run after weekDates is assigned, because GetOpenDateStringOfCops reads that field.
        stringOpenDates = GetOpenDateStringOfCops();

        if (callbackResponseDailyBoxStatusResult != null)
        {
            callbackResponseDailyBoxStatusResult();
        }
    }

    #endregion

    #region 处理服务器返回的领取奖励结果


    /// <summary>
    /// 处理服务器返回的领取奖励结果
    /// </summary>
    /// <param name="pack"></param>
    public void OnResponseGetDailyBoxResult(NetPacket pack)
    {
        // Code 0 shows the obtained items, code 1 shows a toast, and any other code shows nothing;
        // Loading.DismissSimple runs in every case.
        Int32 resultCode = pack.GetField<Int32>("rtCode");

        switch (resultCode)
        {
            case 0:
                {
                    Object tmpObtain = pack.GetField("itemList");

                    // The as cast gives null if itemList is not a List<NetPacket>.
                    List<NetPacket> obtain = tmpObtain as List<NetPacket>;

                    var itemData = new List<ObtainItemData>();
                    for (int i = 0; i < obtain.Count; i++)
                    {
                        Object templateId = obtain[i].GetField("templateId");
                        Object countObj = obtain[i].GetField("count");
                        Object validDate = obtain[i].GetField("validDate");

                        // Direct unboxing with (int) requires each field to be a boxed Int32.
                        var id = (int)templateId;
                        var count = (int)countObj;
                        var day = (int)validDate;


                        var perItem = new ObtainItemData();
                        perItem.nTemplateId = id;
                        perItem.nDays = day;
                        perItem.nCount = count;
                        itemData.Add(perItem);
                    }
                    WindowPriorityMessageQueue.SendItemObtainMessage(itemData, String.Empty);
                    break;
                }
            case 1:
                {
                    Toast.MakeText("BOX_CANNOT_OPEN", 2f, ToastMark.correct);
                    break;
                }
        }
        Loading.DismissSimple();
    }

    #endregion

    #region 处理服务器返回的领取奖励结果（新）

    /// <summary>
    /// Any code other than 1 reads itemList into ObtainItemData entries; code 1 leaves the list
    /// empty. The view receives both the code and the list.
    /// </summary>
    public void OnResponseCarLogoGetRewarResult(NetPacket pack)
    {
        Int32 resultCode = pack.GetField<Int32>("rtCode");
        List<Int32> _boxIds = new List<int>();
        List<NetPacket> obtain = new List<NetPacket>();
        List<ObtainItemData> itemData = new List<ObtainItemData>();
        if (resultCode != 1)
        {
            obtain = (List<NetPacket>)pack.GetField("itemList");
            for (int i = 0; i < obtain.Count; i++)
            {
                ObtainItemData perItem = new ObtainItemData();
                perItem.nTemplateId = obtain[i].GetField<Int32>("templateId");
                perItem.nCount = obtain[i].GetField<Int32>("count");
                perItem.nDays = obtain[i].GetField<Int32>("validDate");
                itemData.Add(perItem);
            }
        }
        if (callbackResponseCarLogoGetRewarResult != null)
        {
            callbackResponseCarLogoGetRewarResult(resultCode, itemData);
        }
    }

    #endregion

    #region 处理一键领取车标的结果


    /// <summary>
    /// Replaces the list of logos that can be claimed, then notifies the view.
    /// </summary>
    public void OnResponseCarLogoRewarResult(NetPacket pack)
    {
        List<Int32> _canRewardCarLogoList = pack.GetField<List<Int32>>("templateId");

        CanRewardCarLogoList = _canRewardCarLogoList;

        if( callbackResponseCarLogoRewarResult != null )
        {
            callbackResponseCarLogoRewarResult();
        }
    }

    #endregion

    #region 处理服务客户端发过来的战绩结果

    /// <summary>
    /// Builds the record list from three parallel lists, using the name list's length; timeStamp
    /// and rank must have at least that many entries.
    /// </summary>
    public void OnResponseCarLogoRecord(NetPacket pack)
    {
        List<Int32> _timeOfRecordList = pack.GetField<List<Int32>>("timeStamp");
        List<string> _nameList = pack.GetField<List<String>>("playerName");
        List<Int32> _rankList = pack.GetField<List<Int32>>("rank");

        List<CarLogoRecordVo> _showList = new List<CarLogoRecordVo>();

        for (int i = 0; i < _nameList.Count; ++i )
        {
             CarLogoRecordVo vo = new CarLogoRecordVo(_timeOfRecordList[i], _nameList[i], _rankList[i]);

            _showList.Add(vo);
        }

        // The new list is handed only to the callback; listRecord is not changed here.
        if (callbackResponseCarLogoRecord != null)
        {
            callbackResponseCarLogoRecord(_showList);
        }
    }

    #endregion
    #endregion
}
