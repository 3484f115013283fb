/*
 * Holds guild-wide constants, config tables and helper functions for the guild screens. Tables
 * such as level, price and removal values have no initializer and are read by the helpers, while
 * logo lists, post numbers and window tab indexes are fixed in code. Helpers turn server values
 * into display text through UIText keys, check the local player's post through GlobalData, and
 * pack a logo into one integer. Jumps to the guild scene are gated by a static lock that
 * PauseGoToGuildRank sets and a callback registered with OpenClosePairing clears.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;
using System;

public static class GuildDefine
{
	public const int PAGE_COUNT = 20;		//分页显示人数

	public const string SPRITE_NAME_GOLD = "Common_qianqian_Background_Normal";//金币支付图片显示

	public const string SPRITE_NAME_DIAMOND = "Common_zuanshi_Background_Normal";//钻石支付图片显示
    public const string SPRITE_NAME_COUPON = "Common_dianquanicon_Background_Normal";//点券支付图片显示

	public const string SPRITE_NAME_BTN_ENABLE = "Common_cianniu_Button_Pressed";//能购买
	public const string SPRITE_NAME_BTN_DISABLE = "Common_cianniu_Button_Hover";//不能购买
	public static int[] GuildLevel;
	public static int[] GuildMemberMax;		//每一级最大人数
	public static int[] GuildSkill;			//每一级技能数量
	public static int[] IntegralThreshold;	//升级到车队级别需要的车队积分
	public static int[] PriceLevelUp;		//每次升级需要消耗的车队经验
	public static int[] UnlockShopItemID;	//解锁商铺对应的物品ID
	public static int[] UnlockShopLimited;	//解锁商铺需要的车队等级
	public static int[] SkillIdOpen;		//技能Id
	public static int[] RemoveMemberIntegralZone;        //剔除成员，扣除车队贡献度的区间
	public static int[] RemoveMemberIntegralRank;         //剔除成员，扣除车队贡献度的比例
	public static int CreateGuildPrice;						//创建车队的消耗
	/// <summary>
	/// Currency id read by CreateGuildPriceCurrencySprteName; it stays 0 until assigned.
	/// </summary>
	public static int CreateGuildPriceCurrency = 0;			//创建车队消费的货币种类
	/// <summary>
	/// Maps the creation currency to its icon sprite; an id that is not gold, diamond or coupon
	/// gives an empty name.
	/// </summary>
	public static string CreateGuildPriceCurrencySprteName
	{
		get 
		{
			switch(CreateGuildPriceCurrency)
			{
			case Currency.Gold.Id:
				return SPRITE_NAME_GOLD;
			case Currency.Diamond.Id:
				return SPRITE_NAME_DIAMOND;
            case Currency.Coupon.Id:
				return SPRITE_NAME_COUPON;
			default:
				return string.Empty;
			}
		}
	}

	public static List<GuildRequirementVo> GuildRequirementList = new List<GuildRequirementVo>();

	//依靠职位配置可以控制的人数
	private static int[] officialCtrlAmount = new int[] { 6, 4, 3 };

	public static List<GuildDonationVo> GuildDonationList = new List<GuildDonationVo>();

	//依靠职位配置可以控制的人数
	public static int GetAmountCanCtrl(int officialLevel)
	{
		// Any level at or past the array length returns -1, so level 3 and above get -1, while
		// level 1 gives 4.
		if(officialCtrlAmount.Length <= officialLevel)
			return -1;
		return officialCtrlAmount[officialLevel];
	}

	//计算被剔除玩家扣除的车队积分，（被剔除者的）
	public static int GetRemoveMemberIntegral(int memberIntegral)
	{
		float f;
		// Walks the zones in order and uses the percentage paired with the first bound the
		// integral is below, rounding the deduction up; a value at or above every bound uses the
		// last percentage. With zones {100, 500} and ranks {10, 20}, an integral of 250 falls in
		// zone 1 and loses ceil(250*20/100)=50. Expects a non-empty zone array and a rank array at
		// least as long.
		for(int i=0; i<RemoveMemberIntegralZone.Length; i++)
		{
			if(memberIntegral < RemoveMemberIntegralZone[i])
			{
				f = (float)memberIntegral * RemoveMemberIntegralRank[i] / 100f;

				return Mathf.CeilToInt(f);
			}
		}
		f = (float)memberIntegral * RemoveMemberIntegralRank[RemoveMemberIntegralZone.Length-1] / 100f;

		return Mathf.CeilToInt(f);
	}
	
	/// <summary>
	/// Lower numbers are higher posts; the manager checks below compare with &lt;= against these
	/// values, so their order matters. MEMBER and ELITE share 3.
	/// </summary>
	public static readonly int CAPTAIN	   = 0;		//队长	
	public static readonly int VICECAPTAIN   = 1;		//副队长
	public static readonly int ELDER		   = 2;		//长老
	public static readonly int MEMBER = 3;		//成员
	public static readonly int ELITE = 3;		//精英

	public static readonly int VETERAN      = 4;		//正式成员
	public static readonly int FORMAL      = 5;		//正式成员
	public static readonly int NOVICE      = 6;		//新成员
	public static readonly int ROOKIE      = 7;		//新成员
	
	/// <summary>
	/// Tab indexes of the guild window; SUB_JOIN and SUB_CREATE below index a separate window and
	/// reuse 0 and 1.
	/// </summary>
	public static readonly int SUB_INFORMATION  = 0;		//普通成员
	public static readonly int SUB_MAMBER       = 1;		//队员
	public static readonly int SUB_RANK        	= 2;		//车队排行
	public static readonly int SUB_SKILL        = 3;		//技能
	public static readonly int SUB_ACTIVY       = 4;		//活动

	public static readonly int SUB_JOIN         = 0;		//加入车队窗口  
	public static readonly int SUB_CREATE       = 1;		//创建车队窗口


	public static readonly int NAME_LENGTH			= 7;		//车队名称限制长度
	public static readonly int DESC_LENGTH			= 40;		//车队宣言限制长度

	/// <summary>
	/// Logo ids already in use, filled by SetLogoNumber and checked by CanUseLogo.
	/// </summary>
	public static List<int> logoNumber = new List<int>();

	/// <summary>
	/// Background sprite names; the thousands part of a logo id indexes this list.
	/// </summary>
	public static List<string> BGList = new List<string>(){
		"D_01","D_02","D_03","D_04","D_05","D_06","D_07","D_08","D_09","D_10",
		"D_11","D_12","D_13","D_14","D_15","D_16","D_17","D_18","D_19","D_20"
	};
	/// <summary>
	/// Foreground sprite names, indexed by the remainder of a logo id modulo LOGOIDSPLITLENGHT.
	/// </summary>
	public static List<string> PHList = new List<string>(){
		"M_01","M_02","M_03","M_04","M_05","M_06","M_07","M_08","M_09","M_10",
		"M_11","M_12","M_13","M_14","M_15","M_16","M_17","M_18","M_19","M_20"
	};

	public static readonly int LOGOIDSPLITLENGHT = 1000;

	/// <summary>
	/// 根据ID解析车队Logo名称
	/// ID的计算方法是：(BGIndex * 1000 + FGIndex)
	/// </summary>
	/// <returns>The logo by I.</returns>
	/// <param name="id">Identifier.</param>
	public static GuildLogoVO GetLogoByID(int id)
	{
		// Splits the id into background and foreground indexes: 3005 gives background 3 ("D_04")
		// and foreground 5 ("M_06"). Indexes past the end of a list are clamped to its last entry.
		int BGIndex = id / LOGOIDSPLITLENGHT;
		int FGIndex = id - (BGIndex * LOGOIDSPLITLENGHT);

		if(BGIndex >= BGList.Count) BGIndex = BGList.Count-1;
		if(FGIndex >= PHList.Count) FGIndex = PHList.Count-1;

		return new GuildLogoVO(){
			bgName = BGList[BGIndex],
			phName = PHList[FGIndex],
		};
	}
	/// <summary>
	/// The foreground comes first in the arguments; GetLogoId(5, 3) returns 3005, the id
	/// GetLogoByID splits back into those parts.
	/// </summary>
	public static int GetLogoId(int fgId, int bgId)
	{
		return (bgId * LOGOIDSPLITLENGHT + fgId);
	}

	/// <summary>
	/// Rebuilds the id from sprite names with List.IndexOf, which gives -1 for a name not in the
	/// list.
	/// </summary>
	public static int GetIDByLogo(GuildLogoVO logo)
	{
		int id = 0;

		id += BGList.IndexOf(logo.bgName) * LOGOIDSPLITLENGHT;
		id += PHList.IndexOf(logo.phName);

		return id;
	}


	/// <summary>
	/// Same split as GetLogoByID but without clamping, so out-of-range parts come back unchanged.
	/// </summary>
	public static int GetLogoBgIdByID(int logoid)
	{
		int BGIndex = logoid / LOGOIDSPLITLENGHT;
		return BGIndex;
	}

	public static int GetLogoPhIdByID(int logoid)
	{
		int BGIndex = logoid / LOGOIDSPLITLENGHT;
		int FGIndex = logoid - (BGIndex * LOGOIDSPLITLENGHT);
		return FGIndex;
	}


	
	/// <summary>
	/// Gets the guild error key.
	/// </summary>
	/// <returns>The guild error key.</returns>
	/// <param name="result">Result.</param>
	public static string GetGuildErrorKey(int result)
	{
		// Maps a server result code to a UIText key, e.g. 12 becomes "Guild_ErrorCode_12".
		string key = string.Empty;
		if(result == 0)
		    key = "Guild_SuccessCode";
		else
			key = "Guild_ErrorCode_" + result;
		return key;
	}
	
	/// <summary>
	/// Returns false when the id is already listed in logoNumber.
	/// </summary>
	public static bool CanUseLogo(int logo)
	{
		for(int i = 0; i < logoNumber.Count;i++)
		{
			if(logo == logoNumber[i])
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Appends to logoNumber without clearing it, so entries from earlier calls remain.
	/// </summary>
	public static void SetLogoNumber(List<int> logo)
	{
		for(int i = 0; i < logo.Count;i++)
		{
			logoNumber.Add(logo[i]);
		}
	}
	
	public static string GetOfficialLevel(int level)
	{
        return GuildPermissionCfg.GetOfficialName(level);
	}
	
	/// <summary>
	/// Gets the win rate.
	/// </summary>
	/// <returns>The win rate.</returns>
	/// <param name="winRate">Win rate.</param>
	public static string GetWinRate(int winRate)
	{
		// The value is in tenths of a percent: 523 becomes "52.3%".
		float _win = (float)winRate;
		_win = _win/10;
		return _win.ToString()+"%";
	}
	
	public static string GetSexGuildMember(int sex)
	{
		// Any value other than 1 shows the female text.
		string _sex = sex == 1 ? Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_MALE") : Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_FEMALE");
		return _sex;
	}
	
	/// <summary>
	/// Left-pads num with zeros to the digit count of count: num 7 and count 120 differ by two
	/// digits, giving "007".
	/// </summary>
	public static string GetItemRankNameRank(int num,int count)
	{		
		string part1 = string.Empty;		
		for(int i=0;i<getDiffLenBetweenNums(num,count);i++)
		{
			part1+="0";
		}			
		part1+=num;
		return part1;
	}
	
	private static int getDiffLenBetweenNums(int minimum,int maxmum)
	{
		if(minimum == maxmum)
			return 0;
		// Digit count minus one via Log10; zero is treated as one digit.
		int miniLen = minimum == 0 ? 0 : (int)Mathf.Log10(minimum);
		int maxLen = maxmum == 0 ? 0 : (int)Mathf.Log10(maxmum);		
		return maxLen - miniLen;
	}
	
	/// <summary>
	/// 检测文字输入长度限制
	/// </summary>
	/// <returns><c>true</c>, if input too long was ised, <c>false</c> otherwise.</returns>
	/// <param name="input">Input.</param>
	/// <param name="length">Length.</param>
	public static bool IsInputTooLong(this UIInput input, int length, string keyErrorMsg)
	{
		// Over-long input is cut to the limit in place and a toast shows keyErrorMsg; true tells
		// the caller the text was changed.
		if(input.value.Length > length)
		{
			D.Log("字数限制:" + length);
			string newString = input.value.Substring(0, length);
			input.value = newString;
			Toast.MakeKeyText(keyErrorMsg);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 屏蔽关键字
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	public static bool MaskingIllegal(UIInput input, string errKey)
	{
		// Runs the text through GlobalManager's filter; if anything changed, the input is replaced
		// with the filtered text, a toast shows errKey, and true is returned.
		string str = input.value;
		string newStr = Singleton<GlobalManager>.Instance.DeleteIllegal(str);
		if(! newStr.Equals(str))
		{
			Toast.MakeKeyText(errKey);
			input.value = newStr;
			return true;
		}
		return false;
	}
	public static readonly string ERR_KEY_GUILDNAME_ILLEGAL = "Guild_ErrorCode_GuildName_Illegal";//车队名称非法
	public static readonly string ERR_KEY_MENIFEST_ILLEGAL = "Guild_ErrorCode_GuildMenifest_Illegal";//车队宣言非法
	public static readonly string ERR_KEY_POSTSCRIPT_ILLEGAL = "GUILD_APPLICANTMSGBOX_POSTSCRIPT_ILLEGAL";//信息非法
	
	/// <summary>
	/// Gets the last login info hours.
	/// </summary>
	/// <returns>The last login info hours.</returns>
	/// <param name="lastLoginStatus">Last login status.</param>
	public static string GetLastLoginInfoHours(int lastLoginStatus)
	{
		// Input is hours since last login, and a negative value means online. 5 gives "5" plus the
		// hour and ago texts; 50 gives 2 days.
		string strStatus =  string.Empty;
		#region 最后登陆状态
		if(lastLoginStatus < 0)//没有登陆状态
		{
			strStatus = Singleton<UIText>.Instance.GetTextValue( "GUILD_ONLINE");
		}
		else if(lastLoginStatus < 24)//小于一天
		{
			strStatus = lastLoginStatus + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR") + Singleton<UIText>.Instance.GetTextValue("GUILD_AGO");
		}
		else if(lastLoginStatus >= 24)//超过24小时
		{
			int date = lastLoginStatus / 24;
			strStatus = date + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE") + Singleton<UIText>.Instance.GetTextValue("GUILD_AGO");
		}
		#endregion
		return strStatus;
	}
	
	/// <summary>
	/// Gets the last login info seconds.
	/// </summary>
	/// <returns>The last login info seconds.</returns>
	/// <param name="lastLoginStatus">Last login status.</param>
	public static string GetLastLoginInfoSeconds(int lastLoginStatus)
	{
		if(lastLoginStatus < 0)//没有登陆状态
		{
			return Singleton<UIText>.Instance.GetTextValue( "GUILD_ONLINE");
		}
		// Converts seconds to whole hours by integer division before flooring, so 7300 seconds
		// becomes 2 hours, then builds the same hour or day text as GetLastLoginInfoHours.
		lastLoginStatus = Mathf.FloorToInt(lastLoginStatus / 3600);
		
		string strStatus =  string.Empty;
		#region 最后登陆状态
		if(lastLoginStatus < 24)//小于一天
		{
			strStatus = lastLoginStatus + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR") + Singleton<UIText>.Instance.GetTextValue("GUILD_AGO");
		}
		else if(lastLoginStatus >= 24)//超过24小时
		{
			int date = lastLoginStatus / 24;
			strStatus = date + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE") + Singleton<UIText>.Instance.GetTextValue("GUILD_AGO");
		}
		#endregion
		return strStatus;
	}

	#region 车队职位有关

	/// <summary>
	/// Managers are captain, vice captain and elder (levels 0 to 2). The check also requires the
	/// local player to be in a guild, even when vo is another member.
	/// </summary>
	public static bool IsGuildManager(GuildMemberVO vo)
	{
		if(!HadGuild()) return false;
		return vo.office_level <= GuildDefine.ELDER;
	}
	/// <summary>
	/// Uses the local player's member record; no record means not a manager.
	/// </summary>
	public static bool IsGuildManager()
	{
		PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
        GuildMemberVO _myData = data.guildMemberData;
        if (_myData == null)
        {
            return false;
        }
		return IsGuildManager(_myData);
	}

	/// <summary>
	/// True for captain or vice captain, again only while the local player has a guild.
	/// </summary>
	public static bool IsViceCaptain(GuildMemberVO vo)
	{
		if(!HadGuild()) return false;
		return vo.office_level <= GuildDefine.VICECAPTAIN;
	}
	/// <summary>
	/// 我是副队长？
	/// </summary>
	/// <returns><c>true</c> if this instance is vice captain; otherwise, <c>false</c>.</returns>
	public static bool IsViceCaptain()
	{
		GuildMemberVO _myData = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
		if(_myData == null)
		{
			return false;
		}
		return IsViceCaptain(_myData);
	}

	/// <summary>
	/// Unlike the other post checks, this does not call HadGuild.
	/// </summary>
	public static bool IsCaptain(GuildMemberVO vo)
	{
		return vo.office_level == GuildDefine.CAPTAIN;
	}
	public static bool IsCaptain()
	{
		GuildMemberVO _myData = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
		if(_myData == null)
		{
			return false;
		}

		return IsCaptain(_myData);
	}

	#endregion

	#region 申请门槛
	/// <summary>
	/// Approval-only guilds and guilds with no thresholds get one fixed text; otherwise one text is
	/// appended per threshold above zero, in the order role level, driving, ranking, quality.
	/// </summary>
	public static string GetRequirementMainString(GuildVO vo)
	{
		if(vo.apply_open == 0)	// 需通过队长审批
			return Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main1");

		if(vo.apply_role_lvl == 0 && vo.apply_driving == 0 && vo.apply_ranking == 0 && vo.apply_quality == 0)	// 无等级门槛
			return Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main2");

		string str = string.Empty;

		if(vo.apply_role_lvl > 0)
			str += Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main3");

		if(vo.apply_driving > 0)
			str += Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main4");

		if(vo.apply_ranking > 0)
			str += Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main5");

		if(vo.apply_quality > 0)
			str += Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_Main6");

		return str;
	}
    public static int[] GetRequirementMainIds(GuildVO guild)
    {
        return GetRequirementMainIds(guild.apply_open, guild.apply_role_lvl, guild.apply_driving, guild.apply_ranking, guild.apply_quality);
    }
    /// <summary>
    /// Same decision as GetRequirementMainString but as ids: 1 for approval needed, 2 for no
    /// threshold, and 3 to 6 for each active threshold. With open 1, roleLvl 0 and driverLvl 3 the
    /// result is {4}.
    /// </summary>
    public static int[] GetRequirementMainIds(int open, int roleLvl, int driverLvl, int rankLvl, int qualityLvl)
    {
        List<int> mainIds = new List<int>();

        if (open == 0)	// 需通过队长审批
        {
            mainIds.Add(1);
            return mainIds.ToArray();
        }

        if (roleLvl == 0 && driverLvl == 0 && rankLvl == 0 && qualityLvl == 0)	// 无等级门槛
        {
            mainIds.Add(2);
            return mainIds.ToArray();
        }

        if (roleLvl > 0)
            mainIds.Add(3);

        if (driverLvl > 0)
            mainIds.Add(4);

        if (rankLvl > 0)
            mainIds.Add(5);

        if (qualityLvl > 0)
            mainIds.Add(6);

        return mainIds.ToArray();
    }



    public static int GetRequirementSubId(GuildVO guild)
    {
        return GetRequirementSubId(guild.apply_open, guild.apply_role_lvl, guild.apply_driving, guild.apply_ranking, guild.apply_quality);
    }
	/// <summary>
	/// Only the first main id gets sub text, and subId is the first positive threshold, so both
	/// refer to the same requirement.
	/// </summary>
	public static string GetRequirementString(GuildVO vo)
	{
        int[] mainIds = GetRequirementMainIds(vo);
        int mainId = 0;
        if (mainIds != null || mainIds.Length > 0)
        {
            mainId = mainIds[0];
        }

        int subId = GetRequirementSubId(vo);

        return GetRequirementMainString(vo) + GetRequirementsSubString(mainId, subId);
	}

    /// <summary>
    /// Returns the value of the first positive threshold, in the same order as the main ids, or 0
    /// when approval is required or nothing is set.
    /// </summary>
    public static int GetRequirementSubId(int open, int roleLvl, int driverLvl, int rankLvl, int qualityLvl)
    {
        if (open == 0)	// 需通过队长审批
            return 0;

        if (roleLvl == 0 && driverLvl == 0 && rankLvl == 0 && qualityLvl == 0)	// 无等级门槛
            return 0;

        if (roleLvl > 0)
            return roleLvl;

        if (driverLvl > 0)
            return driverLvl;

        if (rankLvl > 0)
            return rankLvl;

        if (qualityLvl > 0)
            return qualityLvl;

        return 0;
    }
    /// <summary>
    /// Each main id has its own format key; ids 3 and 4 fill a level number or licence name into
    /// it, 5 returns the grade name alone, 6 fills in the quality enum name, and any other id gives
    /// an empty string.
    /// </summary>
    public static string GetRequirementsSubString(int mainId, int subId)
    {
        string str = Singleton<UIText>.Instance.GetTextValue(string.Format("Guild_Requirements_MainFormat{0}", mainId));
        string retStr = string.Empty;
        if (mainId == 3)
        {
            retStr = string.Format(str, subId);
        }
        else if (mainId == 4)
        {
            string levelString = DriverLicenseData.ToDriverLevelString((DriverLevelType)subId);
            retStr = string.Format(str, levelString);
        }
        else if (mainId == 5)
        {
            retStr = MatchRaceData.GetGradeName(subId);
        }
        else if (mainId == 6)
        {
            return string.Format(str, ((CarQualityClass)subId).ToString());
        }
        return retStr;
    }
    
	#endregion

	#region 排序规则

    /// <summary>
    /// Do the mainly to show the lower number person is more higher in the guild.
    /// </summary>
    /// <param name="lhs"></param>
    /// <param name="rhs"></param>
    /// <returns></returns>
    public static bool OffceLevelGreater(GuildMemberVO lhs, GuildMemberVO rhs)
    {
        // True when lhs holds the higher post, since a lower office_level means a higher post.
        return lhs.office_level < rhs.office_level;
    }

    #endregion
    /// <summary>
	/// Seconds to date string.
	/// </summary>
	/// <returns>The conds date.</returns>
	/// <param name="seconds">Seconds.</param>
	public static string SecondsToDateString(int seconds)
	{
		// Keeps only the time within one day, each step taking the remainder for the next smaller
		// unit: 90061 seconds becomes 3661, giving "01", "01", "01" for the Guild_Time_Format
		// text.
		int totalHours 		= seconds % (24 * 60 * 60);
		int totalMinutes 	= (totalHours) % (60 * 60);
		int totalSecond 	= (totalMinutes) % (60);
	
		int hours 			= (totalHours) / (60 * 60);
		int minutes 		= (totalMinutes) / 60;
		int second 			= (totalSecond) / 1;
		
		string hour			= hours < 10 ? "0" + hours : hours.ToString();
		string minute		= minutes < 10 ? "0" + minutes : minutes.ToString();
		string sec			= second < 10 ? "0" + second : second.ToString();			
		
		string date = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Time_Format"),hour,minute,sec);
		return date;
	}
	
	/// <summary>
	/// 是否是有车队的用户？
	/// </summary>
	/// <returns><c>true</c>, if had guild was ised, <c>false</c> otherwise.</returns>
	public static bool HadGuild()
	{
        return HadGuild(Singleton<GlobalData>.Instance.PlayerInfo);
	}

    public static bool HadGuild(PlayerData playData)
    {
        // A guild id above zero means the player belongs to a guild.
        return playData.GuildID > 0;
    }

    /// <summary>
    /// Set by PauseGoToGuildRank; while true, GoToGuildRank does nothing.
    /// </summary>
    static bool cantGotoGuildRank = false;//是否允许跳转到车队排行榜， 跳转车队锁
    /// <summary>
    /// Only decides whether a toast is shown when a jump is blocked.
    /// </summary>
    static string cantGotoGuildRankNotice = string.Empty;
	/// <summary>
	/// 跳转到和车队排行榜
	/// </summary>
	/// <param name="_gcr"></param>
	public static void GoToGuildRank(int guildIdSearch)
	{
        // Checks run in order: a running focus tip, then the pause lock, then the race and gamble
        // scenes, where the request is dropped silently.
        if (TipManager.IsRuningFocus())
        {
            Toast.MakeKeyText("TipManager_FocusRuning");
            return;
        }

        if (cantGotoGuildRank)
        {
            if (!string.IsNullOrEmpty(cantGotoGuildRankNotice))
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Current_scene_cannot_jump"), 2f, ToastMark.correct);
            }
            return;
        }


		SceneGame currentScene = Singleton<SceneManager>.Instance.CurrentScene;
		if (currentScene.Id == SceneId.CommonRace || currentScene.ParentScene.Id == SceneId.CommonRace)
		{
			return;
		}

		if(currentScene.Id == SceneId.Gamble)
		{
			return;
		}

		// The search id is stored on the guild scene before it is pushed, so the scene has it when
		// opened.
		SceneGuild sceneGuild = Singleton<SceneManager>.Instance.GetScene<SceneGuild>(SceneId.Guild.ToString());
		sceneGuild.GuildIdJoin = guildIdSearch;
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Guild, 0, false);
	}

    /// <summary>
    /// Locks jumps for fromSceneName; the flag is cleared by the callback passed to Lock, not here.
    /// </summary>
    public static void PauseGoToGuildRank(string fromSceneName, string noticeTextKey = "")
    {
        cantGotoGuildRank = true;
        cantGotoGuildRankNotice = noticeTextKey;
        OpenClosePairing.Create("跳转到车队").Lock(fromSceneName, () => { cantGotoGuildRank = false; });
    }

    /// <summary>
    /// Releases the lock taken by PauseGoToGuildRank under the same name and scene; the flag itself
    /// is reset by that lock's callback.
    /// </summary>
    public static void ResumeGoToGuildRank(string fromSceneName)
    {
        OpenClosePairing.Create("跳转到车队").Unlock(fromSceneName);
        cantGotoGuildRankNotice = string.Empty;
    }

	/// <summary>
	/// 商城计算实际价格
	/// </summary>
	/// <returns>The shop real price.</returns>
	/// <param name="worth">Worth.</param>
	/// <param name="discount">Discount.</param>
	/// <param name="discountAll">Discount all.</param>
	public static int GetShopRealPrice(int worth, int discount, int discountAll)
	{
		// Both discounts act as percentages, hence the division by 10000, and the result rounds
		// up: 199, 85 and 90 give 152.235, charged as 153.
		float realPrice = worth * discount * discountAll;
		int round = Mathf.CeilToInt(realPrice / 10000);
		
		return round;
	}

	/// <summary>
	/// 只需要返回一个排位图名称
    /// 排位那个锦标赛是在这：MatchRaceData.GetSeasonIntegralSpriteName
	/// </summary>
	/// <returns>The champion season icon.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetChampionSeasonIconName(int id)
	{
		// Looks up the season rank config for id and passes it to MatchRaceData for the sprite
		// name.
		SeasonRankInfo seasonRank = Singleton<MatchConfig>.Instance.GetSeasonRank(id);
		return MatchRaceData.GetSeasonIntegralSpriteName(seasonRank);

	}

	/// <summary>
	/// 将【小时】格式转变为for example "20天5小时"
	/// </summary>
	/// <returns>The left format.</returns>
	/// <param name="hoursLeft">Hours left.</param>
	public static string TimeLeftFormat(int hoursLeft)
	{
		// 125 hours gives the day text for 5 and the hour text for 5; 48 gives days only, and 0
		// gives an empty string.
		int day 	= hoursLeft / 24;

		string dayStr = day > 0 ? UIText.Str("GamblePrefab_Const_Days", day) : string.Empty;
        string hourStr = hoursLeft % 24 > 0 ? UIText.Str("GamblePrefab_Const_Hours", hoursLeft%24) : string.Empty;

		string foratretStr = (day > 0 ? dayStr + hourStr : hourStr);
		
		return foratretStr;
	}
}
