/*
 * Shared VIP helpers and static state. ParseDesConfig fills two maps, one of descriptions and one
 * of diamond costs, from VipInfo table rows keyed by VIP level; callers load them lazily by
 * checking for null. The other helpers map a level to an ad background sprite name and wrap text
 * in an NGUI colour tag.
 */
using System.Collections.Generic;

class VipCommon
{

    /// <summary>
    /// The top VIP level; UITopVipBar clamps the next-level icon to this value and treats it as
    /// full progress.
    /// </summary>
    public static int max_level = 10;
    public static Dictionary<int, string> dicVipDesData = null; 
    public static Dictionary<int, int> dicVipCost = null;
    /// <summary>
    /// Holds one entry per level from 1 to 15, indexed by level - 1.
    /// </summary>
    private static string[] superAdPic = {
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0002_Background_Normal",
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0003_Background_Normal",
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0004_Background_Normal",
                                             "HotScene_VIPguanggao0005_Background_Normal",
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0006_Background_Normal",
                                             "HotScene_VIPguanggao0007_Background_Normal",
                                             "HotScene_VIPguanggao0001_Background_Normal",
                                             "HotScene_VIPguanggao0008_Background_Normal",
                                             "HotScene_VIPguanggao0009_Background_Normal"
                                         }; 

	/// <summary>
	/// Reuses the existing maps instead of clearing them, so a second call with the same table
	/// throws on duplicate keys. Callers therefore call it only while the map they need is still
	/// null.
	/// </summary>
	public static void ParseDesConfig()
	{
        if (dicVipDesData == null)
            dicVipDesData = new  Dictionary<int, string>();

        if (dicVipCost == null)
            dicVipCost = new  Dictionary<int, int>();

        List<VipInfo> vipInfos = TableReader.GetInfos<VipInfo>(null);
        foreach (var vip in vipInfos)
        {
            dicVipDesData.Add(vip.vip, vip.desc);
            dicVipCost.Add(vip.vip, vip.cost);
        }
	}

	/// <summary>
	/// Level 1 reads element 0; level 0 or a level above 15 throws IndexOutOfRangeException.
	/// </summary>
	public static string getSuperAdPicPathByVipLevel(int level) {
		return superAdPic[level - 1];
	}
	
	/// <summary>
	/// Builds an NGUI colour tag, for example "[FBAB23]text[-]".
	/// </summary>
	public static string makeHighlightText(string origin, string color = "FBAB23")	
	{
		return string.Format("[{0}]{1}[-]", color, origin);
	}
	
	/// <summary>
	/// Integer overload: makeHighlightText(250) returns "[FBAB23]250[-]".
	/// </summary>
	public static string makeHighlightText(int origin, string color = "FBAB23")
	{
		return string.Format("[{0}]{1}[-]", color,origin);		
	}
}
