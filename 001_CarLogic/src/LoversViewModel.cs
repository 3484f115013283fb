/*
 * Holds the client-side state of the lovers feature and fills it from server packets. Plain data
 * classes carry one partner (LoverData), the lovers-space screen (LoverSpaceInfo), a giftable
 * ring, one ring record and one friend entry. LoversViewModel, a singleton, reads each packet
 * field by field, and list fields arrive as parallel lists that are read by a shared index. Most
 * Response methods parse only when their UI callback is set and pass the parsed values to it. The
 * Receive methods build a LoversGloablShowData and send it through CreateLoversGlobalShow to
 * SceneLovers, which decides whether the global popup may appear.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 服务器返回的每个情侣的信息
/// </summary>
public class LoverData
{
    public int playerId = -1;
    public int carId = -1;
    /// <summary>
    /// Five zero slots by default, but the constructor replaces this with the caller's list
    /// reference, so the packet decides the real length or leaves it null.
    /// </summary>
    public List<int> carParts = new List<int>() { 0, 0, 0, 0, 0 };
    public int sex = -1;
    public int petId = -1;
    public string avatarStr = string.Empty;
    public string name = string.Empty;
    public string clothes = "|||||||||||||||||||||";
    public FriendState state;

    //玩家信息,名字 ,头像,国家,
    //车car的型号,颜色,座椅
    //动物形象(服装等级	服装ID)

    public LoverData(int _playerId, int _carId, List<int> _carParts,
                     int _sex, int _petId, string _name, string _clothes, string avatar, FriendState _state)
    {
        playerId = _playerId;
        carId = _carId;
        // Assigning a List copies the reference, not the contents, so later changes the caller
        // makes to the list also show up here.
        carParts = _carParts;
        sex = _sex;
        petId = _petId;
        name = _name;
        clothes = _clothes;
        avatarStr = avatar;
        state = _state;
    }
}

/// <summary>
/// 情侣空间界面的信息
/// </summary>
public class LoverSpaceInfo
{
    /// <summary>
    /// 是否为主人(给戒指的人为主人) 
    /// </summary>
    public bool isMaster;

    /// <summary>
    /// 是否已经有情侣
    /// </summary>
    public bool hasLover;

    /// <summary>
    /// 结婚天数/爱情值
    /// </summary>
    public int loverDegree;

    /// <summary>
    /// 初始动作类型
    /// </summary>
    public int loverDefaultActId;

    /// <summary>
    /// 动作集合
    /// 0 拥抱
    /// 1 接吻
    /// 2 叉腰
    /// 3 hearts
    /// 4 love
    /// 5 kiss
    /// 6 漱口
    /// 7 sit
    /// 8 hug
    /// 9 lonely
    /// </summary>
    public List<int> loverActIds;

    /// <summary>
    /// 场景id集合
    /// 0 studio
    /// 1 church
    /// 2 sea
    /// </summary>
    public List<int> loverThemeIds = new List<int>(3)
                                     {
                                             101,
                                             102,
                                             103
                                     };

    /// <summary>
    /// 情侣信息集合 固定两个
    /// </summary>
    public List<LoverData> loverDatas = new List<LoverData>(2);


    /// <summary>
    /// 如果是男的,在loverDatas里,index为0
    /// </summary>
    public int carIdMaster = -1;
    /// <summary>
    /// These per-partner fields are filled only by the eight-argument constructor. The full
    /// constructor leaves them at these defaults and keeps partner details in loverDatas instead.
    /// </summary>
    public int carIdLover = -1;
    public int sexMaster = -1;
    public int sexLover = -1;
    public string clothesStrMaster = "|||||||||||||||||||||";
    public string clothesStrLover = "|||||||||||||||||||||";
    public string nameMaster = "主人";
    public string nameLover = "情侣";


    /// <summary>
    /// Leaves loverDatas empty and loverActIds null, so IsSameSex cannot be called until a full
    /// constructor has filled the pair.
    /// </summary>
    public LoverSpaceInfo()
    {
    }

    /// <summary>
    /// 建立自己和情侣的关系后，返回的信息初始化界面数据(临时)
    /// </summary>
    public LoverSpaceInfo(bool _isMaster, bool _hasLover, int _carIdMaster, int _carIdLover,
                          int _sexMaster, int _sexLover, string _clothesMaster, string _clothesLover)
    {
        isMaster = _isMaster;
        hasLover = _hasLover;
        carIdMaster = _carIdMaster;
        carIdLover = _carIdLover;
        sexMaster = _sexMaster;
        sexLover = _sexLover;
        clothesStrMaster = _clothesMaster;
        clothesStrLover = _clothesLover;
    }

    /// <summary>
    /// 建立自己和情侣的关系后，返回的信息初始化界面数据，完整
    /// </summary>
    public LoverSpaceInfo(bool _isMaster, bool _hasLover, int degree, int defaultActId,
                          List<int> actIds, List<int> themeIds, LoverData dataMaster, LoverData dataLover)
    {
        loverDegree = degree;
        loverDefaultActId = defaultActId;
        loverActIds = actIds;
        // Replaces the default 101–103 list with the caller's list. ResponseSpaceInfo always
        // passes a fresh 101–103 list, so the screen ends up with the same three ids.
        loverThemeIds = themeIds;

        isMaster = _isMaster;
        hasLover = _hasLover;
        // Called last so loverDatas is rebuilt from the two partners after the scalar fields are
        // set. Both partners must be non-null because their sex fields are read.
        UpdateLoverData(dataMaster, dataLover);
    }

    /// <summary>
    /// Orders the pair in loverDatas. The master goes first when both sexes match or when the
    /// master's sex is 2; otherwise the lover goes first. For example, master sex 1 and lover sex 2
    /// gives [lover, master], while master sex 2 and lover sex 1 gives [master, lover].
    /// </summary>
    private void UpdateLoverData(LoverData dataMaster, LoverData dataLover)
    {
        // Clearing first keeps the list at exactly two entries even if it already held partners.
        loverDatas.Clear();
        if (dataMaster.sex == dataLover.sex)
        {
            loverDatas.Add(dataMaster);
            loverDatas.Add(dataLover);
        }
        else if (dataMaster.sex == 2)
        {
            loverDatas.Add(dataMaster);
            loverDatas.Add(dataLover);
        }
        else
        {
            loverDatas.Add(dataLover);
            loverDatas.Add(dataMaster);
        }
    }

    public bool IsSameSex()
    {
        // Needs both index 0 and index 1 to exist, which holds only after UpdateLoverData has run.
        return loverDatas[0].sex == loverDatas[1].sex;
    }
}

/// <summary>
/// 赠送戒指列表界面的data
/// </summary>
public class RingInfo
{
    public int id = -1;
    public int count = -1;
    public bool hasOwn;
    public bool overHead;
    public int rarity = -1;

    /// <summary>
    /// overHead and rarity are optional, so a caller that passes only id, count and ownership gets
    /// false and -1.
    /// </summary>
    public RingInfo(int _id, int _count, bool _hasOwn, bool _overHead = false, int _rarity = -1)
    {
        id = _id;
        count = _count;
        hasOwn = _hasOwn;
        overHead = _overHead;
        rarity = _rarity;
    } 
}

/// <summary>
/// 戒指记录界面，每条记录
/// </summary>
public class RecordInfo
{
    // 自己送给对方
    // 对方送给自己
    public RecordType type;
    public int time = -1;
    public int sendId = -1;
    public string loverName = string.Empty;
    public string ringName = string.Empty;
    public int ringId = -1;

    public RecordInfo(string _loverName, int _ringId, RecordType _type, int _time, int _sendId)
    {
        loverName = _loverName;
        ringId = _ringId;
        type = _type;
        time = _time;
        sendId = _sendId;

        // The ring id must have an item template entry, because the name is read straight from the
        // lookup result without a null check.
        var itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(_ringId);
        ringName = itemInfo.m_itemName;
    }

    public string RecordDes(string strFormat)
    {
        string des = string.Empty;
        // time counts seconds from the Unix epoch in UTC. For example, time 3600 gives 01:00 UTC
        // on 1/1/1970, and this is then shifted into the device's local zone.
        System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc); //定义一个foo表示开始时间：一般用1970年1月1日的UTC时间
        DateTime toBeConverted = startTime.AddSeconds(time).ToLocalTime(); //添加本地时区时间
        // Minutes are always written as 00, so the record shows only the hour. In a .NET custom
        // format the '/' is the current culture's date separator.
        string timeStr = toBeConverted.ToString("M/d/yyyy HH:00");

        // strFormat takes the time as {0}, the lover name as {1} and the ring name as {2}.
        string str = string.Format(strFormat, timeStr, loverName, ringName);
        des = str;
        return des;
    }
}

public class FrinendInfo
{
    public int id;
    public int level;
    public int sex;
    public int rankLogo;
    public int vip;
    public int memLevel;
    public int friendDegree;
    public string name = "好友茱莉亚";
    public string guildName = "好友茱莉亚";
    public int zoneId = -1;
    public string avatarStr = string.Empty;
    public FriendState state = FriendState.Unknow;

    public FrinendInfo()
    {
    }

    // 0 离线, 1 在线, 2 游戏中, 4 已有情侣, 3 订婚中, 10 等级不够
    public FrinendInfo(int id, int _zoneId, string name, string avatar, int level,
                       int sex, int logo, int vip, int memLevel, int friendDegree, FriendState state)
    {
        this.id = id;
        this.zoneId = _zoneId;
        this.name = name;
        this.avatarStr = avatar;
        this.level = level;
        this.sex = sex;
        this.vip = vip;
        this.rankLogo = logo;
        this.memLevel = memLevel;
        this.friendDegree = friendDegree;
        this.state = state;
    }

    /// <summary>
    /// Only the 在线 state allows courtship. Every other state, including 游戏中 and Unknow, returns
    /// false.
    /// </summary>
    public bool CanCourtship()
    {
        if (state == FriendState.在线)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for memLevel 0 or any value other than 1 and 2, so callers must handle a
    /// missing icon.
    /// </summary>
    public string GetMemberShipIconName()
    {
        switch (memLevel)
        {
            case 1:// 会员
                return "HotScene_huiyuanicon_Background_Normal";
            case 2:// 高级会员
                return "HotScene_gaojihuiyuanicon_Background_Normal";
            default: // 0 or others
                return null;
        }
    }

    /// <summary>
    /// Maps each state to a rank number, with 在线 lowest at 1, then 游戏中 2, 订婚中 3, 离线 4 and 已有情侣 5.
    /// Unknown states rank from 10 upward.
    /// </summary>
    public int StateWeight()
    {
        int weight = 0;
        switch (state)
        {
            case FriendState.Unknow:
                weight = 12;
                break;

            case FriendState.未知:
                weight = 11;
                break;

            case FriendState.离线:
                weight = 4;
                break;

            case FriendState.在线:
                weight = 1;
                break;

            case FriendState.游戏中:
                weight = 2;
                break;

            case FriendState.已有情侣:
                weight = 5;
                break;

            case FriendState.订婚中:
                weight = 3;
                break;

            case FriendState.等级不够:
                weight = 10;
                break;

            // Any state value cast from the server that matches none of the named cases gets 21,
            // above every listed state.
            default:
                weight = 21;
                break;
        }
        return weight;
    }
}

public class LoversViewModel : Singleton<LoversViewModel>, IInit
{
    /// <summary>
    /// Replaced as a whole object by each accepted space-info response, never updated in place.
    /// </summary>
    public LoverSpaceInfo info = new LoverSpaceInfo();
    /// <summary>
    /// Set by ResponseFriendList and cleared when a courtship answer arrives, whether accepted or
    /// refused, or when ResetCountTime runs.
    /// </summary>
    public bool isWaittingCourtshipAnswer = false;
    public bool IsOpenCrossServer = false;

    public LoversViewModel()
    {

    }

    public void Init() { }

    public Action callbackResponseSpaceInfo;
    public void ResponseSpaceInfo(NetModule.NetPacket pack)
    {
        Loading.DismissSimple();
        // rtCode 0 and 9 are both treated as success. Any other code shows the server message and
        // returns, so info keeps its previous value and no scene is pushed.
        Int32 rtCode = (Int32)pack.GetField("rtCode");
        if (rtCode != 0 && rtCode != 9)
        {
            Toast.MakeText(pack.GetField<string>("msg"), 2, ToastMark.correct);
            return;
        }
        // The server sends 0 for true here, so a value of 1 or anything non-zero gives false.
        bool isMaster = (int)pack.GetField("isMaster") == 0 ? true : false; //标志,0是自己
        bool hasLover = (int)pack.GetField("hasLover") == 0 ? true : false;
        int loverDegree = pack.GetField<int>("loverDegree");
        List<int> loverActIds = pack.GetField<List<int>>("loverActIds");
        // The theme ids are fixed on the client; the packet carries no theme field.
        List<int> loverThemeIds = new List<int>() { 101, 102, 103 };
        int defualtActId = pack.GetField<int>("defaultActId");
        // A default of 0 falls back to the first unlocked action. For example, defaultActId 0 with
        // loverActIds [5, 7] gives 5, and an empty or null list keeps 0.
        if (defualtActId == 0 && loverActIds != null && loverActIds.Count > 0)
            defualtActId = loverActIds[0];

        /// 玩家信息相关
        int pIdMaster = pack.GetField<int>("playerIdMaster");
        int carIdMaster = pack.GetField<int>("carIdMaster");
        int sexMaster = pack.GetField<int>("sexMaster");
        int petIdMaster = pack.GetField<int>("petIdMaster");
        string nameMaster = pack.GetField<string>("NameMaster");
        string clothesMaster = pack.GetField<string>("clothesMaster");
        int stateMaster = pack.GetField<int>("stateMaster");
        string avatarMaster = pack.GetField<string>("avatarMaster");
        List<int> carPartsMaster = pack.GetField<List<int>>("carPartsMaster");
        // The raw int state is cast straight to FriendState, so a value with no named member still
        // passes through as a number.
        LoverData dataMaster = new LoverData(pIdMaster, carIdMaster, carPartsMaster, sexMaster, petIdMaster, nameMaster, clothesMaster, avatarMaster, (FriendState) stateMaster);

        int pIdLover = pack.GetField<int>("playerIdLover");
        int carIdLover = pack.GetField<int>("carIdLover");
        int sexLover = pack.GetField<int>("sexLover");
        int petIdLover = pack.GetField<int>("petIdLover");
        string nameLover = pack.GetField<string>("NameLover");
        string clothesLover = pack.GetField<string>("clothesLover");
        int stateLover = pack.GetField<int>("stateLover");
        string avatarLover = pack.GetField<string>("avatarLover");
        List<int> carPartsLover = pack.GetField<List<int>>("carPartsLover");
        LoverData dataLover = new LoverData(pIdLover, carIdLover, carPartsLover, sexLover, petIdLover, nameLover, clothesLover, avatarLover, (FriendState) stateLover);

        // Built before the isPush check so that both the callback and the pushed scene see the new
        // data.
        info = new LoverSpaceInfo(isMaster, hasLover, loverDegree, defualtActId, loverActIds, loverThemeIds, dataMaster, dataLover);

        // isPush 1 means the lovers screen just refreshes through the callback. Any other value
        // opens the Lovers scene through AutoPush.
        var isPush = pack.GetField<int>("isPush");
        if (isPush == 1)
        {
            if (callbackResponseSpaceInfo != null)
                callbackResponseSpaceInfo();
        }
        else
        {
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Lovers, 0, false);
        }
    }

    //=========================================

    public Action<int, int, string, string> callbackResponseCourtship;
    public void ResponseCourtship(NetModule.NetPacket pack)
    {
        // With no subscriber the packet is ignored entirely, and none of its fields are read.
        if (callbackResponseCourtship != null)
        {
            int rtCode = (int)pack.GetField("rtCode");
            int countTime = (int)pack.GetField("countTime");
            string name = (string)pack.GetField("playerName");
            string str = (string)pack.GetField("msg");
            callbackResponseCourtship(rtCode, countTime, name, str);
        }
    }

    public Action<int, string, string> callbackResponseBreakUp;
    public void ResponseBreakUp(NetModule.NetPacket pack)
    {
        if (callbackResponseBreakUp != null)
        {
            int rtCode = (int)pack.GetField("rtCode");
            string name = (string)pack.GetField("loverName");
            string str = (string)pack.GetField("msg");
            callbackResponseBreakUp(rtCode, name, str);
        }
    }

    public Action<int, string, string> callbackResponseGiveRing;
    public void ResponseGiveRing(NetModule.NetPacket pack)
    {
        if (callbackResponseGiveRing != null)
        {
            int rtCode = (int)pack.GetField("rtCode");
            string name = (string)pack.GetField("loverName");
            string ringName = (string)pack.GetField("ringName");
            callbackResponseGiveRing(rtCode, name, ringName);
        }
    }

    public Action callbackResponseRingList;
    public void ResponseRingList(NetModule.NetPacket pack)
    {
        // Reads nothing from the packet; the subscriber is only told that the ring list response
        // arrived.
        if (callbackResponseRingList != null)
        {
            callbackResponseRingList();
        }
    }

    // 情侣空间 - 他送数据
    public Action<int, List<RecordInfo>> callbackResponseRecordList;
    public void ResponseRecordList(NetModule.NetPacket pack)
    {
        if (callbackResponseRecordList != null)
        {
            int rtCode = (int)pack.GetField("rtCode");
            var infos = new List<RecordInfo>();
            // On a non-zero rtCode no fields are read, and the callback still receives an empty
            // list together with that code.
            if (rtCode == 0)
            {
                var nameList = pack.GetField<List<string>>("loverName");   // string
                var sendNameList = pack.GetField<List<string>>("sendName");// string
                var typeList = pack.GetField<List<int>>("recordType");   // int
                var ringIds = pack.GetField<List<int>>("ringId");        // int
                var sendIds = pack.GetField<List<int>>("sendId");        // int
                var tmList = pack.GetField<List<int>>("tm");          // int

                // ringIds sets the count, so every other list must be at least as long, or
                // indexing past its end throws.
                for (int i = 0; i < ringIds.Count; i++)
                {
                    var info = new RecordInfo(nameList[i], ringIds[i], (RecordType)typeList[i], tmList[i], sendIds[i]);
                    infos.Add(info);
                }
            }
            //排序
            infos.Sort(delegate (RecordInfo info1, RecordInfo info2)
               {
                   // Sorts by descending time so the newest record comes first. For example, times
                   // 100 and 200 produce the order 200, 100.
                   return info2.time - info1.time;
               });
            callbackResponseRecordList(rtCode, infos);
        }
    }

    public Action<int, int, int, List<FrinendInfo>> callbackResponseFriendList;
    public void ResponseFriendList(NetModule.NetPacket pack)
    {
        // These two flags are updated even when no UI is listening. Only loveStatus 4 clears the
        // waiting flag; every other status sets it.
        int loveStatus = (int)pack.GetField("loveStatus");
        IsOpenCrossServer = pack.GetField<int>("crossLoverOn") == 1;
        isWaittingCourtshipAnswer = loveStatus == 4 ? false : true;

        if (callbackResponseFriendList != null)
        {
            int friendCount = (int)pack.GetField("friendCount");
            int friendNum = (int)pack.GetField("friendNum");
            int friendMax = (int)pack.GetField("friendMax");
            var ids = pack.GetField<List<int>>("friendIds");
            var levels = pack.GetField<List<int>>("levels");
            var sexs = pack.GetField<List<int>>("sexs");
            var rankLogos = pack.GetField<List<int>>("rankLogos");
            var vips = pack.GetField<List<int>>("vips");
            var memLevels = pack.GetField<List<int>>("memLevels");
            var friendDegree = pack.GetField<List<int>>("friendDegree");
            var status = pack.GetField<List<int>>("status");
            var names = pack.GetField<List<string>>("friendNames");
            var guildNames = pack.GetField<List<string>>("guildNames");
            var avatarStrs = pack.GetField<List<string>>("avatars");
            var zoomIds = pack.GetField<List<int>>("zoneIds");
            var infos = new List<FrinendInfo>();
            // Builds one FrinendInfo per entry in friendIds, taking the same index from each
            // parallel list, so all of them must be at least as long as ids.
            for (int i = 0; i < ids.Count; i++)
            {
                var info = new FrinendInfo(ids[i], zoomIds[i], names[i], avatarStrs[i], levels[i], sexs[i],
                                           rankLogos[i], vips[i], memLevels[i], friendDegree[i], (FriendState) status[i]);
                infos.Add(info);
            }

            callbackResponseFriendList(friendCount, friendNum, friendMax, infos);
        }
    }

    // 定时器回调
    private void ResetCountTime()
    {
        // Acts as a timeout. It logs, clears the waiting flag, and then stops the repeating call
        // that points back to this method.
        D.LogError("============= should not happen, it means server not response courtshipRequest");
        Singleton<LoversViewModel>.Instance.isWaittingCourtshipAnswer = false;
        Singleton<GlobalDelegate>.instance.View.StopCallFunc(ResetCountTime);
    }


    public void OnReceiveSuperRingShowEvent(ChatSpeakerMsgDefine msg)
    {
        // Sets the show type to SuperRingShow, which the constructor used here does not take as an
        // argument.
        Func<LoversGloablShowData> createShowData = () =>
        {
            var showData = new LoversGloablShowData(msg.customMsg, msg.ringId, msg.toPlayerId);
            showData.showType = LoversGlobalShowType.SuperRingShow;
            return showData;
        };

        CreateLoversGlobalShow(createShowData());
    }

    public void OnReceiveSuperRingCloseEvent()
    {
        SceneLovers.CloseSuperRingView();
    }

    /// <summary>
    /// 收到被人邀婚3
    /// </summary>
    public void ReceiveCourtShip(NetModule.NetPacket pack)
    {
        var countDown = (int)pack.GetField("countDown");
        var name = (string)pack.GetField("playerName");
        var ringId = (int)pack.GetField("ringId");
        var startTime = pack.GetField<int>("time");
        var msg = (string)pack.GetField("customMsg");
        D.Log("=== globalLovers, startTime = " + startTime);

        LoversGloablShowData showData = new LoversGloablShowData(LoversGlobalShowType.ReceiveCourtShip, name, ringId, countDown, startTime, msg);
        CreateLoversGlobalShow(showData);
    }

    /// <summary>
    /// 收到情侣送你的戒指10
    /// </summary>
    public void ReceiveRingGift(NetModule.NetPacket pack)
    {
        var name = (string)pack.GetField("loverName");
        var ringId = (int)pack.GetField("ringId");
        LoversGloablShowData showData = new LoversGloablShowData(LoversGlobalShowType.ReceiveRingGift, name, ringId);
        CreateLoversGlobalShow(showData);
    }

    /// <summary>
    /// 对方和我解除情侣关系11
    /// </summary>
    public void ReceiveBreakUp(NetModule.NetPacket pack)
    {
        var name = (string)pack.GetField("loverName");
        // The subscriber is notified before the scene check, so the lovers screen can react even
        // when the global popup is blocked.
        if (callbackReceiveBreakUp != null)
            callbackReceiveBreakUp();
        // This early return repeats the check inside CreateLoversGlobalShow, so the popup data is
        // not even built when showing is blocked.
        if (!SceneLovers.CanGlobalShowLoversView())
        {
            return;
        }
        LoversGloablShowData showData = new LoversGloablShowData(LoversGlobalShowType.ReceiveBreakUp, name);
        CreateLoversGlobalShow(showData);
    }

    /// <summary>
    /// 收婚动结果 接受了被结婚6
    /// </summary>
    public void ReceiveOwnLover(NetModule.NetPacket pack)
    {
        var name = (string)pack.GetField("playerName");
        // The flag is cleared before the callback so the subscriber already sees that no answer is
        // pending.
        isWaittingCourtshipAnswer = false;
        if (callbackReceiveOwnLover != null)
            callbackReceiveOwnLover(name);
        LoversGloablShowData showData = new LoversGloablShowData(LoversGlobalShowType.ReceiveOwnLover, name);
        CreateLoversGlobalShow(showData);
    }

    /// <summary>
    /// 收婚动结果 被拒绝了被结婚7
    /// </summary>
    public void ReceiveLoverRefuse(NetModule.NetPacket pack)
    {
        var name = (string)pack.GetField("playerName");
        isWaittingCourtshipAnswer = false;
        if (callbackReceiveRefuses != null)
            callbackReceiveRefuses(name);
        LoversGloablShowData showData = new LoversGloablShowData(LoversGlobalShowType.ReceiveLoverRefuse, name);
        CreateLoversGlobalShow(showData);
    }

    public Action<string> callbackReceiveRefuses;
    public Action<string> callbackReceiveOwnLover;
    public Action<int, string> callbackReceiveCourtShip;
    public Action callbackReceiveRingGift;
    public Action callbackReceiveBreakUp;

    private void CreateLoversGlobalShow(LoversGloablShowData data)
    {
        // Every global popup passes through this gate. When it is blocked, the data is dropped and
        // not queued.
        if (!SceneLovers.CanGlobalShowLoversView())
        {
            return;
        }
        // The data goes into the static field before the show call, because LoverGlobalShow takes
        // no argument and reads nothing else.
        SceneLovers.loversGlobalData = data;
        SceneLovers.LoverGlobalShow();
    }
}
