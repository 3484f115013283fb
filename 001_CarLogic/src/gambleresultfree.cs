/*
 * Static free-result fields; IsSuccess starts at -1, and the lists stay null until assigned.
 */
using System.Collections.Generic;

public class GambleResultFree
{
    public static int IsSuccess = -1;
    public static List<int> TemplateIds;
    public static List<int> Counts;
    public static GambleCurrencyType CurrencyType;
    public static int LeftTime;
    public static int LeftCount;
    public static List<int> Days;
    public static List<int> Specials;
}
