/*
 * Holds one player's profile, currencies, clothes, cars, guild, lover and shop-limit state.
 * BuildPlayerData fills most of it from a network packet. The local player lives in
 * GlobalData.Instance.PlayerInfo, which the static Data property returns and IsSelf compares
 * against by PlayerId. The remaining methods answer queries over this state, such as the balance
 * of a currency, whether an item is owned permanently, or whether a VIP purchase limit is used up,
 * partly by consulting config singletons and the backpack model.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using NetModule;
using UnityEngine;
using Mono.Xml;
using System.Security;
using CarRaceGlobal;
using EventSpace;
using bellera;

public class PlayerData : IData
{
	public KeyValue<int, int> StoryStates = new KeyValue<int, int>();

    public int WeekChampionMoney;

    public List<BuffVo> buffList = new List<BuffVo>();

    public int petId = -1;

    public Int Level = (Int)0;

    public string PlayerName = string.Empty;

    public Int UpExperience = (Int)0;

    public Int Experience = (Int)0;

    public Int DownExperience = (Int)0;

    public Int Stamina = (Int)0;

    public Int StaminaLimit = (Int)0;

    public Int Gold = (Int)0;

    public Int Diamond = (Int)0;

    public Int CashCoupon = (Int)0;

    public Int SweepTicket = (Int)0;

    public Int CHAMPIONMoney = (Int)0;

    public Int Honor = (Int)0;

    public Int AccountId = (Int)(-1);

    public string HeadImage;

    public string Avatar;

    public string AccountName;

    public string PassWord;

    public string facebookId;

    public string facebookTmpId;

    public string facebookTmpName;

    public string facebookTmpUrl;

    public string facebookName;

    public string facebookIconLink;

    private bool isNotAccountOperate = true;

    public int facebookLikeTotalNum = -1;

    public List<FBFrinedInfo> FBFrinedList = new List<FBFrinedInfo>();

    public int PlayerId = -1;

    public int Sex = 1;

    /// <summary>
    /// Taken from the global local player at construction time; it is 0 when either the global data
    /// or its player info is absent.
    /// </summary>
    private int roleCreateTime = (GlobalData.Instance == null || GlobalData.Instance.PlayerInfo == null)? 0 : GlobalData.Instance.PlayerInfo.RoleCreateTime;

    public DateTime RoomPowerTime;

    public Int VipLevel = (Int)0;

    public int Glamour;

    public int MonthCardRestDay;

    public int ServerId;

    public int MembershipLevel;

    public int Age;

    /// <summary>
    /// Holds 21 slots, which SetPlayerClothes overwrites with a 21-entry copy.
    /// </summary>
    private string[] _playerClothes =
	{
		"male_scs_body",null,null,
		"male_pkhair1_hair_01",
		"male_pkface1_face_01",null,null,
		null,null,null,null,null,null,null,null,null,
		null,null,null,null,null
	};
	//Guild
	public GuildVO guildData = new GuildVO();
	public int GuildApplicantCount;
	public GuildMemberVO guildMemberData = new GuildMemberVO();

	public List<int> carLogoIdList = new List<int>();

	//lovers
	public LoversData loverData = new LoversData();

	public int weekGold;
	public int integral;

	public DriverLevelType OpenedDriverLevel = DriverLevelType.LicenseD;
	public int matchWon;
	public int qualifyRank;
	public int lover_degree;
	public int max_degree;
	public int max_cupid_box;
	public int active_cupid_box;

	public int SvipGrade;
	public int Sviplevel;
    public int Popularity;

	public QQPrivilegesPlayerInfo QqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();

	/// <summary>
	/// Most fields are read without a presence check. The noble grade, noble level, qualify rank
	/// and QQ VIP fields are read only when present, so their old values survive a packet that
	/// lacks them.
	/// </summary>
	public void BuildPlayerData(NetPacket pkg)
	{
		this.PlayerName = pkg.GetField<string>("playerName");
		this.PlayerId = pkg.GetField<int>("playerId");
		this.Sex = pkg.GetField<int>("playerSex");
		this.currentCar.car_id = pkg.GetField<int>("carId");
		this.currentCar.equipSuitPartIds = pkg.GetField<List<int>>("hyun");
		this.currentCar.end_time = pkg.GetField<int>("carEndTime");
		this.team = (RaceTeam)pkg.GetField<int>("team");
		this.Glamour = pkg.GetField<int>("glamour");
		this.OpenedDriverLevel = (DriverLevelType)pkg.GetField<int>("driverLevel");
		this.guildData.guild_logo = pkg.GetField<int>("guildLogo");
		this.isEquipping = pkg.GetField<bool>("isEquipping");
		this.qualifyRank = pkg.GetField<int>("qualifyRank");

		this.VipLevel = (Int)pkg.GetField<int>("vipLevel");
		this.Level = (Int)pkg.GetField<int>("level");

		this.MembershipLevel = pkg.GetField<int>("memShip");
		if(pkg.HasField("nobleGrade","DEFAULT"))
		{
			this.SvipGrade = pkg.GetField<int>("nobleGrade");
		}

		if(pkg.HasField("nobleLevel","DEFAULT"))
		{
			this.Sviplevel = pkg.GetField<int>("nobleLevel");
		}

		if(pkg.HasField("qualifyRank","DEFAULT"))
		{
			this.qualifyRank = pkg.GetField<int>("qualifyRank");
		}
		
		if(pkg.HasField("qqVipInfo", "DEFAULT"))
		{                       
		    var qqVipInfoTemp_0_STR = pkg.GetField<NetPacket>("qqVipInfo");
			this.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(qqVipInfoTemp_0_STR);
		}

		this.Avatar = pkg.GetField<string>("avatar");
		// The untyped GetField result is null-coalesced before unboxing, so an absent field yields
		// false or 0.
		this.IsRobot = (bool)(pkg.GetField("isRobot") ?? false);
		this.RobotId = (int)(pkg.GetField("behaviorId") ?? 0);
		this.Title = pkg.GetField<string>("title");
		this.titleGrade = pkg.GetField<int>("titleGrade");
		this.rankLogo = pkg.GetField<int>("rankLogo");
		this.ServerId = pkg.GetField<int>("zoneid");
		this.petId = pkg.GetField<int>(FieldName.petId);

		// Robots take the local player's server id, so GlobalData.Instance.PlayerInfo must be set
		// before this point.
		if (this.IsRobot)
			this.ServerId = GlobalData.Instance.PlayerInfo.ServerId;

		string appearString = pkg.GetField<string>("appearString");
		// First parses with sex 1 only to check for 21 slots. Only then does it parse again with
		// the player's sex, which also writes suitId, and copies the result into the clothes
		// array.
		if (Utils.AnalyzeApearStringSuit(appearString, 1).Length == 21)
			this.SetPlayerClothes(Utils.AnalyzeApearStringSuit(appearString,ref this.suitId, this.Sex));

		this.isEquipping = pkg.GetField<bool>("isEquipping");
	}

	public CarVO currentCar = new CarVO();
	public List<CarVO> carList = new List<CarVO>();
	public List<ProductData> productList = new List<ProductData>();
	public string ClothesString = "10000|20000|30000|40000|50000|60000";
	public int suitId = -1;

	/// <summary>
	/// Publicly write-only; reads go through RoomPower, which applies the expiry time.
	/// </summary>
	public RoomPower roomPower
	{
		private get;
		set;
	}
	
	
	/// <summary>
	/// Returns Normal once the server's UTC time passes RoomPowerTime; until then it returns the
	/// stored value.
	/// </summary>
	public RoomPower RoomPower
	{
		get
		{
			if (Utils.GetServerUtcTime() > this.RoomPowerTime)
				return RoomPower.Normal;
			else
				return roomPower;
		}
	}

	public int RoleCreateTime
	{
		get
		{
            return roleCreateTime;
		}
		set
		{
			// Values of 0 or below are ignored, so the stored creation time is never cleared.
			if(value > 0)
			{
				roleCreateTime = value;
			}
		}
	}

	public string[] PlayerClothes
	{
		get { return _playerClothes; }
	}
	//Guild
	public int GuildID
	{
		get { return guildData.guild_id; }
		set { guildData.guild_id = value; }
	}
	
	public string GuildName
	{
		get { return guildData.guild_name; }
		set { guildData.guild_name = value; }
	}

	public bool IsNotAccountOperate
	{
		// True only when both the local flag and the SDK's hide-account switch are true.
		get { return isNotAccountOperate && BelleRaUtil.getInstance().GetSdkIsHideAccountSwitch(); }
		set { isNotAccountOperate = value; }
	}
	public int GuildOfficeLevel
	{
		get { return guildMemberData.office_level; }
		set { guildMemberData.office_level = value; }
	}

	public int GuideLogoId
	{
		get { return guildData.guild_logo; }
		set { guildData.guild_logo = value; }
	}

    /// <summary>
    /// These defaults have 21 slots, with hair at index 0, body at 3 and face at 4; the female set
    /// uses the same layout.
    /// </summary>
    public string[] MaleDefaultClothes = new string[]
	{
		"male_ncs_hair_1",null,null,
		"male_ncs_body_1",
		"male_ncs_face_1",null,null,
		null,null,null,null,null,null,null,null,null,
		null,null,null,null,null
	};
	
	public string[] FemaleDefaultClothes = new string[]
	{
		"female_ncs_hair_1",null,null,
		"female_ncs_body_1",
		"female_ncs_face_1",null,null,
		null,null,null,null,null,null,null,null,null,
		null,null,null,null,null
	};
	
	public string SexString
	{
		// A Sex of 1 maps to male; any other value maps to female.
		get { return this.Sex == 1 ? "male" : "female"; }
	}

	public int MapChallenge;
	public RaceTeam team;

	#region search methods propert...
	//-----------------------------------------------------------------------------//
	public static PlayerData Data
	{
		get { return GlobalData.Instance.PlayerInfo; }
	}

	public bool IsSelf
	{
		// Compares ids only, so an unset PlayerId of -1 also matches an unset local player.
		get { return Data.PlayerId == this.PlayerId; }
	}

	public bool is_building;

	#endregion

	#region PlayerInfo
	//---------------------------------------------------------------------------//
	public int rankLogo;
	public Texture headIcon;

	//---------------------------------------------------------------------------//
	public bool isEquipping;
	public bool IsRobot;
	public int RobotId;
	public bool IsRecord;
	public int titleGrade;
	public byte [] RecordFilebyte;
	public string Signature;
	public string Title;
	public int TitleId;
	public int TitleGrade;
	public bool hasRenamed;
	public int Post;
	public int beckoning;
	public int City;
	public long DriverUpTime;

	public virtual void Init()
	{

	}

	/// <summary>
	/// Story states are cleared on the global local player, whichever instance is released.
	/// </summary>
	public virtual void Release()
	{
		PlayerId = -1;
		
		integral = -1;
		
		Level = (Int)(-1);

		GlobalData.Instance.PlayerInfo.StoryStates.Clear();
	}

	public void SetPlayerClothes(string[] clothes)
	{
		Array.Copy(clothes, _playerClothes, 21);
	}

	public void SetPlayerCloth(string cloth, int index)
	{
		// An index outside the array is silently ignored.
		if ( _playerClothes.Length > index && 0 <= index)
		{
			_playerClothes[index] = cloth;
		}
	}
	#endregion

	#region svip
	public int GetGoldLimitNumber()
	{
		return SvipData.Instance.GetGoldLimitNumber(this.SvipGrade, this.Sviplevel);
	}
	
	public bool isSvip()
	{
		return SvipData.isSvip(this.SvipGrade, this.Sviplevel);
	}
	#endregion

	#region KeyValue or MoneyType
	/// <summary>
	/// Maps item ids to currencies: -1 is gold, -2 diamond, -12 cash coupon, and any other id
	/// yields 0. Champion money is reachable only through the MoneyType overload.
	/// </summary>
	public Int GetMoney(int id)
	{
		switch (id)
		{
		case -1:
			return GetMoney(MoneyType.GOLD);
		case -2:
			return GetMoney(MoneyType.DIAMOND);
		case -12:
			return GetMoney(MoneyType.CASHCOUPON);
		default:
			return (Int)0;
		}
	}

	public Int GetMoney(MoneyType mt)
	{
		switch (mt)
		{
		case MoneyType.GOLD:
			return Gold;
		case MoneyType.DIAMOND:
			return Diamond;
		case MoneyType.CASHCOUPON:
			return CashCoupon;
		case MoneyType.CHAMPION:
			return CHAMPIONMoney;
		default:
			return (Int)0;
		}
	}
	#endregion
	
	public bool HasThisCategoryForeverCar(int category)
	{
		foreach(CarVO vo in this.carList)
		{
			// An end_time of 0 marks a permanent car; each car's carInfo must be non-null.
			if(vo.end_time == 0 && vo.carInfo.Caregory == category)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Type 1 checks cars, 2 dress-up items and 7 pets; any other type logs an error and returns
	/// false.
	/// </summary>
	public bool HasForeverItem(MallItemVo mallVo)
	{
		switch (mallVo.Template_mainItemType)
		{
			case 1:
				return HasForeverCar(mallVo.templateId);
			case 2:
				return HasForeverDressUp(mallVo.templateId);
            case 7:
				return PetData.IOwnedPet(mallVo.templateId);
			default:
			    D.LogError("请完善此类型的判断逻辑: {0}", mallVo.Template_mainItemType);
			    break;
		}
	    return false;
    }
	
	bool HasForeverCar(int templateId)
	{
		bool result = false;
		for (int i = 0; i < carList.Count; i++)
		{
			// Integer division by 10 ignores the last digit, so car ids 10231 and 10235 both match
			// template 10235 through 1023.
			if (carList[i].car_id / 10 == templateId / 10)
			{
				if (carList[i].end_time == 0)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	bool HasForeverDressUp(int templateId)
	{
		List<PersonInfo_BagItemVo> BagDressUpList = BackPackModel.Instance.BagDressList;
		for(int i = 0 ;i < BagDressUpList.Count; i++)
		{
			if(BagDressUpList[i].BagItem_itemTemplateId == templateId)
			{
				// A timeLeft of 0 in the backpack dress list marks a permanent item.
				if(BagDressUpList[i].BagItem_timeLeft == 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	public List<LimitBuItem> listVipLimitBuy = new List<LimitBuItem>();
	public List<LimitBuItem> listRoleLimitBuy = new List<LimitBuItem>();

	/// <summary>
	/// Takes nNum from the last matching entry and reports full only on an exact match with the
	/// limit. With a limit of 3, a count of 3 is full and 2 is not. With no entry the count stays
	/// -1, so a template with no recorded purchase is not full for any non-negative limit.
	/// </summary>
	public bool CheckVipLimitBuyTimesFull(int iTemplateId)
	{
		int total = this.getVipLimitTotalCount(iTemplateId);
		int roleBuytimes = -1;
		for(int i = 0; i < listVipLimitBuy.Count; i++)
		{
			if(iTemplateId == listVipLimitBuy[i].nTemplateId)
				roleBuytimes = listVipLimitBuy[i].nNum;
		}

		if (roleBuytimes == total)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Resolves template id to catalog id to catalog entry and returns its limit count. A missing
	/// entry logs an error and yields 0.
	/// </summary>
	private int getVipLimitTotalCount(int nTemplateId)
	{
		int catalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(nTemplateId);
		ShopCatalogInfo thisCatalog = ShopCatalogConfig.GetInstance().GetSingleShopCatalogItemByCatlogId(catalogId);
		if(thisCatalog != null)
		{
			return thisCatalog.m_LimitCount;
		}else{
			D.LogError("MallItemList:getVipLimitTotalCount check the nTemplateId!");
		}
		return 0;
	}
	
	#region CHIEF HAMMER
	//---------------------------------------------------------------------------//
	
	public Int Achivement = (Int)0;
	public Int AchivementTotal = (Int)0;
	public Int point = (Int)0;
	public Int prasie = (Int)0;
	#endregion

	public bool HadLover()
	{
		// Same test as LoversData.HaveLover.
		return loverData.loverId != null && loverData.loverId > 0;
	}

	public override string ToString()
	{
		return string.Format("PlayerId = {0} Name = {1} Sex={2}",PlayerId.ToString(), PlayerName, Sex);
	}

    /// <summary>
    /// Adds the separator after every id, including the last. Ids 101 and 202 give "101;202;", and
    /// an empty car list gives an empty string.
    /// </summary>
    public string GetCarIds(string separator = ";") {
        List<int> carIdList = carList.Pluck(carVo => carVo.car_id);
        StringBuilder sb = new StringBuilder();
        foreach (int id in carIdList)
        {
            sb.Append(id + separator);
        }
        return sb.ToString();
    }

    public string GetSvipGradeString() {
        // Grades 0 to 3 return localized text; any other grade returns null.
        switch (SvipGrade)
        {
            case 0:
                return Singleton<UIText>.Instance.GetTextValue("无王爵");
            case 1:
                return Singleton<UIText>.Instance.GetTextValue("月费王爵");
            case 2:
                return Singleton<UIText>.Instance.GetTextValue("季费王爵");
            case 3:
                return Singleton<UIText>.Instance.GetTextValue("年费王爵");
            default:
                return null;
        }
    }
}
