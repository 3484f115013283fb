/*
 * Static storage for two announcement lists, system and HuoDong, shared for the life of the
 * process.
 */
using System.Collections.Generic;

public class Announce_Data
{
    public static List<AnnounceSingleVo> AnnounceSystemList = new List<AnnounceSingleVo>();
    public static List<AnnounceSingleVo> AnnounceHuoDongList = new List<AnnounceSingleVo>();
}
