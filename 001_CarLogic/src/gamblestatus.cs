/*
 * Static lists of left counts and times, plus a configured coin count.
 */
using System.Collections.Generic;

public class GambleStatus
{
    public static List<int> LeftCount;
    public static List<int> LeftTime = null;
    public static int CoinCfgCount;
}
