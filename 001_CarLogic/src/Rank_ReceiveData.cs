/*
 * Decodes ranking-related server packets into the shared static Rank_Data store, then notifies the
 * matching Rank_Action callback. Listeners get little or nothing in the call itself and must read
 * Rank_Data afterwards, so each store has to finish before its notification. Both ranking list
 * responses share DecodeRankData, which clears RankItemList and rebuilds it from parallel
 * per-player lists in the packet. Rank types 101 to 198 go to the map challenge callbacks and all
 * others to the general ones. A static helper also formats race times in milliseconds as text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetModule;


public class Rank_ReceiveData {



    public int m_recevieCount;

    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    private static Rank_ReceiveData instance;
    public static Rank_ReceiveData Instance
    {
        get {
            if (instance == null)
            {
                instance = new Rank_ReceiveData();
            }
            return Rank_ReceiveData.instance;
        }
    }
   



    /// <summary>
    /// 解码排行榜数据
    /// </summary>
    /// <param name="pack"></param>
    private void DecodeRankData(NetPacket pack,ref int m_rankType,ref int m_startRank,ref int m_listCount)
    {
        // Clearing first makes the list hold only this packet's page; the ref parameters hand the
        // header values back to the calling response method.
        Rank_Data.RankItemList.Clear();
        m_rankType = (int)pack.GetField("rank_type");
        m_startRank = (int)pack.GetField("start_rank");
        m_listCount = (int)pack.GetField("count");
		// The player's own best score, rank and rank change are stored whatever the list contents.
		Rank_Data.playerBestScore = (int)pack.GetField<int>("best");
		Rank_Data.playerRank = (int)pack.GetField<int>("role_rank");
		Rank_Data.playerRankChange = (int)pack.GetField<int>("rank_up");
		Rank_Data.new_up = (int)pack.GetField<int>("new_up");
		// ids, names and scores are parallel lists that are indexed without a null check, so each
		// must hold at least count entries.
		List<int> id = (List<int>)pack.GetField("ids");
		List<int> fereSgrades = (List<int>)pack.GetField("fereNobleGrades");
		List<int> fereSlevel = (List<int>)pack.GetField("fereNobleLevels");
		List<int> svipGrades = null;
		List<int> svipLevels = null;
		List<NetPacket> QqVipInfos = null;
        // Optional lists are read only when present; a list left null is skipped field by field in
        // the loop below.
        if(pack.HasField("nobleGrades" , "DEFAULT"))
		    svipGrades = (List<int>)pack.GetField<List<int>>("nobleGrades");
        if (pack.HasField("nobleLevels" , "DEFAULT"))
	        svipLevels = (List<int>)pack.GetField<List<int>>("nobleLevels");
        if (pack.HasField("qqVipInfos", "DEFAULT"))
            QqVipInfos = pack.GetField<List<NetPacket>>("qqVipInfos");
		List<string> fereName = null;
		List<int> fereSex = null;
		// Fere names and sexes are optional: a null GetField result leaves the list null, so the
		// loop skips it.
		var tempFereName = pack.GetField("fereNames");
		var tempFereSex = pack.GetField("fereSexs");
		if(tempFereName != null){
			fereName = (List<string>)pack.GetField("fereNames");
		}
		if(tempFereSex != null){
			fereSex = (List<int>)pack.GetField("fereSexs");
		}
		List<string> name = (List<string>)pack.GetField("names");
		List<int> score = (List<int>)pack.GetField("scores");
		List<int> level = null;
		var tempSex = pack.GetField("sexs");
		// vips is indexed only while i is below its Count, so a shorter vip list leaves vip at its
		// default for the later entries.
		var vipList = pack.GetField<List<int>>("vips");
		List<int> sex = null;
		if (tempSex != null)
		{
			sex = (List<int>)tempSex;
		}
		List<int> fereids = null;
		var tempFereIds = pack.GetField("fereIds");
		if(tempFereIds != null){
			fereids = (List<int>)tempFereIds;
		}

        var tempLevel = pack.GetField("levels");

		if (tempLevel != null)
		{
			level = (List<int>)tempLevel;
		}
		// Logos and qualify ranks are read only for their own rank type; the loop checks the same
		// type before indexing, so the empty list is never indexed.
		List<int> guildLogos = new List<int>();
		if (m_rankType == RankType.typeGuild)
		{
			guildLogos = pack.GetField<List<int>>("logos");
		}
		List<int> qualifyRanks = new List<int>();
		if (m_rankType == RankType.type1001)
		{
			qualifyRanks = pack.GetField<List<int>>("qualifyRanks");
		}
		var tempAva = pack.GetField ("avatars");
		List<string> avatars = null;
		if (tempAva != null) {
			avatars =(List<string>)tempAva;
		}
        // rankIndex counts on from start_rank; for example, start_rank 11 with count 10 gives
        // entries ranked 11 to 20.
        for (int i = 0; i < m_listCount; i++)
        {
            RankItemVo rankItemVo = new RankItemVo();
			rankItemVo.rankPlayerId = id[i];
			rankItemVo.rankScore = score[i];
			rankItemVo.rankPlayerName = name[i];
			rankItemVo.rankIndex = m_startRank+i;
			rankItemVo.rankType = m_rankType;
			if(svipGrades!=null){
				rankItemVo.svipGrade = svipGrades [i];
			}
			if(svipLevels!=null){
				rankItemVo.svipLevel = svipLevels [i];
			}
			if(QqVipInfos!=null){
				rankItemVo.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(QqVipInfos[i]);
			}
			if(fereName!=null){
				rankItemVo.rankFereName = fereName [i];
			}
			if(fereSex!=null){
				rankItemVo.rankFereSex = (SexType)fereSex [i];
			}
			if(fereids!=null){
				rankItemVo.rankFereId = fereids [i];
			}


			if(fereSgrades!=null){
				rankItemVo.fereSvipGrade = fereSgrades [i];
			}

			if(fereSlevel!=null){
				rankItemVo.fereSviplevel = fereSlevel [i];
			}
			if(sex!=null)
			rankItemVo.sex = (SexType)sex[i];
			if(i < vipList.Count)
			rankItemVo.vip = vipList [i];

			if(level!=null)
			rankItemVo.rankLevel = level[i];
			if (m_rankType == RankType.typeGuild)
				rankItemVo.logoId = guildLogos [i];
			if (m_rankType == RankType.type1001)
				rankItemVo.qualifyRank = qualifyRanks [i];
			if (avatars != null) {
				rankItemVo.avatar = avatars [i];
			}
            Rank_Data.RankItemList.Add(rankItemVo);
        }
    }

    /// <summary>
    /// 响应排行榜列表
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseRankList(NetPacket pack)
    {
        int m_rankType = 0;
        int m_startRank = 0;
        int m_listCount = 0;
        // DecodeRankData fills the three locals through ref, so routing uses this packet's rank
        // type.
        DecodeRankData(pack,ref m_rankType,ref m_startRank,ref m_listCount);
        // The bounds are exclusive: 150 goes to the map challenge callback, while 100 and 199 go
        // to the general one.
        if (m_rankType > 100 && m_rankType < 199) //地图挑战
        {
			Rank_Action.Instance.OnReceiveTotalRankListOfMapChanllenge(m_rankType,m_startRank,m_listCount);
        }
        else
        {
            Rank_Action.Instance.onReceiveRankList(m_rankType, m_startRank, m_listCount);
        }
    }

    /// <summary>
    /// 响应周排行榜列表
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseRankWeekList(NetPacket pack)
    {
        int m_rankType = 0;
        int m_startRank = 0;
        int m_listCount = 0;
        DecodeRankData(pack, ref m_rankType, ref m_startRank, ref m_listCount);
        if (m_rankType > 100 && m_rankType < 199) //地图挑战
        {
           Rank_Action.Instance.OnReceiveWeekRankListOfMapChanllenge(m_rankType,m_startRank,m_listCount);
        }
        else
        {
            Rank_Action.Instance.onReceiveRankWeekList(m_rankType, m_startRank, m_listCount);
        }
    }

    /// <summary>
    /// 响应公会排行和爱侣排行,进入公会的判断
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseCheckGuildRank(NetPacket pack)
    {
        // Each flag below is true only when its field is 0; any other value gives false.
        int weekRank = (int)pack.GetField("week");
        int sumRank = (int)pack.GetField("total");
        int loveWeekRank = (int)pack.GetField("loverWeek");
        int loveSumRank = (int)pack.GetField("loverTotal");

        bool isWeekRank = weekRank == 0;
        bool isSumRank = sumRank == 0;
        bool isLoveWeekRank = loveWeekRank == 0;
        bool isLoveSumRank = loveSumRank == 0;

        Rank_Action.Instance.onReceiveCheckGuildRank(isWeekRank, isSumRank, isLoveWeekRank, isLoveSumRank);
    }

    /// <summary>
    /// 响应赛车排行榜昨天赛道ID
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseRankRaceMapId(NetPacket pack)
    {
        // Both map ids are stored before the listener is notified, so it can read them from
        // Rank_Data.
        Rank_Data.yesterdayMapId = (int)pack.GetField("map_id_old");
        Rank_Data.todayMapId = (int)pack.GetField("map_id");
        D.Log("9999999999999 yes>> " + Rank_Data.yesterdayMapId);
        D.Log("9999999999999 tod>> " + Rank_Data.todayMapId);
        Rank_Action.Instance.onReceiveRankRaceMapId();
    }

    /// <summary>
    /// 响应排行榜周奖励
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseRankWeekAward(NetPacket pack)
    {
        // The list is cleared even when reward_list is missing; in that case no callback fires and
        // the list stays empty.
        Rank_Data.RankAwardInfoList.Clear();
        int rankType = (int)pack.GetField("rank_type");
        var awardList = pack.GetField("reward_list");
        if (awardList != null)
        {
            // If reward_list is not a list of packets, no entries are added but the callback below
            // still fires.
            if (awardList is List<NetPacket>)
            {
                var listPack = (awardList as List<NetPacket>);
                for (int i = 0; i < listPack.Count; i++)
                {
                    RankAwardInfoVo vo = new RankAwardInfoVo();
                    vo.From = (int)listPack[i].GetField("from");
                    vo.To = (int)listPack[i].GetField("to");
                    vo.BoxId = (int)listPack[i].GetField("boxId");
                    vo.rankType = rankType;
                    Rank_Data.RankAwardInfoList.Add(vo);
                }
            }
            // Type 100 goes to the map challenge week award callback; every other type goes to the
            // general award callback.
            if (rankType == 100)
            {
                if (Rank_Action.Instance.onReceiveWeekRankListAwardOfMapChallenge != null)
                {
                    Rank_Action.Instance.onReceiveWeekRankListAwardOfMapChallenge(rankType);
                }
            }
            else
            {
                Rank_Action.Instance.onReceiveRankAwardInfo();
            }
        }
    }

    /// <summary>
    /// 响应赛道排行奖励
    /// </summary>
    public void ResponseMapRankAward(NetPacket pack)
    {
        Rank_Data.RankAwardInfoList.Clear();
        // froms, tos and rewards are parallel arrays; the loop runs over tos.Length, so the other
        // two need at least that many entries.
        int[] froms = pack.GetField<int[]>("froms");
        int[] tos = pack.GetField<int[]>("tos");
        string[] rewards = pack.GetField<string[]>("rewards");
        for (int i = 0, count = tos.Length; i < count; i++)
        {
            RankAwardInfoVo vo = new RankAwardInfoVo();
            vo.From = froms[i];
            vo.To = tos[i];
            vo.reward = rewards[i];
            Rank_Data.RankAwardInfoList.Add(vo);
        }
        if (Rank_Action.Instance.onGetMapRankRewardOk != null)
        {
            Rank_Action.Instance.onGetMapRankRewardOk();
        }
    }

    /// <summary>
    /// 获取十个榜头部玩家ID和名称列表
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseTopOnePlayerList(NetPacket pack)
    {
        // The three lists are replaced together and stay parallel: entry i of each describes the
        // top player of one rank type.
        Rank_Data.RankTypes = pack.GetField<List<int>>("rank_types");
        Rank_Data.RankRoleIds = pack.GetField<List<int>>("role_ids");
        Rank_Data.RankRoleNames = pack.GetField<List<string>>("role_names");
		Rank_Action.Instance.onReceiveRankTopOnePlayerList();
    }

    /// <summary>
    /// 计算时间
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string calculateTime(int time)
    {
        // Turns milliseconds into "MM:SS:CC". For 83456: minutes 1, seconds 23, remainder 456,
        // which is padded to three digits and cut to "45", giving "01:23:45". For a remainder of 7
        // the text is "007", cut to "00".
        string seconds = string.Empty;
        string milleseconds = string.Empty;
        // Minutes are not capped at 60; D2 pads to two digits but allows more, e.g. 100 minutes
        // gives "100".
        int minutes = time / 1000 / 60;
        int theRestSecond = time / 1000 % 60;
        int theRestmillesecond = time - minutes * 60 * 1000 - theRestSecond * 1000;
        if (theRestSecond < 10)
            seconds = "0" + theRestSecond.ToString();
        else
            seconds = theRestSecond.ToString();
        if (theRestmillesecond >= 100)
            milleseconds = theRestmillesecond.ToString();
        else if ((theRestmillesecond >= 10) && (theRestmillesecond < 100))
            milleseconds = "0" + theRestmillesecond.ToString();
        else
            milleseconds = "00" + theRestmillesecond.ToString();
        // Dropping the last of the three digits truncates to hundredths rather than rounding.
        milleseconds = milleseconds.Remove(milleseconds.Length - 1, 1);
        return minutes.ToString("D2") + ":" + seconds + ":" + milleseconds;
    }

    /// <summary>
    /// 字符串转换成int数组
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private int[] StringToIntArray(string info)
    {
        // Splits on '|' and parses each piece; int.Parse throws on any non-numeric or empty piece,
        // so an empty input string throws.
        string[] stringArray = info.Split('|');
        List<int> intList = new List<int>();
        foreach (string value in stringArray)
        {
            intList.Add(int.Parse(value));
        }
        int[] intArray = intList.ToArray();
        return intArray;
    }

    /// <summary>
    /// 字符串转换成bool数组
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private bool[] StringToBoolArray(string info)
    {
        string[] stringArray = info.Split('|');
        List<bool> boolList = new List<bool>();
        foreach (string value in stringArray)
        {
            // Only the exact text "1" counts as true; anything else, including "true", gives
            // false.
            if (value == "1")
            {
                boolList.Add(true);
            }
            else
            {
                boolList.Add(false);
            }
        }
        bool[] boolArray = boolList.ToArray();
        return boolArray;
    }

    public void ClearActions()
    {
        // Clearing is handed to Rank_Action, which owns the listeners this class notifies.
        Rank_Action.Instance.ClearActions();
    }
}
