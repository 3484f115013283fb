/*
 * Answers privilege questions for the player by first picking a platform with GetPf. GetPf yields
 * Blue only when, in the SDK environment, the name check fails for "qzone" and passes for
 * "qqgame"; every other case gives Yellow. Each check (has, year, high, level) reads that
 * platform's fields, and the year, high and level checks give false or 0 unless the basic
 * membership flag is 1. The parameterless overloads read the player info held by the GlobalData
 * singleton. The others take a QQPrivilegesPlayerInfo built from a packet by GetVipInfo or from a
 * string array by stringToInfo. The remaining methods map a level to an icon sprite name and open
 * membership or purchase pages using GameId.
 */
using NetModule;
using UnityEngine;
/**
 * 类名：QQPrivilegesTools
 * 描述：QQ特权工具类
 */
public class QQPrivilegesTools : MonoBehaviour
{
    /**
     * 获取vip信息将信息转换为对象
     */
    public static QQPrivilegesPlayerInfo GetVipInfo(NetPacket pack)
    {
        // All eight fields are read regardless of platform, unlike stringToInfo, which fills only
        // the current platform's four.
        QQPrivilegesPlayerInfo vipInfo = new QQPrivilegesPlayerInfo();
        vipInfo.isYellowVip = pack.GetField<int>("isYellowVip");
        vipInfo.isYellowYearVip = pack.GetField<int>("isYellowYearVip");
        vipInfo.yellowVipLevel = pack.GetField<int>("yellowVipLevel");
        vipInfo.isYellowHighVip = pack.GetField<int>("isYellowHighVip");
        vipInfo.isBlueVip = pack.GetField<int>("isBlueVip");
        vipInfo.isBlueYearVip = pack.GetField<int>("isBlueYearVip");
        vipInfo.blueVipLevel = pack.GetField<int>("blueVipLevel");
        vipInfo.isBlueHighVip = pack.GetField<int>("isBlueHighVip");
        return vipInfo;
    }

    public static QqPrivilegesType GetPf()
    {
        if (EnvUtil.IsSdk())
        {
            // "qzone" is tested first, so if both names matched the result would be Yellow; an SDK
            // reporting neither name also falls back to Yellow.
            if (WebGlSdk.Instance.CheakSdkName("qzone"))
                return QqPrivilegesType.Yellow;
            else if (WebGlSdk.Instance.CheakSdkName("qqgame"))
                return QqPrivilegesType.Blue;
            else
                return QqPrivilegesType.Yellow;
        }

        return QqPrivilegesType.Yellow;
    }

    public static string GetPfString()
    {
        // Each value GetPf returns has a case here; the empty string at the end is only a default
        // for other enum values.
        switch (GetPf())
        {
            case QqPrivilegesType.Yellow:
                return Singleton<UIText>.Instance.GetTextValue("黄钻");
            case QqPrivilegesType.Blue:
                return Singleton<UIText>.Instance.GetTextValue("蓝钻");
        }

        return string.Empty;
    }
    /**
     * 当前用户是否拥有特权
     */
    public static bool IsHasPrivileges()
    {
        // PlayerInfo and its QqPrivilegesPlayerInfo are dereferenced directly, so they must
        // already be set; the same holds for the other parameterless overloads.
        return IsHasPrivileges(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.QqPrivilegesPlayerInfo);
    }

    public static bool IsHasPrivileges(QQPrivilegesPlayerInfo qqPrivilegesInfo)
    {
        bool isHasPrivileges = false;

        QqPrivilegesType pft = GetPf();

        switch (pft)
        {
            case QqPrivilegesType.Yellow:
                // Membership counts only when the flag is exactly 1; 0 or any other value means no
                // privilege.
                isHasPrivileges = qqPrivilegesInfo.isYellowVip == 1;
                break;
            case QqPrivilegesType.Blue:
                isHasPrivileges = qqPrivilegesInfo.isBlueVip == 1;
                break;
        }

        return isHasPrivileges;
    }
    /**
     * 当前用户是不是年费用户
     */
    public static bool IsYearPrivileges()
    {
        return IsYearPrivileges(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.QqPrivilegesPlayerInfo);
    }
    public static bool IsYearPrivileges(QQPrivilegesPlayerInfo qqPrivilegesInfo)
    {
        bool isYearPrivileges = false;

        // A year flag is ignored without base membership: on Yellow, isYellowVip 0 with
        // isYellowYearVip 1 gives false.
        if (IsHasPrivileges(qqPrivilegesInfo))
        {
            QqPrivilegesType pft = GetPf();

            switch (pft)
            {
                case QqPrivilegesType.Yellow:
                    isYearPrivileges = qqPrivilegesInfo.isYellowYearVip == 1;
                    break;
                case QqPrivilegesType.Blue:
                    isYearPrivileges = qqPrivilegesInfo.isBlueYearVip == 1;
                    break;
            }
        }
        return isYearPrivileges;
    }
    /**
     * 当前用户是不是高级特权
     */
    public static bool IsHighPrivileges()
    {
        return IsHighPrivileges(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.QqPrivilegesPlayerInfo);
    }

    public static bool IsHighPrivileges(QQPrivilegesPlayerInfo qqPrivilegesInfo)
    {
        bool isHighPrivileges = false;

        // Gated the same way as IsYearPrivileges, but reading the High flags.
        if (IsHasPrivileges(qqPrivilegesInfo))
        {
            QqPrivilegesType pft = GetPf();

            switch (pft)
            {
                case QqPrivilegesType.Yellow:
                    isHighPrivileges = qqPrivilegesInfo.isYellowHighVip == 1;
                    break;
                case QqPrivilegesType.Blue:
                    isHighPrivileges = qqPrivilegesInfo.isBlueHighVip == 1;
                    break;
            }
        }
        return isHighPrivileges;
    }

    public static int GetLevel()
    {
        return GetLevel(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.QqPrivilegesPlayerInfo);
    }

    public static int GetLevel(QQPrivilegesPlayerInfo qqPrivilegesInfo)
    {
        int level = 0;
        // Non-members get 0 even if a level was stored, e.g. on Blue, isBlueVip 0 with
        // blueVipLevel 5 gives 0.
        if (IsHasPrivileges(qqPrivilegesInfo))
        {
            QqPrivilegesType pft = GetPf();

            switch (pft)
            {
                case QqPrivilegesType.Yellow:
                    level = qqPrivilegesInfo.yellowVipLevel;
                    break;
                case QqPrivilegesType.Blue:
                    level = qqPrivilegesInfo.blueVipLevel;
                    break;
            }
        }
        return level;
    }

    /*
     * 将一个数组转换为一个对象
     */
    public static QQPrivilegesPlayerInfo stringToInfo(string[] infoString)
    {
        // Expects at least four entries in the order membership flag, year flag, level, high flag.
        // int.Parse throws on a non-number, and a shorter array throws on indexing. Only the
        // current platform's fields are filled; the others stay 0.
        QQPrivilegesPlayerInfo qqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();

        QqPrivilegesType pft = GetPf();

        switch (pft)
        {
            case QqPrivilegesType.Yellow:
                qqPrivilegesPlayerInfo.isYellowVip = int.Parse(infoString[0]);
                qqPrivilegesPlayerInfo.isYellowYearVip = int.Parse(infoString[1]);
                qqPrivilegesPlayerInfo.yellowVipLevel = int.Parse(infoString[2]);
                qqPrivilegesPlayerInfo.isYellowHighVip = int.Parse(infoString[3]);
                return qqPrivilegesPlayerInfo;

            case QqPrivilegesType.Blue:
                qqPrivilegesPlayerInfo.isBlueVip = int.Parse(infoString[0]);
                qqPrivilegesPlayerInfo.isBlueYearVip = int.Parse(infoString[1]);
                qqPrivilegesPlayerInfo.blueVipLevel = int.Parse(infoString[2]);
                qqPrivilegesPlayerInfo.isBlueHighVip = int.Parse(infoString[3]);
                return qqPrivilegesPlayerInfo;
        }

        // Reached only for a platform value without a case above.
        return null;
    }

    public static string LevelIconName(QQPrivilegesPlayerInfo qqPrivilegesInfo)
    {
        QqPrivilegesType pft = GetPf();

        switch (pft)
        {
            case QqPrivilegesType.Yellow:
                // Yellow always uses the normal icon, while Blue switches to the super set for
                // high members. The raw stored level is used here without the membership gate that
                // GetLevel applies.
                return NormalIconName(qqPrivilegesInfo.yellowVipLevel);
            case QqPrivilegesType.Blue:
                if (IsHighPrivileges(qqPrivilegesInfo))
                    return SuperIconName(qqPrivilegesInfo.blueVipLevel);
                else
                    return NormalIconName(qqPrivilegesInfo.blueVipLevel);
        }

        return string.Empty;
    }

    public static string NormalIconName(int level)
    {
        QqPrivilegesType pft = GetPf();

        switch (pft)
        {
            case QqPrivilegesType.Yellow:
                // A positive level is appended to the prefix, so level 3 on Yellow ends in
                // Normal3. Level 0 or below uses one fixed name with no number.
                if (level > 0)
                    return "Qvip_qqsvipicon_Background_Normal" + level;
                else
                    return "Qvip_qqsvipnianicon_Background_Normal";
            case QqPrivilegesType.Blue:
                if (level > 0)
                    return "Qvip_qqvipicon_Background_NormalS" + level;
                else
                    return "Qvip_qqsvipnianicon_Background_Normal";
        }

        return string.Empty;
    }

    public static string SuperIconName(int level)
    {
        QqPrivilegesType pft = GetPf();

        switch (pft)
        {
            case QqPrivilegesType.Yellow:
                // Yellow has no super icon, so the name is empty.
                return string.Empty;
            case QqPrivilegesType.Blue:
                if (level > 0)
                    return "Qvip_qqvipicon_Background_NormalSS" + level;
                else
                    return "Qvip_qqsvipnianicon_Background_Normal";
        }

        return string.Empty;
    }

    /*
     * 跳转到开通会员的流程
     */
    public static void GetDrill()
    {
        // Any platform other than Yellow takes the Blue flow.
        if (GetPf() == QqPrivilegesType.Yellow)
        {
            GetYellowDrill();
        }
        else
        {
            GetBlueDrill();
        }
    }
    /*
     * 跳转到开通年费会员的流程
     */
    public static void GetYearDrill()
    {
        if (GetPf() == QqPrivilegesType.Yellow)
        {
            GetYearYellowDrill();
        }
        else
        {
            GetYearBlueDrill();
        }
    }
    /*
     * 跳转到开通黄钻会员的流程
     */
    public static void GetYellowDrill()
    {
        // Each of these four flows opens an external page with GameId formatted into its query
        // string; they differ only in the page and its parameters.
        Application.OpenURL(string.Format("http://pay.qq.com/qzone/index.shtml?aid=game{0}.op", GameId));
    }

    /*
     * 跳转到开通年费黄钻会员的流程
     */
    public static void GetYearYellowDrill()
    {
        Application.OpenURL(string.Format("http://pay.qq.com/qzone/index.shtml?aid=game{0}.yop&paytime=year", GameId));
    }
    /*
     * 跳转到开通蓝钻会员的流程
     */
    public static void GetBlueDrill()
    {
        Application.OpenURL(string.Format("http://minigame.qq.com/plat/social_hall/app_frame/?appid={0}&param=openVip", GameId));
    }

    /*
     * 跳转到开通年费蓝钻会员的流程
     */
    public static void GetYearBlueDrill()
    {
        Application.OpenURL(string.Format("http://minigame.qq.com/plat/social_hall/app_frame/?appid={0}&param=openYearVip", GameId));
    }

    public static void Buy(string url)
    {
        // Under the "qzone" SDK name there are two routes. If GlobalConfig.IsOpenUrlBuy is set,
        // the configured SdkOrderUrl is opened with url as its query; otherwise the purchase goes
        // through QQConnect.Recharge. Every other name opens a page whose buy parameter has url
        // appended directly.
        if (WebGlSdk.Instance.CheakSdkName("qzone")){
            if(GlobalConfig.IsOpenUrlBuy)
            {
                Application.OpenURL(string.Format("{0}?{1}", Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.SdkOrderUrl, url));
            }
            else
            {
                QQConnect.Recharge(url);
            }
        }else{
            Application.OpenURL(string.Format("http://minigame.qq.com/plat/social_hall/app_frame/?appid={0}&param=buy{1}", GameId, url));
        }
    }
    /// <summary>
    /// Read by every page-opening method above and inserted as given into each address.
    /// </summary>
    public static int GameId = 1106636371;
}

/// <summary>
/// Holds both platforms' values side by side, all defaulting to 0; the flags are compared with 1,
/// and the levels are used as plain numbers.
/// </summary>
public class QQPrivilegesPlayerInfo
{
    /// <summary>
    /// 黄钻
    /// </summary>
    public int isYellowVip;
    /// <summary>
    /// 年钻
    /// </summary>
    public int isYellowYearVip;
    /// <summary>
    /// 钻等级
    /// </summary>
    public int yellowVipLevel;
    /// <summary>
    /// 豪华黄钻
    /// </summary>
    public int isYellowHighVip;

    /// <summary>
    /// 蓝钻
    /// </summary>
    public int isBlueVip;
    /// <summary>
    /// 年钻
    /// </summary>
    public int isBlueYearVip;
    /// <summary>
    /// 钻等级
    /// </summary>
    public int blueVipLevel;
    /// <summary>
    /// 豪华蓝钻
    /// </summary>
    public int isBlueHighVip;
}
