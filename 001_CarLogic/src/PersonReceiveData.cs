/*
 * Turns server response packets about the local player and about other viewed players into stored
 * client state. Each public Response method reads named fields from a NetPacket and writes them
 * either into the shared PlayerData from Singleton<GlobalData> or into static fields of
 * PersonInfoData. It then raises the matching callback on PersonInfoAction.Instance so listeners
 * can refresh. Fields guarded by HasField or a null check are optional; all others are read
 * unconditionally. The private string helpers parse '|'-separated lists.
 */
using CarLogic;
using CarRaceGlobal;
using NetModule;

public class PersonReceiveData
{
    /// <summary>
    /// Shared instance, created on the first read of Instance.
    /// </summary>
    private static PersonReceiveData instance = null;

    public PersonReceiveData()
    {
    }

    public static PersonReceiveData Instance
    {
        get
        {
            // Created lazily on first access; the public constructor still lets callers build
            // separate instances.
            if (instance == null)
            {
                instance = new PersonReceiveData();
            }

            return instance;
        }
    }

    ///收到个人基本信息
    public void ResponsePersonBasicInfo(NetPacket pack)
    {
        // The live player record is edited in place, so a key missing from the packet keeps its
        // previous value.
        PlayerData mData = Singleton<GlobalData>.Instance.PlayerInfo;
        if (pack.HasField("guildOfficeLevel"))
        {
            mData.guildMemberData.office_level = pack.GetField<int>("guildOfficeLevel");
        }

        if (pack.HasField("hasRenamed"))
        {
            int hasRenamed = (int) pack.GetField("hasRenamed");
            // Any nonzero value counts as renamed, so 1 and 2 both give true.
            mData.hasRenamed = hasRenamed == 0 ? false : true;
        }

        if (pack.HasField("DUTm"))
        {
            int driverTime = pack.GetField<int>("DUTm");
            mData.DriverUpTime = driverTime;
        }

        if (pack.HasField("honor"))
        {
            int honor = pack.GetField<int>("honor");
            mData.Honor = honor;
        }

        // The name comes from stored player data, not from this packet, so the callback reports
        // whatever name is already held.
        string name = mData.PlayerName;

        if (PersonInfoAction.Instance.onReceiveChangeNickNameDone != null)
            PersonInfoAction.Instance.onReceiveChangeNickNameDone(name);
    }

    ///检测昵称
    public void ResponseCheckNickName(NetPacket pack)
    {
        // The result code is handed to the listener unchanged; what each code means is decided
        // there.
        int result = (int) pack.GetField("result");
        PersonInfoAction.Instance.onReceiveCheckNewName(result);
    }

    ///修改真实信息
    public void ResponseChangeSexAgeCity(NetPacket pack)
    {
        int result = (int) pack.GetField("result");

        if (PersonInfoAction.Instance.onReceiveSexAgeCity != null)
            PersonInfoAction.Instance.onReceiveSexAgeCity(result);
    }

    ///修改签名信息
    public void ResponseChangeSignature(NetPacket pack)
    {
        int result = (int) pack.GetField("result");

        if (PersonInfoAction.Instance.onReceiveSignature != null)
            PersonInfoAction.Instance.onReceiveSignature(result);
    }

    ///收到个人真实信息
    public void ResponsePersonTrueInfo(NetPacket pack)
    {
        // Only stores the local player's real info; no callback is raised, so readers must pull
        // these fields themselves.
        PersonInfoData.m_trueSex = (int) pack.GetField("sex");
        PersonInfoData.m_trueAge = (int) pack.GetField("age");
        PersonInfoData.m_trueCity = (string) pack.GetField("city");
        PersonInfoData.m_signature = (string) pack.GetField("signature");
    }

    ///收到其他角色基本信息
    public void ResponseOtherRoleBasicInfo(NetPacket pack)
    {
        // Fields read without a guard are expected in every packet. The guarded ones below keep
        // the values of the previously viewed player when absent, so stale data can remain.
        PersonInfoData.m_otherName = (string) pack.GetField("playerName");
        PersonInfoData.m_otherId = (int) pack.GetField("role_id");
        PersonInfoData.m_otherLevel = (int) pack.GetField("level");
        PersonInfoData.m_otherTitle = (string) pack.GetField("title");

        PersonInfoData.m_otherLicenseLevel = (int) pack.GetField("driverLevel");
        // The raw driver level is overwritten by its DriverLicenseData.CovertTo result, so
        // m_otherLicenseLevel holds the converted value, not the packet value.
        PersonInfoData.m_otherLicenseLevel = (int) DriverLicenseData.CovertTo(PersonInfoData.m_otherLicenseLevel);

        PersonInfoData.m_otherVip = (int) pack.GetField("vipLevel");
        PersonInfoData.m_otherGlamour = (int) pack.GetField("glamour");
        PersonInfoData.m_otherGuildName = (string) pack.GetField("guildName");
        PersonInfoData.m_otherOfficeLevel = (int) pack.GetField("guildOfficeLevel");
        PersonInfoData.m_otherGuideLogo = (int) pack.GetField("guildLogo");
        PersonInfoData.m_otherCurrCarId = (int) pack.GetField("currCarId");
        PersonInfoData.m_otherLicenseUpTime = (int) pack.GetField("driverUpTime");
        PersonInfoData.m_otherHonor = (int) pack.GetField("honor");

        PersonInfoData.m_otherMemberShip = (int) pack.GetField("memLevel");
        PersonInfoData.m_otherIntegral = (int) pack.GetField("integral");
        PersonInfoData.m_otherAchivement = (int) pack.GetField("achievement");
        PersonInfoData.m_otherReach = (int) pack.GetField("reach");

        PersonInfoData.m_otherRoleSex = (int) pack.GetField("sex");
        PersonInfoData.m_otherAvatar = pack.GetField<string>("avatar");
        PersonInfoData.m_otherQualifyRank = pack.GetField<int>("qualifyRank");

        if (pack.HasField("isFriend"))
        {
            PersonInfoData.m_otherIsFriend = pack.GetField<bool>("isFriend");
        }

        if (pack.HasField("beckoning"))
        {
            PersonInfoData.m_otherBeckoning = pack.GetField<int>("beckoning");
        }

        if (pack.HasField("zoneId"))
        {
            PersonInfoData.m_otherServerId = pack.GetField<int>("zoneId");
        }

        if (pack.HasField("status"))
        {
            PersonInfoData.m_otherStatus = pack.GetField<int>("status");
        }

        if (pack.HasField("popularity"))
        {
            PersonInfoData.m_otherPopularity = pack.GetField<int>("popularity");
        }

        if (pack.HasField("nobleGrade"))
        {
            PersonInfoData.m_otherSvipGrade = pack.GetField<int>("nobleGrade");
        }

        if (pack.HasField("nobleLevel"))
        {
            PersonInfoData.m_otherSviplevel = pack.GetField<int>("nobleLevel");
        }

        // Reads currCarId again, giving the same value already stored from the earlier read.
        PersonInfoData.m_otherCurrCarId = (int) pack.GetField("currCarId");
        PersonInfoData.m_otherAppear = (string) pack.GetField("appear");
        // Lover data is refreshed from this same packet, with false as the second argument.
        PersonInfoData.loverData.UpdateLoversData(pack, false);

        if (pack.HasField("carLogos"))
        {
            PersonInfoData.carLogoIdList = (System.Collections.Generic.List<int>) pack.GetField<System.Collections.Generic.List<int>>("carLogos");
        }

        if (pack.HasField("carHyun"))
        {
            PersonInfoData.carHyunList = (System.Collections.Generic.List<int>) pack.GetField<System.Collections.Generic.List<int>>("carHyun");
        }

        // These keys are tested by a null GetField result instead of HasField, so both a missing
        // key and a null value leave the old value.
        if (pack.GetField("fereVipLevel") != null)
        {
            PersonInfoData.m_otherFereVip = (int) pack.GetField("fereVipLevel");
        }

        if (pack.GetField("fereGlamour") != null)
        {
            PersonInfoData.m_otherFereGlamour = (int) pack.GetField("fereGlamour");
        }

        if (pack.GetField("fereCarId") != null)
        {
            PersonInfoData.m_otherFereCarID = (int) pack.GetField("fereCarId");
        }

        if (pack.HasField("fereCarHyun"))
        {
            PersonInfoData.fereCarHyunList = (System.Collections.Generic.List<int>) pack.GetField<System.Collections.Generic.List<int>>("fereCarHyun");
        }

        if (pack.GetField("loverDefaultAct") != null)
        {
            PersonInfoData.m_otherLoverDefaultAct = (int) pack.GetField("loverDefaultAct");
        }

        if (pack.GetField("FereLoverDefaultAct") != null)
        {
            PersonInfoData.m_otherFereLoverDefaultAct = (int) pack.GetField("FereLoverDefaultAct");
        }

        if (pack.HasField("petId"))
        {
            PersonInfoData.m_otherPetId = (int) pack.GetField("petId");
        }

        if (pack.HasField("ferePetId"))
        {
            PersonInfoData.m_otherFerePetId = (int) pack.GetField("ferePetId");
        }

        if (pack.HasField("chipList"))
        {
            var chipList = pack.GetField<System.Collections.Generic.List<NetPacket>>("chipList");
            // The skill table is emptied before refilling so it mirrors this packet only; when
            // chipList is absent the previous player's skills stay.
            PersonInfoData.m_otherSkill.Clear();
            for (int i = 0; i < chipList.Count; ++i)
            {
                int skillId = chipList[i].GetField<int>("chipId");
                int chipLevel = chipList[i].GetField<int>("chipLevel");
                PersonInfoData.m_otherSkill.Add(skillId, chipLevel);
                D.Log("skillid " + skillId + "  chipLevel " + chipLevel);
            }
        }

        // When the viewed profile is the local player, the reach value also updates the player's
        // own achievement total so both views agree.
        if (PersonInfoData.m_otherId == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
        {
            Singleton<GlobalData>.Instance.PlayerInfo.AchivementTotal = (int) pack.GetField("reach");
        }

        PersonInfoData.m_isRobot = (int) pack.GetField("isRobot");

        // Raised last, after every field is stored, so the listener sees the complete profile.
        if (PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo != null)
            PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo();
    }

    ///收到其他角色真实信息
    public void ResponseOtherRoleRealInfo(NetPacket pack)
    {
        // Real info goes into fields separate from the basic-info ones, for example m_otherSex
        // here versus m_otherRoleSex.
        PersonInfoData.m_otherSex = (int) pack.GetField("sex");
        PersonInfoData.m_otherAge = (int) pack.GetField("age");
        PersonInfoData.m_otherCity = (string) pack.GetField("city");
        PersonInfoData.m_otherBirthy = (string) pack.GetField("birthday");
        PersonInfoData.m_otherSignature = (string) pack.GetField("signature");

        if (PersonInfoAction.Instance.onReceiveOtherRoleRealInfo != null)
            PersonInfoAction.Instance.onReceiveOtherRoleRealInfo();
    }

    ///收到续租
    public void ResponseRenewCar(NetPacket pack)
    {
        // The -100 start value is replaced right away by the packet value.
        int shopItemId = -100;

        shopItemId = (int) pack.GetField("shopItemId");

        PersonInfoAction.Instance.onReceiveRenewCar(shopItemId);
    }

    ///收到使用钥匙卡
    public void ResponseBuffUseItem(NetPacket pack)
    {
        // Upserts one buff: an entry with the same buffType is replaced, otherwise the buff is
        // appended. For example, with types [1, 3], a packet of type 3 replaces index 1, while
        // type 5 is added as a third entry.
        int buffType = (int) pack.GetField("buff_type");
        int buffDeadTime = (int) pack.GetField("deadline");

        // Stays true while no existing entry of the same type has been found, which triggers the
        // append.
        bool isError = true;

        BuffVo buff = new BuffVo();
        buff.buffType = buffType;
        buff.buffDeadline = buffDeadTime;

        PlayerData plyData = Singleton<GlobalData>.Instance.PlayerInfo;

        int unitCount = plyData.buffList.Count;

        // An empty list takes the same append path that a failed search reaches.
        if (unitCount == 0)
        {
            plyData.buffList.Add(buff);
        }
        else
        {
            for (int i = 0; i < unitCount; ++i)
            {
                if (plyData.buffList[i].buffType == buff.buffType)
                {
                    plyData.buffList[i] = buff;
                    isError = false;
                    break;
                }
            }

            if (isError)
            {
                plyData.buffList.Add(buff);
            }
        }

        if (PersonInfoAction.Instance.onReceiveBuffUseItem != null)
            PersonInfoAction.Instance.onReceiveBuffUseItem();
    }

    /// <summary>
    /// True only when the template id is a key of LbodyConfig's defines.
    /// </summary>
    private bool checkItemIsLbody(int _templateId)
    {
        bool isBool = false;

        if (LbodyConfig.GetInstance().m_Defines.ContainsKey(_templateId))
        {
            isBool = true;
        }

        return isBool;
    }

    /// <summary>
    /// Splits on '|' and parses each piece, so "3|7|12" gives {3, 7, 12}. int.Parse throws
    /// FormatException on a non-numeric piece, including the empty piece from an empty string or a
    /// trailing '|'.
    /// </summary>
    private int[] StringToIntArray(string info)
    {
        string[] sArray = info.Split('|');
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

        foreach (string buyedstr in sArray)
        {
            list.Add(int.Parse(buyedstr));
        }

        int[] buyList = list.ToArray();
        return buyList;
    }

    /// <summary>
    /// Only the exact piece "1" maps to true, so "1|0|2" gives {true, false, false}.
    /// </summary>
    private bool[] StringToBoolArray(string info)
    {
        string[] sArray = info.Split('|');
        System.Collections.Generic.List<bool> list = new System.Collections.Generic.List<bool>();

        foreach (string buyedstr in sArray)
        {
            if (buyedstr == "1")
            {
                list.Add(true);
            }
            else
            {
                list.Add(false);
            }
        }

        bool[] buyList = list.ToArray();
        return buyList;
    }

    private string[] SetLoverClothes(string appearStr, int sex)
    {
        string[] loverClothes = new string[21];
        // Replaces the 21-slot array with the parsed suit for the given sex.
        loverClothes = Utils.AnalyzeApearStringSuit(appearStr, sex);
        // Passed by ref so IdentityClothes can adjust the entries or swap the array before it is
        // returned.
        ChangeClothesLogic.IdentityClothes(ref loverClothes);
        return loverClothes;
    }

    public void ClearActions()
    {
        // The callbacks raised by every handler above live on PersonInfoAction, so clearing
        // happens there.
        PersonInfoAction.Instance.ClearActions();
    }
}
