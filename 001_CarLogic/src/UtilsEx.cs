/*
 * Provides static helpers for UI code: log forwarders, currency names and icons, and duration
 * texts measured against the GlobalManager server clock, several of which treat 0 as no expiry.
 * HasEnoughMoney checks a balance and, when it is short, shows a toast or an OK/cancel box through
 * two private helpers whose buttons lead to recharge or growth windows. Scene helpers check that a
 * SceneId is defined and its scene is loadable before pushing it, and GlobalJumpOrBuy turns a
 * content string into a web view, a scene jump or a purchase. Other helpers capture the screen,
 * hide sibling UI, load prefabs and pause popups by key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// the static used function encapsulation
/// </summary>
using System;
using Object = UnityEngine.Object;
using CarLogic;
using System.IO;
using CarRaceLogic;

public static class UtilsEx
{
    /// <summary>
    /// Forwards to D.Log; LogError and LogWarning below do the same at their own levels.
    /// </summary>
    public static void Log(object message)
    {
        D.Log(message);
    }

    public static void LogError(object message)
    {
        D.LogError(message);
    }

    public static void LogWarning(object message)
    {
        D.LogWarning(message);
    }

    /// <summary>
    /// 根据货币类型返回货币的字符串
    /// </summary>
    public static string GetMoneyStrByType(MoneyType type)
    {
        // A MoneyType not handled below returns string.Empty. The CHAMPION case passes literal
        // text rather than a CAR_RECHARGE_ key to GetTextValue.
        string str = string.Empty;

        if (type == MoneyType.GOLD)
        {
            str = Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_GOLD");
        }
        else if (type == MoneyType.DIAMOND)
        {
            str = Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_DIAMOND");
        }
        else if (type == MoneyType.CASHCOUPON)
        {
            str = Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_COUPON");
        }
        else if (type == MoneyType.CHAMPION)
        {
            str = Singleton<UIText>.Instance.GetTextValue("荣耀币");
        }

        return str;
    }

    /// <summary>
    /// 根据货币类型返回货币的icon图片名
    /// </summary>
    public static string GetIconNameByType(MoneyType type)
    {
        // Returns the sprite name for the currency icon, or string.Empty for a type with no icon.
        string str = string.Empty;

        if (type == MoneyType.GOLD)
        {
            str = "Common_qianqian_Background_Normal";
        }
        else if (type == MoneyType.DIAMOND)
        {
            str = "Common_zuanshi_Background_Normal";
        }
        else if (type == MoneyType.CASHCOUPON)
        {
            str = "Common_dianquanicon_Background_Normal";
        }
        else if (type == MoneyType.CHAMPION)
        {
            str = "Common_rongyao_Background_Normal";
        }

        return str;
    }


    /// <summary>
    /// Maps each dress-up slot to its numeric sub-type. The values skip 10, so code that iterates
    /// over or inverts this map should not assume a contiguous range.
    /// </summary>
    public static  Dictionary<DressUpType,int> dressUpTypeToSubType = new Dictionary<DressUpType,int>()
    {
        {DressUpType.DressUpClothes,1},
        {DressUpType.DressUpClothesUp,2},
        {DressUpType.DressUpClothesLow,3},
        {DressUpType.DressUpShoes,4},
        {DressUpType.DressUpHair,5},
        {DressUpType.DressUpFace,6},
        {DressUpType.DressUpWing,7},
        {DressUpType.DressUpJew,8},
        {DressUpType.DressUpFloat,9},
        {DressUpType.DressUpFacepiece,11},//面饰
        {DressUpType.DressUpShoulderFly,12}//背饰
    };

    #region Car Timer
    /// <summary>
    /// Server clock in whole seconds: CurrServerTimeSpan is treated as milliseconds, and integer
    /// division truncates, so 12345 ms gives 12 s. Most of the countdown helpers below compare
    /// against this value.
    /// </summary>
    public static long CulServerUtcTimeSecond()
    {
        return (long)Singleton<GlobalManager>.Instance.CurrServerTimeSpan / 1000;
    }


    //获得当前时间返回剩余的时间
    public static string GetLeftTime(int endTime, out bool isTimeOut)
    {
        isTimeOut = false;


        // endTime is an absolute server time in seconds. A value of 0 means the item never
        // expires, so the forever text is returned and isTimeOut stays false.
        if (endTime == 0) 
        {
            return Singleton<UIText>.Instance.GetTextValue("Garage_CarForever");
        }

        long localTimeSecond = CulServerUtcTimeSecond();
        // Remaining time: if endTime minus now is 90000 s, that is 1 day 1 hour, giving the day
        // count, date text, hour count and hour text.
        TimeSpan span = TimeSpan.FromSeconds(endTime - localTimeSecond);
        if (span.TotalSeconds < 0)
        {
            isTimeOut = true;
            return Singleton<UIText>.Instance.GetTextValue("Garage_OutTime");
        }

        int day = span.Days;
        int hour = span.Hours;
        int minute = span.Minutes;
        string retStr = string.Empty;

        // With a day or more left, a zero hour part is dropped, so exactly 2 days shows only the
        // day text. Under a day, the hour count is always shown, so 1800 s left shows 0 hours.
        if (day > 0)
        {
            retStr = day.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
            if (hour > 0)
            {
                retStr = retStr + hour.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }
        else
        {
            retStr = hour.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        return retStr;
    }

    //获得当前时间返回剩余的时间 以小时为单位
    public static int GetLeftHour(int endTime)
    {
        // Here 0 means no expiry and returns 0 hours rather than a forever marker.
        if (endTime == 0)
        {
            return 0;   
        }

        long localTimeSecond = CulServerUtcTimeSecond();
        TimeSpan span = TimeSpan.FromSeconds(endTime - localTimeSecond);
        if (span.TotalSeconds < 0)
        {
            D.LogError("========= 获得的车的时间为 负数");

            //车辆到期的情况下都显示  1小时
            return 1;
        }
        // Truncates toward zero: 5400 s left gives 1 hour and 3599 s gives 0.
        return (int)span.TotalHours;
    }

    //判断是否过期
    public static bool IsTimeOut(int endTime)
    {
        bool isTimeOut = false;


        // An endTime of 0 never times out. Otherwise the time counts as expired only once now is
        // strictly past endTime, so now equal to endTime is still valid.
        if (endTime != 0)
        {
            long localTimeSecond = CulServerUtcTimeSecond();


            if (localTimeSecond > endTime)
            {
                isTimeOut = true;
            }
        }
        return isTimeOut;
    }

    public static bool IsTimeOut(int startTime, int timeLeft)
    {
        // timeLeft is in hours: startTime 1000 with timeLeft 2 gives endTime 1000 + 7200 = 8200. A
        // timeLeft of 0 makes endTime equal startTime, which counts as never expiring only if
        // startTime is also 0.
        int endTime = startTime + timeLeft * 60 * 60;
        return IsTimeOut(endTime);
    }

    //获得剩余的 天小时格式
    public static string GetLeftDayAndHour(int endTime)
    {
        // Unlike GetLeftTime, 0 and past end times get no special text: a time 3 hours past gives
        // span.Hours of -3 and the result "-3h". Minutes are not shown, so 90 minutes left shows
        // "1h".
        long localTimeSecond = CulServerUtcTimeSecond();
        // The subtraction is end time minus now, so this measures time remaining.
        TimeSpan span = TimeSpan.FromSeconds(endTime - localTimeSecond);
        int day = span.Days;
        int hour = span.Hours;
        int minute = span.Minutes;

        string retStr = string.Empty;


        // Output uses literal d and h suffixes instead of UIText, so 1 day 5 hours left gives
        // "1d5h".
        if (day > 0)
        {
            retStr = day.ToString() + "d" + hour.ToString() + "h";
        }
        else
        {
            retStr = hour.ToString() + "h";
        }
        return retStr;
    }

    //获得距离现在的时间多长
    public static string GetTimeFromNow(int oldTime)
    {
        string retStr = string.Empty;
       
        long localTimeSecond = CulServerUtcTimeSecond();

        // A future oldTime is only logged and the method carries on, so the negative span then
        // gives a negative minute count.
        if (oldTime > localTimeSecond)
        {
            D.LogError("maintain time is wrong");
        }
        TimeSpan span = TimeSpan.FromSeconds(localTimeSecond - oldTime);

        // Whole minutes elapsed, truncated: 150 s ago gives 2, followed by the GUILD_MINUTE and
        // GUILD_AGO texts.
        retStr = ((int)span.TotalMinutes).ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_MINUTE") + Singleton<UIText>.Instance.GetTextValue("GUILD_AGO");
    
        return retStr;
    }
    #endregion

    #region 根据开始时间、剩余时间来计算与本地时间差
    /// <param name="_startTime">开始计时时间</param>
    /// <param name="_timeLeft">计时时效（小时）</param>
    public static string GetLeftTimeForBag(int _startTime, int _timeLeft)
    {
        string retStr = string.Empty;
        // _timeLeft is a duration in hours counted from _startTime. A value of 0 returns the
        // forever text before the clock is read.
        if (_timeLeft == 0)
        {
            retStr = Singleton<UIText>.Instance.GetTextValue("Garage_Forever");
            return retStr;
        }

        int startTime = _startTime;
        long localTimeSecond = CulServerUtcTimeSecond();
        // Example: with startTime one hour ago and _timeLeft 26, 25 h remain, shown as 1 day 1
        // hour. Unlike GetLeftTime, the hour part is shown even when it is 0, so 24 h left shows 1
        // day 0 hours.
        int endTime = startTime + _timeLeft * 60 * 60;
        // An endTime equal to now already counts as expired here.
        if (endTime > localTimeSecond)
        {

            TimeSpan span = TimeSpan.FromSeconds(endTime - localTimeSecond);
            if (span.Days >= 1)
            {
                retStr = span.Days.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE")
                    + span.Hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
            else
            {
                retStr = span.Hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }
        else
        {
            retStr = Singleton<UIText>.Instance.GetTextValue("Garage_OutTime");
        }
        return retStr;
    }


    public static string GetStrOfTimeSecond(int ownTimeSecond)
    {
        string retStr = string.Empty;
        // ownTimeSecond is a duration, not an absolute time, so the server clock is not read. A
        // value of 0 gives the forever text.
        if (ownTimeSecond == 0)
        {
            retStr = Singleton<UIText>.Instance.GetTextValue("Forever");
            return retStr;
        }
        TimeSpan span = TimeSpan.FromSeconds(ownTimeSecond);
        // Minutes and seconds are dropped: 93600 s is 1 day 2 hours, and 3000 s shows 0 hours.
        if (span.Days >= 1)
        {
            retStr = span.Days.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE")
                + span.Hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        else
        {
            retStr = span.Hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        return retStr;
    }

    public static string GetStrOfTimeHour(int hour)
    {
        string retStr = string.Empty;
        // hour is a duration in hours, and 0 gives the forever text.
        if (hour == 0)
        {
            retStr = Singleton<UIText>.Instance.GetTextValue("Forever");
        }
        else
        {
            int day = hour / 24;
            int lastHour = hour % 24; //除掉天数剩下的小时数
            // Zero parts are omitted: 50 gives 2 days 2 hours, 48 gives only 2 days, and 5 gives
            // only 5 hours.
            if (day > 0)
            {
                retStr = retStr + day.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
            }
            if (lastHour > 0)
            {
                retStr = retStr + lastHour.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }
        return retStr;
    }

    public static string GetTimeStrOfHourOrDay(int hour)
    {
        string retStr = string.Empty;
        if (hour == 0)
        {
            retStr = Singleton<UIText>.Instance.GetTextValue("Forever");
        }
        else
        {
            int day = hour / 24;
            int lastHour = hour % 24; //除掉天数剩下的小时数
            // Only the largest unit is shown. day comes from integer division, so 47 hours shows 1
            // day and 50 shows 2 days, with leftover hours dropped. Hours appear only when the
            // total is under a day.
            if (day > 0)
            {
                retStr = retStr + ((int)Mathf.Ceil(day)).ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
            }
            else if (lastHour > 0)
            {
                retStr = retStr + lastHour.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }
        return retStr;
    }

    #endregion

    #region time situation
    public static bool IsGameServerNight(int beginHour, int continueHours)
    {
        bool isNight = false;
        long currServerTimeSpan = (long)Singleton<GlobalManager>.Instance.CurrServerTimeSpan;

        // CurrServerTimeSpan is treated as milliseconds, and multiplying by 10000 turns it into
        // 100-nanosecond DateTime ticks. Only Hour and Minute are read afterwards, so the date
        // this DateTime lands on is not used.
        DateTime dtfirst = new DateTime(10000 * currServerTimeSpan);

        // Adds 8 hours and 0.01 to the hour plus the minutes as a fraction: 15:30 gives 0.01 + 15
        // + 8 + 0.5 = 23.51.
        float localHour = 0.01f + dtfirst.Hour + 8 + 1.0f * dtfirst.Minute / 60;

        // Wraps past midnight once: 20:00 gives 28.01, then 4.01. A single subtraction is enough
        // because the sum stays below 32.
        localHour = localHour < 24 ? localHour : localHour - 24;

        D.Log("========= localHour = " + localHour);

        // A span of 24 hours or more is always night. Otherwise a window ending before 24 requires
        // localHour within [beginHour, beginHour + continueHours]. One that crosses midnight
        // matches either part: beginHour 22 with continueHours 8 accepts localHour of 22 or more,
        // or 6 or less, so 4.01 counts as night.
        if (continueHours >= 24)
        {
            isNight = true;
        }
        else
        {
            if (beginHour + continueHours < 24)
            {
                isNight = localHour >= beginHour && localHour <= beginHour + continueHours;
            }
            else
            {
                isNight = localHour >= beginHour || localHour <= beginHour + continueHours - 24;
            }
        }

        return isNight;
    }
    #endregion

    #region 屏蔽所有其他界面或者显示
    public static void HideOtherChildrenOfCamera(Transform tranUI, ref List<Transform> tranList, bool isHide)
    {
        // tranUI must sit under a UICamera, and that camera's direct children are the ones moved.
        Transform tranCamera = tranUI.GetComponentInParent<UICamera>().transform;

        // Hiding pushes objects 30000 units along local z and restoring pulls them back by the
        // same amount; isHide only picks the sign.
        float changeY = 30000;

        if (isHide)
        {
            changeY = changeY * 1f;
        }
        else
        {
            changeY = changeY * -1f;
        }

        if (isHide)
        {
            // Hide and restore calls must alternate with the same list. Hiding clears tranList
            // first, so a second hide replaces the recorded set.
            tranList.Clear();
            for (int i = 0, icount = tranCamera.childCount; i < icount; i++)
            {
                Transform tran = tranCamera.GetChild(i);

                // Only active children other than tranUI are moved and recorded.
                if (tran != tranUI && GameObjectTools.GetActive(tran.gameObject))
                {
                    tranList.Add(tran);
                    Vector3 v3Pos = tran.localPosition;
                    Vector3 pos = new Vector3(v3Pos.x, v3Pos.y, v3Pos.z + changeY);
                    tran.localPosition = pos;
                }
            }
        }
        else
        {
            foreach (Transform tran in tranList)
            {
                if (tran != null)
                {
                    Vector3 v3Pos = tran.localPosition;
                    // Only objects still beyond 10000 on z are moved back, so a transform already
                    // restored is not shifted twice. Destroyed entries compare equal to null and
                    // are skipped.
                    if (Math.Abs(v3Pos.z) > 10000)
                    {
                        Vector3 pos = new Vector3(v3Pos.x, v3Pos.y, v3Pos.z + changeY);
                        tran.localPosition = pos;
                    }
                }
            }
            tranList.Clear();
        }

    }
    #endregion

    #region 钱不足的弹框的显示
    //spend money is not enought or max is not enough
    //金币 钻石 点券 荣耀币 ....根据金额判断是否够
    public static bool HasEnoughMoney(MoneyType moneyType, int moneyValue, 
        bool isCashponReplaceDiamond = false, Action actionOfCashponReplaceDiamond = null, 
        Action EventOK = null, Action EventClose = null, bool isShowAskView = true)
    {
        bool hasEnough = false;

        string strFormat = string.Empty;

        PlayerData playData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;

        // The balance is cast to int before comparing. Exactly moneyValue counts as enough and
        // returns true with no UI shown.
        int currValue = (int)playData.GetMoney(moneyType);

        if (currValue >= moneyValue)
        {
            hasEnough = true;
        }
        else
        {
            // Recharge-button handler: runs EventOK first, then opens the recharge window for the
            // type that ShowMsgBoxForTotoRecharge passes in.
            Action<RechargeType> ac = (RechargeType rechargeType) =>
            {
                //活动需要拦截
                if (EventOK != null)
                {
                    EventOK();
                }
                SceneRecharge.CreateRechargeWindow(rechargeType);
            };

            // Opens the growth window for the short currency, used as the cancel action when
            // IsShowMoreGetPath allows the extra path.
            Action ac1 = () =>
            {
                SceneGrowUpSys.createWindow(moneyType);
            };
                        
            // CHAMPION always gets a two-second toast, whatever isShowAskView is.
            if (moneyType == MoneyType.CHAMPION) ///荣耀币
            {
                strFormat = Singleton<UIText>.Instance.GetTextValue("荣耀币不足");
                Toast.MakeText(strFormat, 2);
            }
            else if (moneyType == MoneyType.GOLD)
            {
                // Gold offers the LuckyCat recharge box only when asking is allowed and
                // GlobalConfig.IsOpenLuckyCat is set. Otherwise it falls back to a key toast.
                if (isShowAskView && GlobalConfig.IsOpenLuckyCat)
                {
                    strFormat = Singleton<UIText>.Instance.GetTextValue("Pay_NotEnoughGoldToRecharge");

                    if (!IsShowMoreGetPath())
                    {
                        ShowMsgBoxForTotoRecharge(strFormat, ac, RechargeType.LuckyCat, EventClose, EventClose, false);
                    }
                    else
                    {
                        ShowMsgBoxForTotoRecharge(strFormat, ac, RechargeType.LuckyCat, ac1, EventClose, true);
                    }
                }
                else
                {
                    strFormat = UIText.Str("金币不足");
                    Toast.MakeKeyText(strFormat);
                }                
            }
            else if (moneyType == MoneyType.CASHCOUPON) //点卷配置字符串
            {
                if (isShowAskView)
                {
                    strFormat = Singleton<UIText>.Instance.GetTextValue("Pay_NotEnoughCashponToRecharge");
                    ShowMsgBoxForTotoRecharge(strFormat, ac, RechargeType.Recharge, EventClose, EventClose, false);
                }
                else
                {
                    strFormat = UIText.Str("点券不足");
                }
            }
            else if (moneyType == MoneyType.DIAMOND)
            {
                // Without coupon replacement, a diamond shortfall shows an OK/cancel recharge box
                // only when isShowAskView is true.
                if (!isCashponReplaceDiamond)
                {
                    if (isShowAskView)
                    {
                        strFormat = UIText.Str("钻石不足,是否前往充值");
                        ShowMsgBoxForTotoRecharge(strFormat, ac, RechargeType.Recharge, EventClose, EventClose, false);
                    }
                    else
                    {
                        strFormat = UIText.Str("钻石不足");
                    }
                }
                else
                {
                    // Coupons are weighed at 10 diamonds each against the shortfall. Needing 100
                    // with 40 diamonds leaves 60, so 6 or more coupons offer the replacement box,
                    // and that box appears even when isShowAskView is false.
                    int cashpon = (int)playData.GetMoney(MoneyType.CASHCOUPON);
                    //钻石不足  点卷顶 点卷10钻石
                    //乘以10  真实的消耗钱   
                    if (cashpon * 10 >= moneyValue - currValue)
                    {
                        strFormat = Singleton<UIText>.Instance.GetTextValue("Pay_DiamondReplaceCashpon");

                        if (!IsShowMoreGetPath())
                        {
                            // In the replacement box, OK runs actionOfCashponReplaceDiamond and
                            // cancel runs EventOK, unless the growth path is available, in which
                            // case cancel opens the growth window.
                            ShowMsgBox(strFormat, actionOfCashponReplaceDiamond, EventOK, EventClose);
                        }
                        else
                        {
                            ShowMsgBox(strFormat, actionOfCashponReplaceDiamond, ac1, EventClose, true);
                        }
                    }
                    else
                    {
                        if (isShowAskView)
                        {
                            strFormat = Singleton<UIText>.Instance.GetTextValue("Pay_NotEnoughDiamondAndCashponToRecharge");

                            if (!IsShowMoreGetPath())
                            {
                                ShowMsgBoxForTotoRecharge(strFormat, ac, RechargeType.Recharge, EventClose, EventClose, false);
                            }
                            else
                            {
                                ShowMsgBoxForTotoRecharge(strFormat, ac, RechargeType.Recharge, ac1, EventClose, true);
                            }
                        }
                        else
                        {
                            strFormat = UIText.Str("钻石及代替的点券都不足");
                        }
                    }
                }
            }
        }

        // False whenever a prompt or toast was shown. The user's later choice arrives only through
        // the callbacks, never through this return value.
        return hasEnough;
    }


    /// <summary>
    /// 是否显示更多获取途径 跳转到充值界面传递的参数
    /// </summary>
    private static bool IsShowMoreGetPath()
    {
        // The extra get-path option is suppressed when the current scene's parent is House, Pvp or
        // TheLoveOfCupid. CurrentScene and its ParentScene must both be set when this runs.
        if ((Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.House) 
         || (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.Pvp)                
         || (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.TheLoveOfCupid))
        {
            return false;
        }

        return true;
    }

    private static void ShowMsgBoxForTotoRecharge(string showStr, Action<RechargeType> EventOK, RechargeType type,Action EventCancel,Action EventClose,bool isMoreGetPath = false)
    {
        // OK passes the preset recharge type to EventOK, CANCEL runs EventCancel and OTHER runs
        // EventClose; null callbacks are skipped, and isMoreGetPath is forwarded to the box.
        MsgBox.ShowWithMoreGetPath(showStr, MsgBoxType.OK_CANCEL, (MsgBoxEvent e) =>
        {
            if (e == MsgBoxEvent.OK_CLICK)
            {
                if (EventOK != null)
                {
                    EventOK(type);
                }
            }
            else if (e == MsgBoxEvent.CANCEL_CLICK)
            {
                if (EventCancel != null)
                {
                    EventCancel();
                }
            }
            else if (e == MsgBoxEvent.OTHER_CLICK)
            {
                if (EventClose != null)
                {
                    EventClose();
                }
            }
        },isMoreGetPath);
    }


    private static void ShowMsgBox(string showStr,Action EventOK, Action EventCancel, Action EventClose, bool isMoreGetPath = false)
    {
        // Uses the same event mapping as ShowMsgBoxForTotoRecharge, but OK takes no recharge type.
        MsgBox.ShowWithMoreGetPath(showStr, MsgBoxType.OK_CANCEL, (MsgBoxEvent e) =>
        {
            if (e == MsgBoxEvent.OK_CLICK)
            {
                if (EventOK != null)
                {
                    EventOK();
                }
            }
            else if (e == MsgBoxEvent.CANCEL_CLICK)
            {
                if (EventCancel != null)
                {
                    EventCancel();
                }
            }
            else if (e == MsgBoxEvent.OTHER_CLICK)
            {
                if (EventClose != null)
                {
                    EventClose();
                }
            }
        },isMoreGetPath);
    }
    #endregion

    #region 预设文件加载到UI上 -- 显示动态控件 
    /// <summary>
    /// path:Resources下的路径 
    /// </summary>
    public static void LoadPrefabAsyn(string path, Transform tranAnchor = null, Action<Transform> action = null)
    {
        // path is also passed as the loader's user data, which comes back as obj so a failed load
        // can log it.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (GameObject objTarget, object obj) =>
        {

            if (objTarget == null)
            {
                D.LogError("============ load prefab is fail !! path = " + obj);
                return;
            }

            var tranNew = GameObject.Instantiate(objTarget).transform;

            // The instance is parented first and its local transform reset afterwards, so it lands
            // at the anchor's origin with unit scale and no rotation. Without an anchor, the reset
            // applies in world space.
            if (tranAnchor != null)
            {
                tranNew.parent = tranAnchor;
            }
            tranNew.localPosition = Vector3.zero;
            tranNew.localScale = Vector3.one;
            tranNew.localRotation = Quaternion.Euler(Vector3.zero);

            // Activation happens before the callback, so action receives an already active object.
            tranNew.gameObject.SetActive(true);

            if (action != null)
            {
                action(tranNew);
            }

        }, path);
    }
    #endregion

    #region 场景跳转及购买
    public static bool CanPushNewScene(SceneId sceneId, int subId1, int subId2, out string strError)
    {
        strError = string.Empty;
        // A SceneId cast from an int may be undefined, so this check runs before the enum name is
        // used to look up the scene.
        if (!Enum.IsDefined(typeof(SceneId), sceneId))
        {
            strError = "============= SceneId 不包含该值 SceneId = " + sceneId;
            D.LogError(strError);
            Toast.MakeText(strError, 2f, ToastMark.correct);
            return false;
        }

        // Scenes are looked up by their SceneId name. Only subId1 reaches scene.Loadable, which
        // also fills strError.
        SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(sceneId.ToString());
        if (scene == null)
        {
            strError = "不合法场景 不能跳转";
            return false;
        }
        bool canLoad = scene.Loadable(subId1, out strError);
        return canLoad;
    }

    public static bool JumpToScene(SceneId sceneId, int subId, out string strErr)
    {
        strErr = string.Empty;
        bool canJump = true;
        // An undefined id logs and toasts but returns false with strErr left empty, unlike the
        // missing-scene case below.
        if (!Enum.IsDefined(typeof(SceneId), sceneId))
        {
            D.LogError("============= SceneId 不包含该值 SceneId = " + sceneId);
            Toast.MakeText("SceneId 不包含该值 SceneId = " + sceneId, 2f, ToastMark.correct);
            canJump = false;
        }
        else
        {
            SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(sceneId.ToString());
            if (scene == null)
            {
                strErr = "不合法场景 不能跳转";
                return false;
            }

            canJump = scene.Loadable(subId, out strErr);
            if (canJump)
            {
                // Lovers enters through its own call instead of AutoPush. For Through with a
                // nonzero subId, ThroughDefines splits subId into a chapter and section and stores
                // them as the jump target before AutoPush.
                if (sceneId == SceneId.Lovers)
                {
                    SceneLovers.EnterLoversScene();
                }
                else
                {
                    if (sceneId == SceneId.Through && subId != 0)
                    {
                        int chapterId = 0;
                        int sectionId = 0;
                        ThroughDefines.GetSection(subId, out chapterId, out sectionId);
                        ThroughDefines.SetJumpTo(chapterId, sectionId);
                    }
                    Singleton<SceneManager>.Instance.AutoPush(sceneId, subId, false);
                }
            }
        }
        return canJump;
    }

    public static void GlobalJumpOrBuy(string strContent, out string strErr, Action acJump = null, int jumpType = 0)
    {
        strErr = string.Empty;
        if (string.IsNullOrEmpty(strContent))
        {
            strErr = "===== strContent is null or empty";
            Toast.Debug(strErr, 0);
            return;
        }

        D.Log("jumpStr = " + strContent);

        // jumpType 0 and 1 open the trimmed strContent in a web view and pass jumpType along.
        // Non-SDK builds get a warning toast, but ShowWebView still runs.
        if (jumpType == 0 || jumpType == 1)
        {
            strContent = strContent.Trim();
            D.Log("urlType = " + jumpType + "\turl = " + strContent);
            if (!EnvUtil.IsSdk())
            {
                Toast.MakeText("== activity == basic 包没法跳转HTML5页面", 2f, ToastMark.correct);
            }
            Toast.Debug(strContent, 0);
            Singleton<HeroPluginBridge>.Instance.ShowWebView(strContent, jumpType);
        }
        else if (jumpType == 2)
        {
            int sceneIdValue = 0;
            int subId = 0;
            // Commas become '*', so "12,3" and "12*3" both parse as scene 12, sub 3. Parts after
            // the second are ignored, and acJump runs only after a successful jump.
            strContent = strContent.Replace(',', '*');
            string[] pathParts = strContent.Split('*');
            if (pathParts.Length < 2)
            {
                strErr = "跳转路径不合法：jumpPath = " + strContent;
                Toast.Debug(strErr, 0);
            }
            else if (int.TryParse(pathParts[0], out sceneIdValue) && int.TryParse(pathParts[1], out subId))
            {
                if (!JumpToScene((SceneId)sceneIdValue, subId, out strErr))
                {
                    Toast.MakeText(strErr, 2f, ToastMark.correct);
                }
                else if (acJump != null)
                {
                    acJump();
                }
            }
            else
            {
                strErr = "跳转路径不合法：jumpPath = " + strContent;
                Toast.Debug(strErr, 0);
            }
        }
        else if (jumpType == 3)
        {
            // jumpType 3 reads the whole string as a prop id and opens the purchase window. Any
            // other jumpType does nothing and leaves strErr empty.
            int propId = 0;
            if (int.TryParse(strContent, out propId))
            {
                MsgBoxPurchase.CreateGlobalPurchasePropWindow(propId, null, null, null);
            }
            else
            {
                strErr = "======= 商品ID有误： ID = " + strContent;
                Toast.Debug(strErr, 0);
            }
        }
    }
    #endregion

    #region 截屏
    public static IEnumerator ScreenCapture(Camera cam1, Rect rectRenderTex, Rect rectCutOut, string fileFullPath, Camera cam2 = null, Camera cam3 = null, bool saveFile = false, Action<Texture2D> ac = null)
    {
        // Waits for the end of the frame, so this method only works when run as a coroutine.
        yield return new WaitForEndOfFrame();

        // The temporary render texture is sized by rectRenderTex with a 16-bit depth buffer and is
        // released before the method ends.
        RenderTexture mRender = RenderTexture.GetTemporary((int)rectRenderTex.width, (int)rectRenderTex.height, 16, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        mRender.name = "Capture";
        mRender.hideFlags = HideFlags.DontSave;

        RenderTexture oldTexture1 = null;
        RenderTexture oldTexture2 = null;
        RenderTexture oldTexture3 = null;

        // Each given camera renders into the same texture in the order cam1, cam2, cam3, with its
        // previous target saved for restoring.
        oldTexture1 = cam1.targetTexture;
        cam1.targetTexture = mRender;
        cam1.Render();

        if (cam2 != null)
        {
            oldTexture2 = cam2.targetTexture;
            cam2.targetTexture = mRender;
            cam2.Render();
        }
        if (cam3 != null)
        {
            oldTexture3 = cam3.targetTexture;
            cam3.targetTexture = mRender;
            cam3.Render();
        }

        // ReadPixels copies rectCutOut from the active render texture into the new texture at 0,0,
        // so rectCutOut must lie inside rectRenderTex.
        RenderTexture.active = mRender;
        Texture2D mTexture = new Texture2D((int)rectCutOut.width, (int)rectCutOut.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(rectCutOut, 0, 0);
        mTexture.Apply();

        // Camera targets are restored and the active texture cleared before the temporary texture
        // is released.
        cam1.targetTexture = oldTexture1;
        if (cam2 != null)
        {
            cam2.targetTexture = oldTexture2;
        }
        if (cam3 != null)
        {
            cam3.targetTexture = oldTexture3;
        }

        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(mRender);

        // The Texture2D is not destroyed here; it is optionally written as PNG and then handed to
        // ac.
        if (saveFile)
        {
            byte[] bytes = mTexture.EncodeToPNG();
            File.WriteAllBytes(fileFullPath, bytes);
        }

        if (ac != null)
        {
            ac(mTexture);
        }
    }

    public static void FullScreenCapture(Camera cam1, string fileFullPath, Camera cam2 = null, Camera cam3 = null, bool saveFile = false, Action<Texture2D> ac = null)
    {
        Rect rectScreen = new Rect(0, 0, NGUITools.screenSize.x, NGUITools.screenSize.y);
        // A static class cannot start coroutines, so the capture runs on the GlobalDelegate view,
        // and results arrive later through ac.
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(ScreenCapture(cam1, rectScreen, rectScreen, fileFullPath, cam2, cam3, saveFile, ac));
    }

    public static void PartScreenCapture(Camera cam1, Rect rectCutOut, string fileFullPath, Camera cam2 = null, Camera cam3 = null, bool saveFile = false, Action<Texture2D> ac = null)
    {
        // Renders at full screen size but reads back only rectCutOut.
        Rect rectScreen = new Rect(0, 0, NGUITools.screenSize.x, NGUITools.screenSize.y);
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(ScreenCapture(cam1, rectScreen, rectCutOut, fileFullPath, cam2, cam3, saveFile, ac));
    }
    #endregion

    #region 获得屏幕可用区域的矩形   20140225
    public static Rect GetPixelRectOfWidget(UIRoot root, int uiWidth, int uiHeight)
    {
        Rect rect = new Rect(0, 0,  NGUITools.screenSize.x, NGUITools.screenSize.y);

        // Scales the UI size to pixels by the ratio of screen size to the UIRoot active size.
        // Example: screen 1920×1080, active 1280×720 and UI 640×360 give 958×538 at (481, 271).
        int targetWidth = Mathf.CeilToInt(uiWidth * NGUITools.screenSize.x / root.activeWidth) - 2; //计算保留2像素之后的宽度

        int targetHeight = Mathf.CeilToInt(uiHeight * NGUITools.screenSize.y / root.activeHeight) - 2;// 保留2像素之后的高度

        int nX = ((int)NGUITools.screenSize.x - targetWidth) / 2;
        int nY = ((int)NGUITools.screenSize.y - targetHeight) / 2;

        Rect rectResult = new Rect(nX,nY, targetWidth,targetHeight);

        return rectResult;
    }
    #endregion

    #region 归还所有的子对象
    public static void RemoveAllChildren(Transform tran)
    {
        // The child count is read once and index 0 is destroyed each pass. DestroyImmediate
        // removes the child at once, so the next one shifts to index 0, whereas a deferred Destroy
        // would leave the same child there every pass.
        for (int i = 0, icount = tran.childCount; i < icount; i++)
        {
            Transform tranChild = tran.GetChild(0);

            GameObject.DestroyImmediate(tranChild.gameObject);
        }
        // DetachChildren then unparents anything still attached.
        tran.DetachChildren();
    }
    #endregion

    #region 获得车子部件名字
    /// <summary>
    /// 获得car part 的名字 S3中读取规则不是固定的 如果读取失败 返回空
    /// </summary>
    public static string[] GetNameByCarPart(CarPart part)
    {
        // Wheels return two names, right back then right front. A part not handled in the switch
        // returns an empty array.
        List<string> listName = new List<string>();
        switch(part)
        {
            case CarPart.FRONT_BODY:
                listName.Add(CAR_MODEL.carFrotBody);
                break;
            case CarPart.MID_BODY:
                listName.Add(CAR_MODEL.carMidBody);
                break;
            case CarPart.BACK_BODY:
                listName.Add(CAR_MODEL.carBackBody);
                break;
            case CarPart.CAR_WHELL:
                listName.Add(CAR_MODEL.CarRightBackWheel);
                listName.Add(CAR_MODEL.CarRightFrontWheel);
                break;
            case CarPart.CAR_SEAT:
                listName.Add(CAR_MODEL.carSeat);
                break;
        }
        return listName.ToArray();
    }
    #endregion


    #region  指引弹框、游戏推荐、邀请弹框、星系群发、抽奖弹框、 亲密框

    public static void LockPop(string key, string msg = "")
    {
        // Pauses PvpInvitationAlert, GuildDefine's go-to-guild-rank prompt and SceneLovers under
        // one key; only the guild-rank prompt receives msg. UnLockPop resumes all three with the
        // same key.
        PvpInvitationAlert.Pause(key);
        //游戏推荐
        GuildDefine.PauseGoToGuildRank(key,msg);
        //亲密框
        SceneLovers.Pause(key);
    }

    public static void UnLockPop(string key)
    {
        PvpInvitationAlert.Resume(key);
        //游戏推荐
        GuildDefine.ResumeGoToGuildRank(key);
        //亲密框
        SceneLovers.Resume(key);
    }

    public static void LockPop<T>(string msg = "")
    {
        // The key is the type's short Name, so types with the same name in different namespaces
        // share a key; pair each call with UnLockPop of the same T.
        string key = typeof(T).Name;
        LockPop(key, msg);
    }

    public static void UnLockPop<T>()
    {
        string key = typeof(T).Name;
        UnLockPop(key);
    }

    #endregion

}
