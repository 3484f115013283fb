/*
 * Static parallel lists of template ids, counts, days and specials.
 */
using System.Collections.Generic;

public class GambleResultCost
{
    public static List<int> TemplateIds = null;
    public static List<int> Counts;
    public static List<int> Days;
    public static List<int> Specials;
}
