/*
 * Small static helpers for the car logic: converting a Unix integer to a DateTime, telling whether
 * a PlayerData is the local player, and turning digits, car logo levels and car logo qualities
 * into Chinese or letter labels for display. None of them keeps any state.
 */
using System;
using CarRaceLogic;

public static class LGUtils
{
    public static DateTime ConvertIntToDateTime(int unix)
    {
        // Passes the integer straight to Utils.ConvertIntDateTime.
        return Utils.ConvertIntDateTime(unix);
    }


    /// <summary>
    /// 判断玩家自己(根据玩家ID和服务器ID判断)
    /// </summary>
    public static bool IsPlayerMyself(PlayerData info)
    {
        // The player matches only when both the player id and the server id equal the local
        // player's values from global data.
        bool isSelfPlayer = ((Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId == info.PlayerId) && (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId == info.ServerId));
        return isSelfPlayer;
    }

    public static string NumberToChn(int n)
    {
        switch(n){
            // Covers only 0 to 9. Any other value falls through to null.
            case 0:return "零";
            case 1:return "一";
            case 2:return "二";
            case 3:return "三";
            case 4:return "四";
            case 5:return "五";
            case 6:return "六";
            case 7:return "七";
            case 8:return "八";
            case 9:return "九";
        }
        return null;
    }

    /// <summary>
    /// 得到大写数字
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string NumToChn(int num)
    {
        // Expects num from 1 to 9, because the array is indexed at num - 1. For example, 3 reads
        // arr[2].
        string[] arr = new string[]{"一","二","三","四","五","六","七","八","九"};
        string result = string.Empty;
        result = arr[num - 1];
        return result;
    }

    /// <summary>
    /// 名品车等级
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static  string getNameByCarLevel(CarLogoLevel level)
    {
        // Levels with no case here return the empty string.
        string name = string.Empty;
        switch(level)
        {
            case CarLogoLevel.Achievement:
                name = "成就";
                break;
            case CarLogoLevel.X:
                name = "X";
                break;
            case CarLogoLevel.S:
                name = "S";
                break;
            case CarLogoLevel.A:
                name = "A";
                break;
            case CarLogoLevel.B:
                name = "B";
                break;
            case CarLogoLevel.C:
                name = "C";
                break;
            case CarLogoLevel.D:
                name = "D";
                break;
            default:
                break;
        }
        return name;
    }

    /// <summary>
    /// 名品车品质
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public static  string getNameByQuality(CarLogoQuality quality)
    {
        // Qualities with no case here return the empty string.
        string name = string.Empty;
        switch(quality)
        {
            case CarLogoQuality.Silver:
                name = "白银";
                break;
            case CarLogoQuality.Copper:
                name = "青铜";
                break;
            case CarLogoQuality.Diamond:
                name = "钻石";
                break;
            case CarLogoQuality.Gold:
                name = "黄金";
                break;
            default:
                break;
        }
        return name;
    }

}
