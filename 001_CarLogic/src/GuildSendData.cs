/*
 * Sends guild requests to the server. Each method fills a new NetPacket with named fields and
 * sends it under Protocol.GUILD with its own sub-command. Most methods call
 * NetManager.Instance.GSend and return at once, so nothing in them reads a reply. Methods that
 * take a callback use NetManager.GateWay.Request with a matching result sub-command. Their reply
 * handlers turn single fields or parallel lists into GuildVO, GuildShop or GuildMemberVO objects
 * before calling back. Many packets carry a msg field that repeats the call's name, but some leave
 * it out, so each packet's exact key list must be kept as written.
 */
using UnityEngine;
using NetModule;
using System.Collections.Generic;
using System;
using CarRaceGlobal;

/// <summary>
/// Holds only static methods and keeps no state of its own. QuitGuild is the only method that
/// reuses another one (RemoveMember).
/// </summary>
public class GuildSendData
{
	/// <summary> 创建公会 </summary>
	public static void CreateGuild(string guildName, string desc, int logo)
	{
		NetPacket pack = new NetPacket();
		// Player id and name come from the GlobalData singleton, not from parameters, so
		// PlayerInfo must already be filled before a guild can be created.
		pack.SetField("player_id", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
		pack.SetField("player_name", Singleton<GlobalData>.Instance.PlayerInfo.PlayerName);
		pack.SetField("guild_name", guildName);
		pack.SetField("guild_desc", desc);
		pack.SetField("guild_logo", logo);
		pack.SetField("msg", "CreateGuild");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_CreateGuild);
	}

	/// <summary> 解散公会 </summary>
	public static void RemoveGuild(int guild_id)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guild_id);
		pack.SetField("msg", "RemoveGuild");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_RemoveGuild);
	}

	/// <summary> 请求公会列表 </summary> 
	public static void GetGuildList(int index, int count)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("msg", "GetGuildList");
		// index and count pick a page of results. GetApplicantList below shows the defaults used
		// elsewhere: index 1 with GuildDefine.PAGE_COUNT entries.
		pack.SetField("index", index);
		pack.SetField("count", count);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetGuildList);
	}

	/// <summary> 请求推荐的公会 </summary>
	public static void GetGuildListRecommend()
	{
		NetPacket pack = new NetPacket();
		// Sends an empty packet with no msg field under a literal sub-command number instead of a
		// Protocol constant.
		NetManager.Instance.GSend(pack, Protocol.GUILD, 93);
		
	}

	/// <summary> 通过工会的Id查询工会信息 </summary>
	public static void GetGuildInfoById(int id)
	{
		// In this overload no reply is read and nothing is stored. The overload below also handles
		// the reply.
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", id);
		pack.SetField("msg", "GetGuildInfoById");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetGuildInfoById);
	}

	/// <summary> 通过工会的Id查询工会信息 </summary>
	public static void GetGuildInfoById(int id, Action<int, GuildVO> OnResp)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", id);
		pack.SetField("msg", "GetGuildInfoById");
		// Request pairs the send with GUILD_GetGuildInfoById_Result and runs this handler on that
		// reply. OnResp is called without a null check, so callers must pass a delegate.
		NetManager.GateWay.Request(pack, Protocol.GUILD, Protocol.GUILD_GetGuildInfoById, Protocol.GUILD_GetGuildInfoById_Result, packRecv =>
		{
			int result = packRecv.GetField<int>("result");
			GuildVO vo = new GuildVO();
			// Fields are copied only when result is 0. Any other result leaves vo as a freshly
			// constructed GuildVO.
			if (result == 0)
			{
				vo.guild_id = packRecv.GetField<int>("guild_id");
				vo.guild_name = packRecv.GetField<string>("guild_name");
				vo.guild_desc = packRecv.GetField<string>("guild_desc");
				vo.guild_level = packRecv.GetField<int>("guild_level");
				vo.guild_captain = packRecv.GetField<string>("guild_captain");
				vo.guild_logo = packRecv.GetField<int>("guild_logo");
				vo.guild_member_count = packRecv.GetField<int>("guild_member_count");
				vo.guild_integral = packRecv.GetField<int>("guild_integral");
				// Some server keys differ from the VO field names: guild_ranking fills guild_rank,
				// guild_member_max fills member_max, and guild_liveness_7 fills IntegralRecent.
				vo.guild_rank = packRecv.GetField<int>("guild_ranking");
				vo.member_max = packRecv.GetField<int>("guild_member_max");
				vo.IntegralRecent = packRecv.GetField<int>("guild_liveness_7");
				vo.apply_open = packRecv.GetField<int>("apply_open");
				vo.apply_driving = packRecv.GetField<int>("apply_driving");
				vo.apply_ranking = packRecv.GetField<int>("apply_ranking");
				vo.apply_role_lvl = packRecv.GetField<int>("apply_role_lvl");
				vo.apply_quality = packRecv.GetField<int>("apply_quality");
			}
			// The VO goes to GuildReceiveData.SetGlobalGuildVo on every reply, including a
			// non-zero result, and before OnResp runs.
			GuildReceiveData.SetGlobalGuildVo(vo);
			OnResp(result, vo);
			return true;
		});

	}


	/// <summary> 通过工会名或者工会Id查询工会信息 </summary>   
	public static void GetGuildInfoByNameOrId(string info)
	{
		NetPacket pack = new NetPacket();
		// A single string is sent under guild_name_id, so one call serves both a guild name and an
		// id written as text.
		pack.SetField("guild_name_id", info);
		pack.SetField("msg", "GetGuildInfoByNameOrId");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetGuildInfoByNameOrId);
	}

	/// <summary> 通过会长名字查询工会信息 </summary>
	public static void GetGuildInfoByCaptain(string captain)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_captain", captain);
		pack.SetField("msg", "GetGuildInfoByCaptain");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetGuildInfoByCaptain);
	}

	/// <summary> 添加工会成员 </summary>
	public static void AddMember(int guildid, int playerId, string playerName)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildid);
		pack.SetField("player_id", playerId);
		pack.SetField("player_name", playerName);
		pack.SetField("msg", "AddMember");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_AddMember);
	}

	/// <summary> 通过工会的Id和会员Id删除工会的会员 也可自己退公会 </summary>
	public static void RemoveMember(int guildId, int playerId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		pack.SetField("msg", "RemoveMember");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_RemoveMember);
	}

	/// <summary> 发送退会请求 </summary>
	public static void QuitGuild()
	{
		// Reads the current guild id from PlayerInfo.guildData, which must be set. Leaving is sent
		// as the player removing themselves through RemoveMember, the same packet used to remove
		// another member.
		int guildId = Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_id;
		int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
		RemoveMember(guildId, playerId);
	}

	/// <summary> 通过工会Id，会员Id更改会员的权限 </summary>
	public static void ChangeMemberOfficeLevel(int guildId, int playerId, int office)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		// office is the new office level. GuildMemberVO defaults this value to
		// GuildOfficeLevel.OldMember, and GuildMemCmpByOfficialLevel sorts on it.
		pack.SetField("office_level", office);
		pack.SetField("msg", "ChangeMemberOfficeLevel");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_ChangeMemberOfficeLevel);
	}

	/// <summary> 通过工会Id和会员Id查询会员信息 </summary>
	public static void GetMemberInfoById(int guildId, int playerId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		pack.SetField("msg", "GetMemberInfoById");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetMemberInfoById);
	}

	/// <summary> 通过工会Id和成员Id查询工会及成员信息 </summary>
	public static void getGuildAndMemberInfoById(int guildId, int playerId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		// No msg field is set here, and the sub-command is the GUILD_77 constant, unlike the
		// nearby id lookups.
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_77);
	}

    /// <summary> 通过名字搜索成员 </summary>
    public static void GetMemberInfoByName(string guildName, string playerName)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("guild_name", guildName);
        pack.SetField("player_name", playerName);
        pack.SetField("msg", "GetMemberInfoByName");
        NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetMemberInfoByName);
    }
	/// <summary> 通过工会Id查询工会成员列表（type为0时查某些字段，为1时查所有字段） </summary>
	public static void GetMemberList(int guildId, int index, int count,int type = 0)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("msg", "GetMemberList");
		pack.SetField("index", index);
		pack.SetField("count", count);
		// type 0 asks for some fields and 1 for all, matching
		// GuildUtil.GetGuildMemberType.SomeProperties and AllProperties. The default 0 gives the
		// shorter form.
		pack.SetField("type",type);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetMemberList);
		// Both log lines run after GSend, so they record that the request went out, not how it
		// ended.
		D.LogWarning("Send GETMEMBERLIST.");
		D.Log("guildId " + guildId);
	}
	/// <summary> 通过工会id添加成员申请 </summary>
	public static void AddApplicant(int guildId, int playerId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		// The postscript is always sent empty; this method offers no way to attach a note.
		pack.SetField("postscript", string.Empty);
		pack.SetField("msg", "AddApplicant");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_AddApplicant);
	}

	/// <summary> 通过工会id删除成员申请 </summary>
	public static void RemoveApplicant(int guildId, int playerId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		pack.SetField("msg", "RemoveApplicant");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_RemoveApplicant);
	}

	/// <summary> 查询工会成员申请列表 </summary>
	public static void GetApplicantList(int guildId, int index = 1, int count = GuildDefine.PAGE_COUNT)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("msg", "GetApplicantList");
		// With the defaults this asks for the page at index 1 holding GuildDefine.PAGE_COUNT
		// applicants.
		pack.SetField("index", index);
		pack.SetField("count", count);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetApplicantList);
	}

	/// <summary> 升级工会 </summary>
	public static void Upgrade(int guildId, int level)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("msg", "Upgrade");
		// The caller supplies the level value sent as guild_level; this method does not read the
		// guild's current level.
		pack.SetField("guild_level", level);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_Upgrade);
	}

	/// <summary> 工会传位 </summary>
	public static void Transfer(int guildId, int playerId, string playerName)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("player_id", playerId);
		// The new captain's name is sent along with the id, as AddMember does for a new member.
		pack.SetField("player_name", playerName);
		pack.SetField("msg", "Transfer");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_Transfer);
	}

	/// <summary> 根据工会Id获取工会积分 </summary>
	public static void GetGuildIntegral(int guildId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("msg", "GetGuildIntegral");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetGuildIntegral);
	}

	/// <summary> 会长发起工会邮件 </summary>
	public static void SendGuildMail(int guildId, string mail)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("guild_mail", mail);
		pack.SetField("msg", "SendGuildMail");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_SendGuildMail);
	}

	/// <summary> 修改工会的名称 </summary>
	public static void ChangeGuildName(int guildId, string newName)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		// Rename, logo and description changes send the new value under a key ending in _new, next
		// to guild_id.
		pack.SetField("guild_name_new", newName);
		pack.SetField("msg", "ChangeGuildName");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_ChangeGuildName);
	}
	/// <summary> 修改工会条件 </summary>
	public static void ChangeCondition(int id, int apply_open, int apply_role_lvl, int apply_driving, int apply_ranking, int apply_quality)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", id);
		// No msg field is sent. The five apply_* keys match the ones GetGuildInfoById reads into
		// GuildVO, so renaming a key here means renaming it there too.
		pack.SetField("apply_open", apply_open);
		pack.SetField("apply_role_lvl", apply_role_lvl);
		pack.SetField("apply_driving", apply_driving);
		pack.SetField("apply_ranking", apply_ranking);
		pack.SetField("apply_quality", apply_quality);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_ChangeCondition);
	}

	/// <summary> 更改工会的logo </summary>
	public static void ChangeGuildLogo(int guildId, int newLogo)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("guild_logo_new", newLogo);
		pack.SetField("msg", "ChangeGuildLogo");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_ChangeGuildLogo);
	}

	/// <summary> 更改工会的描述 </summary>
	public static void ChangeGuildDesc(int guildId, string newDesc)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		pack.SetField("guild_desc_new", newDesc);
		pack.SetField("msg", "ChangeGuildDesc");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_ChangeGuildDesc);
	}

	/// <summary> 查询公会名字是否重复 </summary>
	public static void CheckGuildName(string guildName)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_name", guildName);
		pack.SetField("msg", "CheckGuildName");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_CheckGuildName);
	}

	/// <summary> 获取公会升级的属性加成 </summary>
	public static void GetLevelConfig()
	{
		NetPacket pack = new NetPacket();
		pack.SetField("msg", "GetLevelConfig");
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetLevelConfig);
	}

	/// <summary> 获取成员申请人数 </summary>
	public static void GetApplicantCount(int guildId)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildId);
		// Only guild_id is sent, with no msg field.
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetApplicantCount);
	}

	/// <summary> 获取公会Logo列表 </summary>
	public static void GetLogoList()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetLogoList);
	}

	// 公会商店
	public static void GetGuildShopList(int index, int count, int refreshTime, Action<int, int, GuildShop.GuildShopTable> onResp)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("index", index);
		pack.SetField("count", count);
		// refreshTime goes out with the request, and the refreshTime read back from the reply
		// becomes the table's RefreshTime.
		pack.SetField("refreshTime", refreshTime);
		NetManager.GateWay.Request(pack, Protocol.GUILD, Protocol.GUILD_GetGuildShopList, Protocol.GUILD_GetGuildShopList_Result, packRecv =>
		{
			// shop_count sets the loop length below. Each of the fourteen parallel lists must hold
			// at least that many entries, or indexing throws ArgumentOutOfRangeException. No
			// result field is read in this handler.
			int size = packRecv.GetField<int>("shop_count");
			int refreshtime = packRecv.GetField<int>("refreshTime");
			List<int> indexs = packRecv.GetField<List<int>>("indexs");
			List<int> itemIds = packRecv.GetField<List<int>>("item_ids");
			List<int> itemCounts = packRecv.GetField<List<int>>("item_counts");
			List<int> prices = packRecv.GetField<List<int>>("prices");
			List<int> locks = packRecv.GetField<List<int>>("locks");
			List<int> buys = packRecv.GetField<List<int>>("buys");
			List<int> maxlimits = packRecv.GetField<List<int>>("maxlimits");
			List<int> daylimits = packRecv.GetField<List<int>>("daylimits");
			List<int> weeklimits = packRecv.GetField<List<int>>("weeklimits");
			List<int> personlimits = packRecv.GetField<List<int>>("personlimits");
			List<int> increments = packRecv.GetField<List<int>>("increments");
			List<int> discounts = packRecv.GetField<List<int>>("discounts");
			List<int> times = packRecv.GetField<List<int>>("item_days");
			List<int> currencycs = packRecv.GetField<List<int>>("currencys");
			int gdiscount = packRecv.GetField<int>("gDiscount");
			List<GuildShop.Item> temps = new List<GuildShop.Item>();

			// Entry i of every list builds one item. indexs fills ItemId, item_ids fills
			// TemplateId, and item_days fills TimeLeft. For shop_count 3, items 0, 1 and 2 are
			// built in list order.
			for (int i = 0; i < size; i++)
			{
				GuildShop.Item item = new GuildShop.Item
				{
					TemplateId = itemIds[i],
					Count = itemCounts[i],
					Worth = prices[i],
					LevelUnlock = locks[i],
					Discount = discounts[i],
					TimeLeft = times[i],
					ItemId = indexs[i],
					BoughtTimes = buys[i],
					BuyLimitBatch = maxlimits[i],
					BuyLimitDay = daylimits[i],
					BuyLimitPerson = personlimits[i],
					BuyLimitWeek = weeklimits[i],
					Increment = increments[i],
					Currency = currencycs[i]
				};
				temps.Add(item);
			}
			// The shop-wide gDiscount and guildPoint go on the table, separate from each item's
			// own Discount.
			GuildShop.GuildShopTable table = new GuildShop.GuildShopTable()
			{
				GuildPoint = packRecv.GetField<int>("guildPoint"),
				RefreshTime = refreshtime,
				ListItems = temps,
				Discount = gdiscount
			};
			// The first argument is always 0 here; the second is the shop_count read from the
			// reply.
			onResp(0, size, table);

			return true;
		});
	}

	public static void BuyGuildShopItem(int index, int count, int refreshTime, Action<int, int, GuildShop.Item, GuildShop.ResolveItem> onResp)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("index", index);
		// The purchase count is sent under the key num, not count.
		pack.SetField("num", count);
		pack.SetField("refreshTime", refreshTime);
		NetManager.GateWay.Request(pack, Protocol.GUILD, Protocol.GUILD_BuyGuildShopItem, Protocol.GUILD_BuyGuildShopItem_Result, packRecv =>
		{
			GuildShop.Item vo = new GuildShop.Item();
			GuildShop.ResolveItem ro = new GuildShop.ResolveItem();
			int result = packRecv.GetField<int>("result");
			// point stays -1, and vo and ro stay freshly constructed, when result is non-zero, so
			// callers must check result before using them.
			int point = -1;
			if (result == 0)
			{
				// On success the reply carries the new guildPoint, the bought entry's fields under
				// singular keys (item_id, price, lock and so on), and a resolve_item triple that
				// fills ro.
				point = packRecv.GetField<int>("guildPoint");
				vo.ItemId = packRecv.GetField<int>("index");
				vo.TemplateId = packRecv.GetField<int>("item_id");
				vo.Count = packRecv.GetField<int>("item_count");
				vo.Worth = packRecv.GetField<int>("price");
				vo.LevelUnlock = packRecv.GetField<int>("lock");
				vo.BoughtTimes = packRecv.GetField<int>("buy");
				vo.BuyLimitDay = packRecv.GetField<int>("daylimit");
				vo.BuyLimitWeek = packRecv.GetField<int>("weeklimit");
				vo.Increment = packRecv.GetField<int>("increment");
				vo.BuyLimitBatch = packRecv.GetField<int>("maxlimit");
				vo.TimeLeft = packRecv.GetField<int>("item_day");
				vo.Discount = packRecv.GetField<int>("discount");
				vo.BuyLimitPerson = packRecv.GetField<int>("personlimit");
				ro.ID = packRecv.GetField<int>("resolve_item_id");
				ro.Count = packRecv.GetField<int>("resolve_item_count");
				ro.Time = packRecv.GetField<int>("resolve_item_day");
			}
			onResp(result, point, vo, ro);
			return true;
		});
	}

	/// <summary> 请求工会捐赠信息 </summary>
	public static void ReqDonateInfo()
	{
		NetPacket pack = new NetPacket();
		// Both donation info calls send an empty packet. The by-id variant takes no id, so only
		// the sub-command tells the two apart.
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetRecordInfo);
	}
	/// <summary> 请求单个公会捐赠信息 </summary>
	public static void ReqDonateInfoById()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetRecordInfoById);
	}
	/// <summary> 请求记录列表 </summary>
	public static void ReqDonateList(int id, int start, int count)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", id);
		pack.SetField("index", start);
		pack.SetField("count", count);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetRecord);
	}
	/// <summary> 请求捐赠RMB/金币 </summary>
	public static void ReqDoDonate(int type)
	{
		NetPacket pack = new NetPacket();
		// The kind of currency to donate is sent under the key currency.
		pack.SetField("currency", type);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_DoDonate);
	}
	/// <summary> 请求技能信息 </summary>
	public static void ReqGetSkills(int id)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", id);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetSkillInfo);
	}
	/// <summary> 请求升级技能 </summary>
	public static void ReqUpSkills(int id, int skillId, int level)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", id);
		pack.SetField("skill_id", skillId);
		// The caller supplies the target skill_level; it is sent with the skill id and guild id.
		pack.SetField("skill_level", level);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_UpdateSkill);
	}
	/// <summary> 快速加入公会  </summary>
	public static void QuickJoin()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_QuickJoin);
	}

	/// <summary> 获取工会操作记录  </summary>
	public static void GetOperationRecord(int startIndex, int count)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("index", startIndex);
		pack.SetField("count", count);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetHistory);
	}
	/// <summary> 邀请好友入会  </summary>
	public static void SendGuildInvitation(int inviteeId, int guildId, FriendListType type)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("inviteeId", inviteeId);
		pack.SetField("guild_id", guildId);
		// The FriendListType value is cast to its int as relation, so reordering that enum changes
		// what is sent.
		pack.SetField("relation", (int)type);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_sendGuildInvitation);
	}

	///<summary>同意工会邀请加入公会</summary>
	public static void AgreeGuildInvitation(int guildId)
	{
		NetPacket pack = new NetPacket();
		// This packet uses the key guildId rather than the guild_id used by the other calls; keep
		// the exact spelling.
		pack.SetField("guildId", guildId);
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_agreeGuildInvitation);
	}
	/// <summary>
	///公会宣言
	/// </summary>
	public static void SendRecruit()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_sendGuildRecruit);
	}

	///<summary>获取本周目标完成情况</summary>
	public static void GetWeekTargetStatus()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetWeekTargetStatus);
	}
	///<summary>获取本周目标设置情况</summary>
	public static void GetSetWeekMilePointInfo()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetSetWeekMilePointInfo);
	}
	///<summary>获取周奖励</summary>
	public static void GetWeekMileReward(int index)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("index", index);//index 里程碑ID
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetWeekMileReward);
	}
	//获取里程碑设置条件
	public static void GetWeekConditionsCanSetting()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_GetWeekConditionsCanSetting);
	}
	//设置里程碑
	public static void GetWeekConditions(int rewardType, int rewardValue, int times)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("rewardType", rewardType);
		pack.SetField("rewardValue", rewardValue);
		// The times argument goes out under the key flag.
		pack.SetField("flag", times);
		// The current language from GameSetting is sent along with the milestone settings.
		pack.SetField("language", GameSetting.Instance.getCurLang());
		NetManager.Instance.GSend(pack, Protocol.GUILD, Protocol.GUILD_SendWeekMileStones);
	}

	#region 革除会长
	/// <summary> 请求踢会长列表 </summary>
	public static void GetDismisserList(int guildID, Action<int, List<GuildMemberVO>, int, int> onResp)
	{
		NetPacket pack = new NetPacket();
		pack.SetField("guild_id", guildID);
		// The reply handler rebuilds the captain-recall member list from parallel per-field lists,
		// one entry per member.
		NetManager.GateWay.Request(pack, Protocol.GUILD, Protocol.GUILD_GetRecallList, Protocol.GUILD_GetRecallList_Result, packRecv =>
		{
			
			int result = packRecv.GetField<int>("result");
			List<int> member_id = packRecv.GetField<List<int>>("player_id");
			List<string> member_name = packRecv.GetField<List<string>>("player_name");
			List<int> member_level = packRecv.GetField<List<int>>("player_level");
			List<int> office_level = packRecv.GetField<List<int>>("office_level");
			List<int> member_intergal = packRecv.GetField<List<int>>("member_integral");
			List<int> member_status = packRecv.GetField<List<int>>("member_status");
			List<int> member_sex = packRecv.GetField<List<int>>("player_sex");
			List<string> member_avatar = packRecv.GetField<List<string>>("avatar");
			List<int> member_svipGrade = packRecv.GetField<List<int>>("nobleGrade");
			List<int> member_svipLevel = packRecv.GetField<List<int>>("nobleLevel");
			// champion_ranking is the key that fills each member's season_intergral.
			List<int> member_season_intergral = packRecv.GetField<List<int>>("champion_ranking");
			List<int> member_QualifyRank = packRecv.GetField<List<int>>("qualifyRank");
			List<int> member_vipLevel = packRecv.GetField<List<int>>("player_vip");
			List<int> member_ServerZone = packRecv.GetField<List<int>>("zoneIds");
			int recallStatus = packRecv.GetField<int>("recall_status");
			int countDown = packRecv.GetField<int>("countDown");
			List<GuildMemberVO> member = new List<GuildMemberVO>();
			// The loop length is the player_id list's count, so every other list copied below must
			// be at least that long.
			for (int i = 0; i < member_id.Count; i++)
			{
				GuildMemberVO vo = new GuildMemberVO
				{
					player_id = member_id[i],
					player_name = member_name[i],
					player_level = member_level[i],
					office_level = office_level[i],
					member_integral = member_intergal[i],
					member_status = member_status[i],
					player_sex = member_sex[i],
					avatar = member_avatar[i],
					svipGrade = member_svipGrade[i],
					svipLevel = member_svipLevel[i],
					season_intergral = member_season_intergral[i],
					vipLevel = member_vipLevel[i],
					qualifyRank = member_QualifyRank[i],
				};
				member.Add(vo);
			
			}
			// The list is built and passed even when result is non-zero. recall_status and
			// countDown are passed through unchanged.
			onResp(result, member, recallStatus, countDown);
			return true;
		});
	}

	/// <summary> 提交踢会长申请 </summary>
	public static void ApplyDismissCaptain(Action<int> onResp)
	{
		NetPacket pack = new NetPacket();
		NetManager.GateWay.Request(pack, Protocol.GUILD, Protocol.GUILD_applyRecall, Protocol.GUILD_applyRecall_Result, packRecv =>
		{
			int result = packRecv.GetField<int>("result");
			onResp(result);
			return false;
		});
	}


	/// <summary> 查询踢会长状态 </summary>
	public static void GetDismissCaptainStatus(Action<string> onResp)
	{
		NetPacket pack = new NetPacket();
		NetManager.GateWay.Request(pack, Protocol.GUILD, Protocol.GUILD_recallNotice, Protocol.GUILD_recallNoticeRecv, packRecv =>
		{
			string msg = packRecv.GetField<string>("msg");
			// This is the only callback here that is null-checked; the reply's msg string is
			// passed on as is.
			if (onResp != null)
				onResp(msg);
			return true;
		});
	}
	#endregion
}
