/*
 * Converts a count of seconds since 1970 UTC into local-time date text in month-day-year order,
 * with month and day padded to two digits.
 */
using System;

public class FriendCommon 
{
    public static string getApplyTimeFormat(int nTime)
    {
        string strTime = string.Empty;
        long lTime = nTime;
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0);
        DateTime dtResult = dtStart.AddSeconds(lTime).ToLocalTime();
        strTime = string.Format("{0:D2}-{1:D2}-{2:G}", dtResult.Month, dtResult.Day, dtResult.Year);
        return strTime;
    }

}
