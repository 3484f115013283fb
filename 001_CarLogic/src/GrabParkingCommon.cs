/*
 * Static helpers for the parking screens. RequestCarport asks the server for a player's carport
 * list and waits for the receiver to raise onReceiveCarportList; a loading overlay covers the
 * wait. The car-list lookups read the cached list, which GrabParkingDataManager keeps sorted. The
 * remaining methods turn Unix-second timestamps, durations, money and milliseconds into display
 * strings, using localized unit words from UIText. PARK_LEAST_LIMIT_TIME is shared mutable state:
 * the receiver overwrites it from server config, and CarTimeStr uses it to pick the color tag.
 */
using UnityEngine;
using System;
using Glow11;
using CarRaceGlobal;
using CarLogic;

public class GrabParkingCommon
{
    public static void RequestCarport(int playerId ,GrabParkingDeal deal = GrabParkingDeal.None,Action<int> callback = null)
    {
        // The overlay is shown before playerId is checked; its 15-second timeout callback shows
        // the network-failure toast.
        Loading.ShowSimple(15f, false,() => {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });
        if (playerId <= 0)
            return;
        // The handler is given an empty body first so the lambda assigned below can refer to its
        // own variable and unsubscribe itself.
        Action<int> onReceiveCarport = (id) =>
        { };
        onReceiveCarport = (id) =>
        {
            // Fires for any carport list the receiver delivers, whatever its owner id. It removes
            // itself so that only one reply is handled per request.
            GrabParkingAction.Instance.onReceiveCarportList -= onReceiveCarport;
            // The receiver sets LastDeal to None before raising the event, so this assignment is
            // what leaves the requested deal in place for the view refresh.
            GrabParkingDataManager.Instance.LastDeal = deal;
            UI3DParking.Current.RefreshCarport(id);
            if (callback != null)
                callback(id);
            Loading.DismissSimple();
        };
        // Subscribes before sending, so a reply that arrives quickly is not missed.
        GrabParkingAction.Instance.onReceiveCarportList += onReceiveCarport;
        GrabParkingSender.RequestCarportList(playerId);
    }

    /// <summary>
    /// Threshold in seconds (14400 = 4 hours) for CarTimeStr's color choice; the receiver replaces
    /// it with the server's protect time.
    /// </summary>
    public static int PARK_LEAST_LIMIT_TIME = 14400;

    public static int GetFirstCarIncomeIndex()
    {
        // The list is sorted parked-first, so this index is in that order. A disabled manager
        // gives an empty list, so the result is -1.
        var listCar = GrabParkingDataManager.Instance.GetCarList();
        for (int i = 0; i < listCar.Count; i++) {
            var car = listCar[i];
            if (car.carReward > 0)
                return i;
        }
        return -1;
    }

    public static int GetFirstCarParkIndex()
    {
        var listCar = GrabParkingDataManager.Instance.GetCarList();
        for (int i=0; i < listCar.Count; i++) {
            var car = listCar[i];
            // A cpId of 0 or less means the car is not in a carport. Sorting puts these after
            // every parked car, so this finds the first of that group.
            if (car.cpId <= 0)
                return i;
        }
        return -1;
    }

    public static string GetFriendName(int friendId)
    {
        if (friendId == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
            return Singleton<GlobalData>.Instance.PlayerInfo.PlayerName;
        // An unknown id is logged by GetFriendData, which then returns a blank object whose name
        // is null.
        return GrabParkingDataManager.Instance.GetFriendData(friendId).friendName;
    }

	/// <summary>
	/// 根据车位ID转换位置
	/// </summary>
	public static int getCarportPosById(int cpId)
	{
		// Carport ids are 1-based and list positions are 0-based, e.g. id 3 is position 2;
		// getCarportIdByPos is the inverse.
		return cpId - 1;
	}
	/// <summary>
	/// 根据车位位置转换ID
	/// </summary>
	public static int getCarportIdByPos(int pos)
	{
		return pos + 1;
	}

    public static string MoneyStr(int money)
    {
        // Values above 999999 are shown in units of ten thousand with truncation, e.g. 1234567
        // gives 123 plus the ten-thousand word; 999999 stays as digits.
        if (money > 999999)
            return (money / 10000) + Singleton<UIText>.Instance.GetTextValue("GrabParking_TenThousand");
        return money.ToString();
    }

    public static bool IsOutOfLocalTime(int compareTime)
    {
        long timeStamp = compareTime;
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
        // Returns true once the Unix-second timestamp is earlier than the current UTC time.
        return dateTime.AddSeconds(timeStamp).Subtract(DateTime.UtcNow).TotalSeconds < 0;
    }

    public static string CarTimeStr(int ed)
    {
        string carTimeStr = string.Empty;
        long timeStamp = ed;
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
        DateTime dateTimeDest = dateTime.AddSeconds(timeStamp);
        // Remaining time until the timestamp; this is negative once it has passed.
        TimeSpan dateTimeSpan = dateTimeDest.Subtract(DateTime.UtcNow);
        if (dateTimeSpan.TotalDays > 1.0d)
        {
            carTimeStr = dateTimeSpan.Days + Singleton<UIText>.Instance.GetTextValue("GrabParking_Day");
        }
        else if (dateTimeSpan.TotalHours > 1.0d)
        {
            // Example: 2.5 hours left gives Hours 2 and Minutes 30, shown as 2-hour-30-minute.
            carTimeStr = dateTimeSpan.Hours + Singleton<UIText>.Instance.GetTextValue("GrabParking_Hour") +
                dateTimeSpan.Minutes + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute");
        }
        else if (dateTimeSpan.TotalMinutes > 1.0d)
        {
            carTimeStr = dateTimeSpan.Minutes + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute1");
        }
        else if (dateTimeSpan.TotalSeconds > 0)
        {
            // Anything under a minute but still in the future is rounded up and shown as 1 minute.
            carTimeStr = "1" + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute1");
        }
        else
        {
            carTimeStr = "0" + Singleton<UIText>.Instance.GetTextValue("GrabParking_Day");
        }
        string rt = Singleton<UIText>.Instance.GetTextValue("GrabParking_Rest") + carTimeStr;
        // Example: with the default limit, 9000 seconds left (2.5 hours) takes the first tag; an
        // expired span, which is negative, also does.
        if (dateTimeSpan.TotalSeconds <= PARK_LEAST_LIMIT_TIME)
        {
            rt = "[F01717]" + rt + "[-]";
        }
        else
        {
            rt = "[FFD955]" + rt + "[-]";
        }
        return rt;
    }

    public static string CarportTimeStr(int seconds)
    {
        string carportTimeStr = string.Empty;
        // Boundaries are strict: exactly 86400 seconds shows 24 hours, and exactly 3600 shows 60
        // minutes. Below a minute, integer division shows 0.
        if (seconds > 86400)
        {
            carportTimeStr = (seconds / 86400) + Singleton<UIText>.Instance.GetTextValue("GrabParking_Day");
        }else if (seconds > 3600)
        {
            carportTimeStr = (seconds / 3600) + Singleton<UIText>.Instance.GetTextValue("GrabParking_Hour");
        }
        else
        {
            carportTimeStr = (seconds / 60) + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute1");
        }
        return carportTimeStr;
    }

    public static string DyInfoTimeStr(int st)
    {
        string dyTimeStr = string.Empty;

        long timeStamp = st;
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
        DateTime dateTimeDest = dateTime.AddSeconds(timeStamp);
        // Elapsed time since the timestamp, the reverse of CarTimeStr; under a minute is shown as
        // 1 minute.
        TimeSpan dateTimeSpan = DateTime.UtcNow.Subtract(dateTimeDest);
        if (dateTimeSpan.TotalDays > 1.0d)
        {
            dyTimeStr = dateTimeSpan.Days + Singleton<UIText>.Instance.GetTextValue("GrabParking_Day");
        }
        else if (dateTimeSpan.TotalHours > 1.0d)
        {
            dyTimeStr = dateTimeSpan.Hours + Singleton<UIText>.Instance.GetTextValue("GrabParking_Hour");
        }
        else if (dateTimeSpan.TotalMinutes > 1.0d)
        {
            dyTimeStr = dateTimeSpan.Minutes + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute1");
        }
        else
        {
            dyTimeStr = 1 + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute1");
        }
        return string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_Before"), dyTimeStr);
    }


    /// <summary>
    /// Formats minutes:seconds:hundredths, e.g. 83456 gives 01:23:45. Minutes are not wrapped into
    /// hours, and a negative input matches no branch, so each of its parts is left empty.
    /// </summary>
    public static string MilliSeconsToStr(int timeMilliSeconds)
    {
        string ms = string.Empty;
        // Keeps hundredths only: the last three digits divided by 10, so 456 becomes 45.
        int ms2 = (timeMilliSeconds % 1000) / 10;

        if (ms2 == 0)
        {
            ms = "00";
        }
        else if (ms2 > 0 && ms2 < 10)
        {
            ms = "0" + ms2.ToString();
        }
        else if (ms2 >= 10 && ms2 < 100)
        {
            ms = ms2.ToString();
        }

        string sec = string.Empty;
        int sec2 = (timeMilliSeconds / 1000) % 60;
        if (sec2 == 0)
        {
            sec = "00";
        }
        else if (sec2 > 0 && sec2 < 10)
        {
            sec = "0" + sec2.ToString();
        }
        else if (sec2 >= 10 && sec2 < 60)
        {
            sec = sec2.ToString();
        }

        string minute = string.Empty;
        int minute2 = (timeMilliSeconds / 1000) / 60;
        if (minute2 == 0)
        {
            minute = "00";
        }
        else if (minute2 > 0 && minute2 < 10)
        {
            minute = "0" + minute2.ToString();
        }
        else if (minute2 >= 10)
        {
            minute = minute2.ToString();
        }

        return minute + ":" + sec + ":" + ms;
    }
}
