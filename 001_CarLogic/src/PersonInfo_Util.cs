/*
 * Formats the remaining lifetime of timed items, turns raw car attributes into display scores,
 * maps guild office and driver levels to localized text, and loads another player's profile in two
 * chained requests. The time helpers work in seconds, with bag lifetimes given in hours from a
 * start time. Loading goes from RequestPersonInfo to OnReceiveOtherRoleBasicInfo to
 * OnReceiveOtherRoleRealInfo, each step unhooking itself from PersonInfoAction and hooking the
 * next.
 */
using System;
using UnityEngine;

public class PersonInfo_Util
{
    /// <summary>
    /// _endTime is an absolute time in seconds compared with the server clock. 0 means permanent,
    /// shown as the forever text when the shop time limit is enabled and as an empty string
    /// otherwise. An end no later than now gives the expired text.
    /// </summary>
    public static string GetLeftTime(int _endTime,bool isTextValue = true)
    {
        int currentTime = RefitDefine.Instance.utcTime_Server;
        int endTime = _endTime;
        string diffTime = string.Empty;
        if (endTime == 0)
        {
            if (GlobalConfig.IsOpenShopMallTimeLimit)
            {
                diffTime = Singleton<UIText>.Instance.GetTextValue("Garage_CarForever");
            }
            else
            {
                diffTime = string.Empty;
            }

        }
        else if (endTime > currentTime)
        {
            DateTime currentDatetime = RefitUtily.Instance.GetDatetime(currentTime);
            DateTime endDatetime = RefitUtily.Instance.GetDatetime(endTime);

            TimeSpan diffSpan = endDatetime - currentDatetime;
            int diffDays = diffSpan.Days;
            int diffHours = diffSpan.Hours;

            // Hours are rounded up, so 2 days 5 hours 10 minutes shows as 2 days 6 hours, and even
            // 30 minutes shows as 1 hour. 23 remaining hours roll over into one more day with 0
            // hours, so 0 days 23 hours shows as 1 day 0 hours.
            if (diffHours == 23 || diffHours == 24)
            {
                diffDays++;
                diffHours = 0;
            }
            else
            {
                diffHours++;
            }
            string tv = string.Empty;
            if (isTextValue)
            {
                tv = Singleton<UIText>.Instance.GetTextValue("Garage_RemainingTime") + ": ";
            }
            if (diffDays > 0)
            {
                diffTime = tv + diffDays + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE") + " " + diffHours + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
            else
            {
                diffTime = tv + diffHours + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }
        else
        {
            diffTime = Singleton<UIText>.Instance.GetTextValue("Garage_OutTime");
        }
        return diffTime;

    }
    /// <summary>
    /// Unlike GetLeftTime, the end is startTime plus _timeLeft hours and now comes from the system
    /// UTC clock. Hours are truncated rather than rounded, and days and hours are joined with no
    /// space. _timeLeft 0 means permanent.
    /// </summary>
    public static string GetLeftTimeForBag(int _startTime, int _timeLeft)
    {

        int startTime = _startTime;
        int currentTime = RefitUtily.Instance.GetSecond(DateTime.UtcNow);
        int endTime = startTime + (_timeLeft * 60 * 60);
        string diffTime = string.Empty;
        if (_timeLeft == 0)
        {
            if (GlobalConfig.IsOpenShopMallTimeLimit)
            {
                diffTime = Singleton<UIText>.Instance.GetTextValue("Garage_CarForever");
            }
            else
            {
                diffTime = string.Empty;
            }

        }
        else if (endTime > currentTime)
        {
            DateTime currentDatetime = RefitUtily.Instance.GetDatetime(currentTime);
            DateTime endDatetime = RefitUtily.Instance.GetDatetime(endTime);
            TimeSpan diffSpan = endDatetime - currentDatetime;
            if (diffSpan.Days >= 1)
            {
                diffTime = diffSpan.Days + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE") + diffSpan.Hours + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
            else
            {
                diffTime = diffSpan.Hours + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }
        else
        {
            diffTime = Singleton<UIText>.Instance.GetTextValue("Garage_OutTime");
        }
        return diffTime;
    }

    /// <summary>
    /// Returns whole remaining hours, truncated, so 1 day 3 hours 40 minutes gives 27. -1 marks a
    /// permanent item (_timeLeft 0) and -2 an expired one, including an end equal to the current
    /// second.
    /// </summary>
    public static int GetTimeSpan(int _startTime, int _timeLeft)
    {
        int diffTime = 0;
        int startTime = _startTime;
        int currentTime = RefitUtily.Instance.GetSecond(DateTime.UtcNow);
        int endTime = startTime + (_timeLeft * 60 * 60);
        if (_timeLeft == 0)
        {
            diffTime = -1;
        }
        else if (endTime > currentTime)
        {
            DateTime currentDatetime = RefitUtily.Instance.GetDatetime(currentTime);
            DateTime endDatetime = RefitUtily.Instance.GetDatetime(endTime);
            TimeSpan diffSpan = endDatetime - currentDatetime;
            diffTime = diffSpan.Days * 24 + diffSpan.Hours;
        }
        else
        {
            diffTime = -2;
        }
        return diffTime;
    }

    /// <summary>
    /// True only when the end is strictly before now. There is no permanent case here: with
    /// _timeLeft 0 the end is the start time itself.
    /// </summary>
    public static bool CheckTimeOut(int _startTime, int _timeLeft)
    {
        bool isOut = false;
        int startTime = _startTime;
        int currentTime = RefitUtily.Instance.GetSecond(DateTime.UtcNow);
        int endTime = startTime + (_timeLeft * 60 * 60);
        if (endTime < currentTime)
        {
            isOut = true;
        }
        return isOut;
    }

    static float ClassSA = 1.7f;
    static float ClassB = 1.6f;
    static float ClassC = 1.5f;

    /// <summary>
    /// A linear scale around 90: a max speed of 130 gives 50 + 40 * 1.5 = 110. None of these score
    /// formulas clamp their result.
    /// </summary>
    public static float CalculateCarSpeed(float _maxSpeed)
    {
        float ReSpeed = 0;
        ReSpeed = 50 + (_maxSpeed - 90f) * 1.5f;
        return ReSpeed;
    }

    /// <summary>
    /// Power 560, class 1.6 and weight 320 give 25 + ((1000 * 1.6 / 320) - 5) * 20 = 25.
    /// </summary>
    public static float CalculateCarAccSpeed(float _power, float _class, float _weight)
    {
        float ReSpeed = 0;
        ReSpeed = 25 + ((_power + 440f) * _class / _weight - 5f) * 20;
        return ReSpeed;
    }

    /// <summary>
    /// A max turn power of 62 gives 40 + 20 * 1.85 = 77.
    /// </summary>
    public static float CalculateCarOperation(float _max_turn_power)
    {
        float ReSpeed = 0;
        ReSpeed = 40 + (_max_turn_power - 42f) * 1.85f;
        return ReSpeed;
    }

    /// <summary>
    /// Heavier cars score higher: a weight of 500 gives 30 + 50 * 0.4 = 50, and weights under 375
    /// give a negative score.
    /// </summary>
    public static float CalculateCarStable(float _weight)
    {
        float ReSpeed = 0;
        ReSpeed = 30 + (_weight - 450f) * 0.4f;
        return ReSpeed;
    }

    public static float CalculateCarGas(float _power, float _weight, float _gas_collection)
    {
        float ReSpeed = 0;
        ReSpeed = 15 + (((_power + 440f) * 0.005f / 0.84f + _weight * _gas_collection * 0.153125f / 2.89f) - 35) * 3.3f;
        return ReSpeed;
    }

    /// <summary>
    /// A larger acceleration time raises the score: 3.5 gives 40 + 1 * 35 = 75.
    /// </summary>
    public static float CalculateCarAccTime(float _accelerate_time)
    {
        float ReSpeed = 0;
        ReSpeed = 40 + (_accelerate_time - 2.5f) * 35;
        return ReSpeed;
    }

    /// <summary>
    /// Covers levels -1 through 3; any other level returns an empty string.
    /// </summary>
    public static string GetGuildOfficeLevelString(int _level)
    {
        string officeName = string.Empty;
        switch (_level)
        {
            case -1:
                officeName = Singleton<UIText>.Instance.GetTextValue("NULL");
                break;
            case 0:
                officeName = Singleton<UIText>.Instance.GetTextValue("Captain");
                break;
            case 1:
                officeName = Singleton<UIText>.Instance.GetTextValue("ViceCaptain");
                break;
            case 2:
                officeName = Singleton<UIText>.Instance.GetTextValue("Elder");
                break;
            case 3:
                officeName = Singleton<UIText>.Instance.GetTextValue("Member");
                break;
        }
        return officeName;
    }

    /// <summary>
    /// Only 0, 13 and 23 are mapped; every other level returns an empty string.
    /// </summary>
    public static string GetDriverLevelString(int _level)
    {
        string driverLevel = string.Empty;
        switch (_level)
        {
            case 0:
                driverLevel = Singleton<UIText>.Instance.GetTextValue("None");
                break;
            case 13:
                driverLevel = Singleton<UIText>.Instance.GetTextValue("Junior");
                break;
            case 23:
                driverLevel = Singleton<UIText>.Instance.GetTextValue("Senior");
                break;
        }
        return driverLevel;

    }

    /// <summary>
    /// 获取背包内物品的数量
    /// </summary>
    /// <param name="_templateId">物品模板ID</param>
    /// <returns>物品数量</returns>
    public static int GetBagItemNumber(int _templateId)
    {
        return BackPackModel.Instance.GetItemCountById(_templateId);
    }

    /// <summary>
    /// Same backpack count lookup as GetBagItemNumber and GetCarChipNumber.
    /// </summary>
    public static int GetPartNumber(int _templateId)
    {
        return BackPackModel.Instance.GetItemCountById(_templateId);
    }

    public static int GetCarChipNumber(int _templateId)
    {
        return BackPackModel.Instance.GetItemCountById(_templateId);
    }

    /// <summary>
    /// Shared by the whole chain, so only one profile load can be in flight at a time. A second
    /// RequestPersonInfo before the replies arrive overwrites the id and callback, and the first
    /// callback never runs.
    /// </summary>
    private static int playerId = -1;
    private static Action callback;
    public static void RequestPersonInfo(int playerId, Action callback = null)
    {
        PersonInfo_Util.playerId = playerId;
        PersonInfo_Util.callback = callback;
        // Removing before adding keeps exactly one copy of the handler attached when requests
        // repeat. A ClearActions call before the reply also removes the handler, and the chain
        // stops.
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo -= OnReceiveOtherRoleBasicInfo;
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo += OnReceiveOtherRoleBasicInfo;
        PersonInfoSender.RequestOtherRoleBasicInfo(playerId);
        
    }

    /// <summary>
    /// Detaches itself so later basic-info events do not restart the chain. It then picks the robot
    /// or player request from PersonInfoData.m_isRobot as that field stands when this runs.
    /// </summary>
    public static void OnReceiveOtherRoleBasicInfo()
    {
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo -= OnReceiveOtherRoleBasicInfo;
        PersonInfoAction.Instance.onReceiveOtherRoleRealInfo -= OnReceiveOtherRoleRealInfo;
        PersonInfoAction.Instance.onReceiveOtherRoleRealInfo += OnReceiveOtherRoleRealInfo;
        if(PersonInfoData.m_isRobot > 0)
        {
            PersonInfoSender.RequestRobotRealInfo(playerId);
        }
        else
        {
            PersonInfoSender.RequestOtherRoleRealInfo(playerId);
        }
    }

    /// <summary>
    /// Detaches itself and runs the stored callback once, clearing it so a later real-info event
    /// cannot invoke it again.
    /// </summary>
    public static void OnReceiveOtherRoleRealInfo()
    {
        PersonInfoAction.Instance.onReceiveOtherRoleRealInfo -= OnReceiveOtherRoleRealInfo;
        if (callback != null)
        {
            callback();
            callback = null;
        }
    }
}
