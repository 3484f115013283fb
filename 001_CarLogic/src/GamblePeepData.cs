/*
 * Static shared lists of ids and specials; Ids is null until something assigns it.
 */
using System.Collections.Generic;

public class GamblePeepData
{
    public static List<int> Ids = null;
    public static List<int> Specials;
}
