/*
 * Decodes guild server packets whose main protocol is 77 and sends each sub-protocol's payload on
 * to the GuildModel callbacks, the static GuildDefine tables, the player's global data or UI
 * singletons. Process checks pack.protocolMain and then walks one long if/else chain on
 * pack.protocolSub. Most branches read a "result" field and read the rest of the payload only when
 * it is 0. List branches read several parallel per-field lists and join them by index up to a
 * count. Several guild-info branches pass the GuildVO they build through SetGlobalGuildVo, which
 * replaces the player's stored guild data only when the guild id matches, before GuildModel is
 * notified.
 */
using System;
using System.Collections.Generic;
using CarRace;
using CarRaceGlobal;
using NetModule;
using UnityEngine;

/// <summary>
/// Receiver for the guild protocol. Every branch builds fresh value objects per packet, so nothing
/// is carried from one packet to the next inside this class. Instead it writes into shared
/// singletons such as GlobalData.PlayerInfo, GuildDefine and UIGuildMileageDate, and later packets
/// read or overwrite that state.
/// </summary>
public class GuildReceiveData : IModuleReceive
{
    public GuildReceiveData()
    {
        
    }

    /// <summary>
    /// Returns true for every packet with main protocol 77, including sub numbers that no branch
    /// handles, and false for every other main protocol without reading any field. Only one sub
    /// branch runs per call. Fields are read by string key with GetField, so a branch reads exactly
    /// the keys it names, and a key the server sends but the branch does not name is ignored.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int pMain = pack.protocolMain;
        int pSub = pack.protocolSub;
        
        // Every guild sub-protocol is nested under this check; the final else returns false for
        // any other main protocol.
        if (pMain == 77)
        {
            //创建公会
#region 
            if (pSub == 2)
            {
                // Create-guild reply. The guild id and name are read only on success. On failure
                // the callback gets the defaults set below, for example result 3 gives
                // onCreateGuildResult(3, -1, "").
                int result = pack.GetField<int>("result");
                int guildId = -1;
                string guildName=string.Empty;
                if (result == 0)
                {
                    guildId = pack.GetField<int>("guild_id");
                    guildName = pack.GetField<string>("guild_name");
                }
                GuildModel.Instance.onCreateGuildResult(result,guildId, guildName);
            }
#endregion
            //解散公会
#region 
            else if (pSub == 4)
            {
                int result = pack.GetField<int>("result");
                // Dissolve reply carries only the result code, which is forwarded unchanged; no
                // global data is touched here.
                GuildModel.Instance.OnRemoveGuildResult(result);
            }
#endregion
            //转让公会
#region 
            else if (pSub == 36)
            {
                int result = pack.GetField<int>("result");
                // Transfer reply forwards only the result code. Any change to the captain or the
                // player's office is left to GuildModel.
                GuildModel.Instance.OnTransferGuildResult(result);
            }
#endregion
            //查询公会信息
#region 
            else if (pSub == 8)
            {
                // guild_count acts as the found/not-found flag for this search: only one guild's
                // scalar fields are read, and only when the count is above 0.
                int count = pack.GetField<int>("guild_count");

                // Created even when nothing was found, so the callback and SetGlobalGuildVo always
                // get a non-null object. A not-found reply therefore passes a GuildVO with default
                // field values.
                GuildVO guildVO = new GuildVO(); //公会VO

                if (count > 0)
                {
                    // Scalar fields of the single matching guild. guild_ranking goes into
                    // guild_rank on the VO.
                    int guild_id = pack.GetField<int>("guild_id");
                    string guild_name = pack.GetField<string>("guild_name");
                    string guild_desc = pack.GetField<string>("guild_desc");
                    int guild_level = pack.GetField<int>("guild_level");
                    string guild_captain = pack.GetField<string>("guild_captain");
                    int guild_logo = pack.GetField<int>("guild_logo");
                    int guild_member_count = pack.GetField<int>("guild_member_count");
                    int guild_integral = pack.GetField<int>("guild_integral");
                    int guild_ranking = pack.GetField<int>("guild_ranking");
                    // Capacity, recent liveness and the five apply_* joining requirements are
                    // written straight onto the VO. The fields above go through locals first,
                    // which gives the same result.
                    guildVO.member_max = pack.GetField<int>("guild_member_max"); 
                    guildVO.IntegralRecent = pack.GetField<int>("guild_liveness_7"); 
                    guildVO.apply_open = pack.GetField<int>("apply_open"); 
                    guildVO.apply_driving = pack.GetField<int>("apply_driving"); 
                    guildVO.apply_ranking = pack.GetField<int>("apply_ranking"); 
                    guildVO.apply_role_lvl = pack.GetField<int>("apply_role_lvl"); 
                    guildVO.apply_quality = pack.GetField<int>("apply_quality");

                    guildVO.guild_id = guild_id;
                    guildVO.guild_name = guild_name;
                    guildVO.guild_desc = guild_desc;
                    guildVO.guild_level = guild_level;
                    guildVO.guild_captain = guild_captain;
                    guildVO.guild_logo = guild_logo;
                    guildVO.guild_member_count = guild_member_count;
                    guildVO.guild_integral = guild_integral;
                    guildVO.guild_rank = guild_ranking;
                }
                //记录旧公会VO
                GuildVO oldgVo = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
                //设定新的公会VO到全局数据
                SetGlobalGuildVo(guildVO);
                // This callback is invoked only when a listener is attached, so this reply can
                // arrive with no subscriber without any error. guild_count, not a result code, is
                // passed as the first argument.
                if (GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive != null)
                {
                    GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive(count, guildVO);
                }
            }
#endregion
            //按ID查询公会信息
#region
            else if (pSub == 10)
            {
                // Lookup by id uses a result code instead of a count. On success it fills the full
                // VO, including member_max, IntegralRecent and all apply_* fields, the same set as
                // the sub 8 branch.
                int result = pack.GetField<int>("result");
                GuildVO guildVO = new GuildVO(); //公会VO
                if (result == 0)
                {
                    guildVO.guild_id = pack.GetField<int>("guild_id");
                    guildVO.guild_name = pack.GetField<string>("guild_name");
                    guildVO.guild_desc = pack.GetField<string>("guild_desc");
                    guildVO.guild_level = pack.GetField<int>("guild_level");
                    guildVO.guild_captain = pack.GetField<string>("guild_captain");
                    guildVO.guild_logo = pack.GetField<int>("guild_logo");
                    guildVO.guild_member_count = pack.GetField<int>("guild_member_count");
                    guildVO.guild_integral = pack.GetField<int>("guild_integral");
                    guildVO.guild_rank = pack.GetField<int>("guild_ranking");
                    guildVO.member_max = pack.GetField<int>("guild_member_max");
                    guildVO.IntegralRecent = pack.GetField<int>("guild_liveness_7");
                    guildVO.apply_open = pack.GetField<int>("apply_open");
                    guildVO.apply_driving = pack.GetField<int>("apply_driving");
                    guildVO.apply_ranking = pack.GetField<int>("apply_ranking");
                    guildVO.apply_role_lvl = pack.GetField<int>("apply_role_lvl");
                    guildVO.apply_quality = pack.GetField<int>("apply_quality");
                }
                // The VO replaces the player's stored guild data only if its guild_id equals the
                // player's GuildID. Looking up some other guild leaves the player's own data as it
                // was.
                SetGlobalGuildVo(guildVO);
                GuildModel.Instance.OnGetGuildInfoByIdReceive(result, guildVO);
            }
#endregion
            //查询会长名称
#region
            else if (pSub == 12)
            {
                // Lookup by captain name fills only the nine basic fields. member_max,
                // IntegralRecent and the apply_* fields keep their GuildVO defaults even when this
                // VO replaces the player's guild data through SetGlobalGuildVo.
                int count = pack.GetField<int>("guild_count");
                GuildVO guildVO = new GuildVO(); //公会VO
                if (count > 0)
                {

                    guildVO.guild_id = pack.GetField<int>("guild_id");
                    guildVO.guild_name = pack.GetField<string>("guild_name");
                    guildVO.guild_desc = pack.GetField<string>("guild_desc");
                    guildVO.guild_level = pack.GetField<int>("guild_level");
                    guildVO.guild_captain = pack.GetField<string>("guild_captain");
                    guildVO.guild_logo = pack.GetField<int>("guild_logo");
                    guildVO.guild_member_count = pack.GetField<int>("guild_member_count");
                    guildVO.guild_integral = pack.GetField<int>("guild_integral");
                    guildVO.guild_rank = pack.GetField<int>("guild_ranking");

                }
                SetGlobalGuildVo(guildVO);
                GuildModel.Instance.OnGetGuildByCaptainNameResult(count, guildVO);
            }
#endregion
            //查询公会列表
            #region
            else if (pSub == 6)
            {
                // Guild list reply. guildList is filled in place by GetGuildList.
                // guild_id_has_applied starts empty and is replaced by reference only when the
                // packet carries that field.
                List<GuildVO> guildList=new List<GuildVO>();
                List<int> guild_id_has_applied = new List<int>();
                // m_rank is a single value read before the list and handed to the callback next to
                // it. The per-guild guild_rank is not read in this branch.
                int m_rank=pack.GetField<int>("m_rank");
                // The returned count is guild_count from the packet, which can differ from
                // guildList.Count when it is 0 or negative, because then the list stays empty.
                int count = GetGuildList(pack, guildList, ref guild_id_has_applied);
                GuildModel.Instance.OnGetGuildsListReceive(count, m_rank, guildList, guild_id_has_applied);

            }
		#endregion
            //查询公会列表（新推荐算法）
#region
            else if (pSub == 94)
            {
                List<GuildVO> guildList=new List<GuildVO>();
                List<int> guild_id_has_applied = new List<int>();
                // Recommended-list variant. It also reads a per-guild guild_ranking into each VO,
                // reads no m_rank, and reports through a separate callback.
                int count = GetGuildListRecommend(pack, guildList,ref guild_id_has_applied);
                GuildModel.Instance.OnGetGuildsListRecommendReceive(count, guildList,guild_id_has_applied);

            }
#endregion
          //取得公会等级配置
#region 
            else if (pSub == 50)
            {
                // Level configuration. When count is 0 or less every GuildDefine table keeps its
                // previous contents, yet OnGetLevelConfigResult still fires with that count.
                int count = pack.GetField<int>("count");
                if (count > 0)
                {
                    // These are per-level tables. Each list is converted to an array and stored
                    // below, replacing the whole previous table rather than merging into it.
                    List<int> guild_level = pack.GetField<List<int>>("guild_level");
                    List<int> guild_member_max = pack.GetField<List<int>>("guild_member_max");
                    List<int> guild_skill = pack.GetField<List<int>>("guild_skill");
                    List<int> integral_threshold = pack.GetField<List<int>>("integral_threshold");
                    List<int> money_cost = pack.GetField<List<int>>("money_cost");
                    List<int> shop_limit = pack.GetField<List<int>>("shop_limit");
                    List<int> unlock_item = pack.GetField<List<int>>("unlock_item");
                    // apply_count is a separate counter for the three apply_* lists. It alone
                    // bounds the requirement loop, so those lists need at least apply_count
                    // entries each.
                    int apply_count = pack.GetField<int>("apply_count");
                    List<int> apply_main = pack.GetField<List<int>>("apply_main");
                    List<string> apply_value = pack.GetField<List<string>>("apply_value");
                    List<string> apply_desc = pack.GetField<List<string>>("apply_desc");
 
                    // The creation cost and its currency are scalars that are set only inside the
                    // count > 0 branch, like the tables.
                    GuildDefine.CreateGuildPrice = pack.GetField<int>("create_cost");
                    GuildDefine.CreateGuildPriceCurrency = pack.GetField<int>("create_currency");

                    List<int> guild_open = pack.GetField<List<int>>("guild_open");
                    
                    // The packet key "remove_integral" fills RemoveMemberIntegralRank, while
                    // "remove_integral_list" fills RemoveMemberIntegralZone.
                    List<int> remove_integral_list = pack.GetField<List<int>>("remove_integral_list");
                    List<int> remove_integral_rank = pack.GetField<List<int>>("remove_integral");

                    GuildDefine.GuildLevel = guild_level.ToArray();
                    GuildDefine.GuildMemberMax = guild_member_max.ToArray();
                    GuildDefine.GuildSkill = guild_skill.ToArray();
                    GuildDefine.IntegralThreshold = integral_threshold.ToArray();
                    GuildDefine.PriceLevelUp = money_cost.ToArray();
                    GuildDefine.UnlockShopItemID = unlock_item.ToArray();
                    GuildDefine.UnlockShopLimited = shop_limit.ToArray();
                    
                    GuildDefine.SkillIdOpen = guild_open.ToArray();
                    GuildDefine.RemoveMemberIntegralZone = remove_integral_list.ToArray();
                    GuildDefine.RemoveMemberIntegralRank = remove_integral_rank.ToArray();
                    
                    // The requirement list is cleared before refilling, so a repeated config
                    // packet replaces the entries instead of appending duplicates.
                    GuildDefine.GuildRequirementList.Clear();
                    //招募条件
                    for (int i = 0; i < apply_count; i++)
                    {
                        // Each requirement joins apply_main[i] with its ';'-separated value and
                        // description strings. For example, a description "A;B" becomes the array
                        // ["A", "B"] through string.Split.
                        GuildRequirementVo vo = new GuildRequirementVo();
                        vo.MainId = apply_main[i];
                        vo.ValueId = Utils.StringToIntArray(apply_value[i], ';', 0);
                        vo.Desc = apply_desc[i].Split(';');
                        GuildDefine.GuildRequirementList.Add(vo);
                    }
                }
               
                GuildModel.Instance.OnGetLevelConfigResult(count);
            }
#endregion
            //设置宣言
#region
            else if (pSub == 46)
            {
                // The new manifesto text is read whatever the result is and passed to the
                // callback. It is written into the player's guild data only on success.
                int result = pack.GetField<int>("result");
                string guild_desc = pack.GetField<string>("guild_desc");
                if (result == 0)
                {
                    D.Log("Receive New Desc");
                    // The existing guildData object is changed in place, so any holder of that
                    // same GuildVO reference sees the new description.
                    Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_desc = guild_desc;


                }

                GuildModel.Instance.OnChangeGuildMenifestoResult(result, guild_desc);
            }
#endregion
            //检测公会名称
#region
            else if (pSub == 48)
            {
                int result = pack.GetField<int>("result");

                // Name availability check forwards only the result code. The checked name is not
                // read back from the packet.
                GuildModel.Instance.OnCheckAvailResponse(result);
            }
#endregion
            //修改公会名称
#region
            else if (pSub == 42)
            {
                // Rename reply. On success the name is written to both PlayerInfo.GuildName and
                // guildData.guild_name, so the two copies stay in step. On failure the callback
                // receives an empty string.
                int result = pack.GetField<int>("result");
                string guild_name = string.Empty;
                if (result == 0)
                {
                    guild_name = pack.GetField<string>("guild_name");
                    Singleton<GlobalData>.Instance.PlayerInfo.GuildName = guild_name;
                    Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_name = guild_name;
                }

                GuildModel.Instance.OnChangeGuildNameResult(result, guild_name);
            }
 #endregion
            //修改公会Logo
#region
            else if (pSub == 44)
            {
                // Logo change has no GuildModel callback here. On success only the global guild
                // data's logo is updated from the packet.
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_logo = pack.GetField<int>("guild_logo");
                }
            }
#endregion
            //公会升级
#region
            else if (pSub == 34)
            {
                int result = pack.GetField<int>("result");

                // Upgrade reply forwards only the result code. New level data is not read from
                // this packet.
                GuildModel.Instance.OnUpgradGuildResult(result);
            }
#endregion
            //查询等待审核列表
#region
            else if (pSub == 32)
            {
                // Pending-applicant list. Ten parallel lists are indexed from 0 to applicant_count
                // - 1, so each must hold at least applicant_count entries or the List indexer
                // throws ArgumentOutOfRangeException.
                int applicant_count = pack.GetField<int>("applicant_count");

                List<GuildApplicantVO> guildApplicantList = new List<GuildApplicantVO>();
                if (applicant_count > 0)
                {
                    List<int> player_id = pack.GetField<List<int>>("player_id");
                    List<string> player_name = pack.GetField<List<string>>("player_name");
                    List<int> player_level = pack.GetField<List<int>>("player_level");
                    List<int> player_sex = pack.GetField<List<int>>("player_sex");
                    List<int> last_login = pack.GetField<List<int>>("last_login");
                    // The "champion_ranking" list fills vo.champion_intergral. nobleGrade and
                    // nobleLevel fill player_svipGrade and player_svipLevel. Unlike the member
                    // list in sub 26, the noble lists are read here without a HasField check.
                    List<int> player_intergral = pack.GetField<List<int>>("champion_ranking");
                    List<int> qualifyRank = pack.GetField<List<int>>("qualifyRank");
                    List<string> avatar = pack.GetField<List<string>>("avatar");
                    List<int> player_svipgrade = pack.GetField<List<int>>("nobleGrade");
                    List<int> player_svip = pack.GetField<List<int>>("nobleLevel");
                    for (int i = 0; i < applicant_count; i++)
                    {
                        GuildApplicantVO vo = new GuildApplicantVO();

                        vo.player_id = player_id[i];
                        vo.player_name = player_name[i];
                        vo.player_level = player_level[i];
                        vo.player_sex = player_sex[i];
                        vo.champion_intergral = player_intergral[i];
                        vo.player_svipGrade = player_svipgrade[i];
                        vo.player_svipLevel = player_svip[i];
                        vo.last_login = last_login[i];
                        vo.avatar = avatar[i];
                        vo.qualifyRank = qualifyRank[i];
                        guildApplicantList.Add(vo);
                    }
                }
                // applicant_count is forwarded as sent. When it is 0 or less the list passed along
                // is empty.
                GuildModel.Instance.OnGetApplicantsResult(applicant_count, guildApplicantList);
            }
#endregion
            //玩家申请工会
#region
            else if (pSub == 28)
            {
                // guild_id and is_join are read for both success and failure and forwarded with
                // the result.
                int result = pack.GetField<int>("result");
                int guild_id = pack.GetField<int>("guild_id");
                bool is_join = pack.GetField<bool>("is_join");
                GuildModel.Instance.OnAddApplicantResult(result, guild_id, is_join);
            }
#endregion
            //审核玩家申请工会
#region
            else if (pSub == 30)
            {
                int result = pack.GetField<int>("result");
                // Review of an application forwards only the result. The handled applicant is not
                // identified in this packet.
                GuildModel.Instance.OnRemoveApplicantResult(result);
            }
#endregion
            //工会邀请
#region
            else if (pSub == 14)
            {
                int result = pack.GetField<int>("result");
                // Invite reply forwards only the result code.
                GuildModel.Instance.OnAddMemberResult(result);
            }
#endregion
            //移除公会成员
#region
            else if (pSub == 16)
            {
                // The same result is handed to both the remove-member and the quit-guild
                // callbacks, so both listeners are notified by every sub 16 reply, whichever
                // action caused it.
                int result = pack.GetField<int>("result");
                GuildModel.Instance.OnRemoveGuildMemberResult(result);
                GuildModel.Instance.OnQuitGuildResult(result);
            }
#endregion
            //查询公会成员
#region
            else if (pSub == 22)
            {
                int result = pack.GetField<int>("result");
                // On failure a GuildMemberVO with default fields is still passed, along with the
                // non-zero result, so the callback can tell failure from success only by the
                // result.
                GuildMemberVO vo = new GuildMemberVO();

                if (result == 0)
                {
                    vo.player_id = pack.GetField<int>("player_id");
                    vo.player_name = pack.GetField<string>("player_name");
                    vo.player_level = pack.GetField<int>("player_level");
                    vo.office_level = pack.GetField<int>("office_level");
                    vo.member_status = pack.GetField<int>("member_status");
                    vo.member_integral = pack.GetField<int>("member_integral");
                    vo.IntegralRecently = pack.GetField<int>("act_integral");
                    vo.player_winning = pack.GetField<int>("player_winning");
                    vo.season_intergral = pack.GetField<int>("champion_ranking");
                    vo.qualifyRank = pack.GetField<int>("qualifyRank");
                }

                GuildModel.Instance.OnGetGuildMemberResult(vo, result);
            }
#endregion
            //取得代办列表长度
#region
            else if (pSub == 54)
            {
                int applicant_count = pack.GetField<int>("applicant_count");
                // Stores the pending-applicant count on the player's global data, with no
                // callback. Readers pick it up from PlayerInfo.GuildApplicantCount.
                Singleton<GlobalData>.Instance.PlayerInfo.GuildApplicantCount = applicant_count;
            }
#endregion
            //查询公会成员列表
#region
            else if (pSub == 26)
            {
                // Member list reply. recall_status is read even when there are no members and is
                // forwarded with the count.
                int member_count = pack.GetField<int>("member_count");
                int RecallStauts = pack.GetField<int>("recall_status");
                List<GuildMemberVO> guildMemberList = new List<GuildMemberVO>();
                if (member_count > 0)
                {
                    List<int> player_id = pack.GetField<List<int>>("player_id");
                    List<string> player_name = pack.GetField<List<string>>("player_name");
                    List<int> player_level = pack.GetField<List<int>>("player_level");
                    List<int> office_level = pack.GetField<List<int>>("office_level");
                    List<int> member_status = pack.GetField<List<int>>("member_status");
                    List<int> member_integral = pack.GetField<List<int>>("member_integral");
                    List<int> player_winning = pack.GetField<List<int>>("player_winning");
                    List<int> player_sex = pack.GetField<List<int>>("player_sex");
                    List<string> appearString = pack.GetField<List<string>>("appear_string");
                    List<int> player_season_intergral = pack.GetField<List<int>>("champion_ranking");
                    List<int> qualifyRank = pack.GetField<List<int>>("qualifyRank");
                    List<int> act_integral = pack.GetField<List<int>>("act_integral");
                    List<string> avatar = pack.GetField<List<string>>("avatar");
                    List<int> player_season_vip = pack.GetField<List<int>>("player_vip");
                    // nobleGrade and nobleLevel are optional in this packet. When a key is absent
                    // its list stays null and the matching member field keeps its default below.
                    List<int> player_svipgrade = null;
                    if (pack.HasField("nobleGrade"))
                    {
                        player_svipgrade = pack.GetField<List<int>>("nobleGrade");
                    }
                    List<int> player_svip = null;
                    if (pack.HasField("nobleLevel"))
                    {
                        player_svip = pack.GetField<List<int>>("nobleLevel");
                    }
                    // type decides how much of each member is filled. With type 0 every detail
                    // field is copied. With any other type only player_id and player_name are set.
                    // For example, type 1 and member_count 3 give three VOs carrying only ids and
                    // names.
                    int type = pack.GetField<int>("type");
                    for (int i = 0; i < member_count; i++)
                    {
                        GuildMemberVO vo = new GuildMemberVO();

                        vo.player_id = player_id[i];
                        vo.player_name = player_name[i];
                       if (type == 0)
                        {
                             // Only the type 0 path reads the detail lists, so they must have
                             // member_count entries only when type is 0.
                             vo.vipLevel = player_season_vip[i];

                            vo.player_level = player_level[i];
                            vo.office_level = office_level[i];
                            vo.member_status = member_status[i];
                            vo.member_integral = member_integral[i];
                            vo.IntegralRecently = act_integral[i];
                            vo.player_winning = player_winning[i];
                            vo.player_sex = player_sex[i];

                            if (player_svipgrade != null)
                            {
                                vo.svipGrade = player_svipgrade[i];
                            }

                            if (player_svip != null)
                            {
                                vo.svipLevel = player_svip[i];
                            }

                            // player_sex is assigned above before this call, because getPlayerData
                            // uses it to decode the appearance string. Only the PlayerClothes of
                            // the temporary PlayerData is kept.
                            vo.clothes = getPlayerData(appearString[i], vo.player_sex).PlayerClothes;
                            vo.season_intergral = player_season_intergral[i];
                            vo.qualifyRank = qualifyRank[i];
                            vo.avatar = avatar[i];
                        }
                        guildMemberList.Add(vo);
                    }
                }

                // member_count is forwarded as sent, next to the list built from it.
                GuildModel.Instance.OnGetGuildMemberListResult(member_count, RecallStauts, guildMemberList);
            }
#endregion
            //修改公会成员职位
#region
            else if (pSub == 18)
            {
                int result = pack.GetField<int>("result");
                // Office change forwards only the result. The updated member list is not included.
                GuildModel.Instance.OnChangeMemberOfficialLevelResult(result);
            }
#endregion
            //取得公会图标列表
#region
            else if (pSub == 56)
            {
                
                List<int> logoList = pack.GetField<List<int>>("logoList");
                
                // The logo id list is passed on exactly as read, with no count check.
                GuildModel.Instance.OnGetGuildLogoListResult(logoList);
            }
#endregion
            //修改公会设定
#region
            else if (pSub == 62)
            {
                int result = pack.GetField<int>("result");
                // The callback is invoked only when a listener is attached.
                if (GuildModel.Instance.OnUpdateGuildInfo != null)
                    GuildModel.Instance.OnUpdateGuildInfo(result);
            }
#endregion
            //捐献信息
#region
            else if (pSub == 66)
            {
                // Donation tiers come in a flat layout. counts has one entry per tier, and
                // currencyCounts[i] says how many consecutive entries of currencys, costs and
                // points belong to tier i. For example, currencyCounts [2, 1] gives tier 0 flat
                // entries 0 and 1 and gives tier 1 entry 2.
                List<int> counts = pack.GetField<List<int>>("counts");
                List<int> currencyCounts = pack.GetField<List<int>>("currencyCounts");
                List<int> currencys = pack.GetField<List<int>>("currencys");
                List<int> costs = pack.GetField<List<int>>("costs");
                List<int> points = pack.GetField<List<int>>("points");

                //clear
                GuildDefine.GuildDonationList.Clear();

                //add
                int n = 0;
                // The number of tiers comes from counts.Count. currencyCounts must have at least
                // that many entries, and the three flat lists at least the sum of currencyCounts.
                int count2 = counts.Count;
                for (int i = 0; i < count2; i++)
                {
                    GuildDonationVo vo = new GuildDonationVo();
                    vo.count = counts[i];

                    int cnt = currencyCounts[i];
                    // n is the running offset into the flat lists and carries over between tiers,
                    // while j restarts at 0 so each tier's arrays are filled from their own start.
                    // maxN marks where this tier's slice ends.
                    int maxN = n + cnt;
                    int j = 0;
                    // The arrays are sized to cnt, so the while loop fills exactly cnt slots. A
                    // cnt of 0 gives empty arrays and skips the loop.
                    vo.currencyType = new int[cnt];
                    vo.currencyMount = new int[cnt];
                    vo.points = new int[cnt];
                    while (n < maxN)
                    {
                        vo.currencyType[j] = currencys[n];
                        vo.currencyMount[j] = costs[n];
                        vo.points[j] = points[n];

                        n++;
                        j++;
                    }

                    GuildDefine.GuildDonationList.Add(vo);
                }
            }
#endregion
            //剩余捐献整点
#region
            else if (pSub == 68)
            {
                // Both values are read from the packet, but the callback receives useTime first
                // and remainTime second.
                int remainTime = pack.GetField<int>("remainTime");
                int useTime = pack.GetField<int>("useTime");

                if (GuildModel.Instance.OnDonateInfoByIdResult != null)
                {
                    GuildModel.Instance.OnDonateInfoByIdResult(useTime, remainTime);
                }
            }
#endregion
            //请求捐献列表
#region
            else if (pSub == 70)
            {
                // Donation history. Five parallel lists are joined by index up to the length of
                // the "tm" list. The time is stored as the raw integer from the packet, with no
                // conversion.
                List<int> tms = pack.GetField<List<int>>("tm");
                List<string> playerNames = pack.GetField<List<string>>("playerName");
                List<int> currencys = pack.GetField<List<int>>("currency");
                List<int> costs = pack.GetField<List<int>>("cost");
                List<int> points = pack.GetField<List<int>>("point");
                //add
                List<GuildDonationRecordVo> list = new List<GuildDonationRecordVo>();
                int count2 = tms.Count;
                for (int i = 0; i < count2; i++)
                {
                    GuildDonationRecordVo vo = new GuildDonationRecordVo();
                    vo.time = tms[i];
                    vo.player = playerNames[i];
                    vo.moneyType = currencys[i];
                    vo.cost = costs[i];
                    vo.points = points[i];
                    list.Add(vo);
                }
                // The callback is invoked only when a listener is attached; otherwise the built
                // list is discarded.
                if (GuildModel.Instance.OnDonateListOk != null)
                {
                    GuildModel.Instance.OnDonateListOk(list);
                }
            }
#endregion
            //进行捐献
#region
            else if (pSub == 72)
            {
                // point is read whatever the result is and forwarded with it to the donate
                // callback, when one is attached.
                int result = pack.GetField<int>("result");
                int point = pack.GetField<int>("point");
                if (GuildModel.Instance.OnDoDonateOk != null)
                {
                    GuildModel.Instance.OnDoDonateOk(result, point);
                }
            }
#endregion
            //查看技能列表
#region
            else if (pSub == 74)
            {
                // Skill list. skill_levels is indexed by the position of each id, so it needs at
                // least as many entries as skill_ids.
                List<int> skill_ids = pack.GetField<List<int>>("skill_ids");
                List<int> skill_levels = pack.GetField<List<int>>("skill_levels");
                
                //add
                List<GuildSkillRepsVo> list = new List<GuildSkillRepsVo>();
                int count2 = skill_ids.Count;
                for (int i = 0; i < count2; i++)
                {
                    GuildSkillRepsVo vo = new GuildSkillRepsVo();
                    vo.id = skill_ids[i];
                    vo.lvl = skill_levels[i];
                    list.Add(vo);
                }
                if (GuildModel.Instance.OnSkillsOk != null)
                {
                    GuildModel.Instance.OnSkillsOk(list);
                }
            }
#endregion
            //升级技能
#region
            else if (pSub == 76)
            {
                // Skill id, new level and the guild's current integral are read whatever the
                // result is, then forwarded together when a listener is attached.
                int result = pack.GetField<int>("result");
                int skill_id = pack.GetField<int>("skill_id");
                int skill_level = pack.GetField<int>("skill_level");
                int cur_integral = pack.GetField<int>("guild_integral");
                if (GuildModel.Instance.OnUpSkillOk != null)
                {
                    GuildModel.Instance.OnUpSkillOk(result, skill_id, skill_level, cur_integral);
                }
            }
#endregion
            //查询单个成员的公会信息
#region
            else if (pSub == 78)
            {
                // Combined query for one member's guild and member record. On failure both VOs
                // keep their default fields, and the guild VO still goes through SetGlobalGuildVo.
                int result = pack.GetField<int>("result");
                //公会VO
                GuildVO guildVO = new GuildVO();
                // The member fields come from the same packet as the guild fields, through keys
                // such as player_id and office_level, and are filled only on success.
                GuildMemberVO guildMemberVO = new GuildMemberVO();
                if (result == 0)
                {
                    guildVO.guild_id = pack.GetField<int>("guild_id");
                    guildVO.guild_name = pack.GetField<string>("guild_name");
                    guildVO.guild_desc = pack.GetField<string>("guild_desc");
                    guildVO.guild_level = pack.GetField<int>("guild_level");
                    guildVO.guild_captain = pack.GetField<string>("guild_captain");
                    guildVO.guild_logo = pack.GetField<int>("guild_logo");
                    guildVO.guild_member_count = pack.GetField<int>("guild_member_count");
                    guildVO.guild_integral = pack.GetField<int>("guild_integral");
                    guildVO.guild_rank = pack.GetField<int>("guild_ranking");
                    guildVO.member_max = pack.GetField<int>("guild_member_max");
                    guildVO.IntegralRecent = pack.GetField<int>("guild_liveness_7");
                    guildVO.apply_open = pack.GetField<int>("apply_open");
                    guildVO.apply_driving = pack.GetField<int>("apply_driving");
                    guildVO.apply_ranking = pack.GetField<int>("apply_ranking");
                    guildVO.apply_role_lvl = pack.GetField<int>("apply_role_lvl");
                    guildVO.apply_quality = pack.GetField<int>("apply_quality");

                    guildMemberVO.player_id = pack.GetField<int>("player_id");
                    guildMemberVO.player_name = pack.GetField<string>("player_name");
                    guildMemberVO.player_level = pack.GetField<int>("player_level");
                    guildMemberVO.office_level = pack.GetField<int>("office_level");
                    guildMemberVO.member_status = pack.GetField<int>("member_status");
                    guildMemberVO.member_integral = pack.GetField<int>("member_integral");
                    guildMemberVO.IntegralRecently = pack.GetField<int>("act_integral");
                    guildMemberVO.player_winning = pack.GetField<int>("player_winning");
                    guildMemberVO.season_intergral = pack.GetField<int>("champion_ranking");
                    guildMemberVO.qualifyRank = pack.GetField<int>("qualifyRank");
                }
                //设定全局公会数据
                SetGlobalGuildVo(guildVO);
                GuildModel.Instance.OnGetGuildAndMemberInfoByIdResult(result, guildMemberVO, guildVO);
            }
#endregion
            //快速加入公会
#region
            else if (pSub == 80)
            {
                // Quick join forwards the result together with the guild id the server picked.
                int result = pack.GetField<int>("result");
                int guild_id=pack.GetField<int>("guild_id");
                GuildModel.Instance.OnQuickJoinResponse(result,guild_id);
            }
#endregion
            //被公会踢出
#region
            else if (pSub == 82)
            {
                // Kicked from a guild. Local guild data is reset only when the packet's guild id
                // is the player's current GuildID. A notice about some other guild leaves the
                // player's data alone.
                int guild_id = pack.GetField<int>("guild_id");
                PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
                if (guild_id == data.GuildID)
                {
                    //清空公会信息
                    data.guildData = new GuildVO();
                    // Both the guild and the member record are replaced with new default objects
                    // rather than set to null, so later readers get non-null VOs.
                    data.guildMemberData = new GuildMemberVO();

                    //控制聊天频道
                    if (guild_id > 0 && data.GuildID <= 0)
                    {
                        // Inside this branch GuildID equalled guild_id before the reset. So this
                        // call runs only when guild_id is positive and GuildID reads 0 or less
                        // after the two objects above were replaced.
                        ChatSystem.GetInstance().QuitGuildChannel(guild_id);
                    }
                    // The champion race scene's subId is reset to 0 as part of leaving the guild.
                    // The scene returned by GetScene is used with no null check.
                    SceneGame sceneGame = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.ChampionRace);
                    sceneGame.subId = 0;
                }

                // The callback fires whether or not the id matched the player's guild.
                GuildModel.Instance.OnBeRemovedByGuild(guild_id);
            }
#endregion
            //获取工会记录
#region
            else if (pSub == 84)
            {
                // Guild history. types and recordtimes have one entry per record, while names and
                // paras are shared flat lists. Each record takes as many entries from them as its
                // kind needs, through nameIndex and paraIndex.
                int result = pack.GetField<int>("result");
                List<int> type = pack.GetField<List<int>>("types");
                List<string> name = pack.GetField<List<string>>("names");
                List<int> paras = pack.GetField<List<int>>("paras");
                List<int> times = pack.GetField<List<int>>("recordtimes");

                int nameIndex = 0;
                int paraIndex = 0;

                List<GuildHistoryVo> guildHistoryVos = new List<GuildHistoryVo>();
                // The record count comes from the types list. recordtimes must be at least as
                // long, and names and paras must hold the total the records take.
                for (int index = 0; index < type.Count; index++)
                {
                    GuildHistoryVo history = new GuildHistoryVo();
                    history.Type = type[index];
                    // The record time counts seconds from the Unix epoch in UTC. For example, 3600
                    // becomes one hour after the epoch, which is then converted to the device's
                    // local time zone.
                    history.Time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(times[index]).ToLocalTime();
                    // Every record takes one name as its subject first, and the post-increment
                    // moves nameIndex to the next unread name.
                    history.NameSubject = name[nameIndex++];
                    // The case decides how many more entries this record takes. The level-up and
                    // skill-up cases take one param, or two when Type is 6 or 10. The two
                    // accusative cases take a second name, plus one param when Type is 5. The
                    // accusative-param case takes a name and a param. Any other history type takes
                    // only the subject name.
                    switch (history.HistoryType)
                    {
                        case GuildHistoryType.SUBJECT_PARAM_LEVEL_UP:
                        case GuildHistoryType.SUBJECT_PARAM_SKILL_UP:
                            // For example, a skill-up record with Type 10 and paraIndex 4 takes
                            // paras[4] and paras[5], and leaves paraIndex at 6 for the next
                            // record.
                            history.Param = paras[paraIndex++];
                            if (history.Type == 6 || history.Type == 10)
                            {
                                history.Param2 = paras[paraIndex++];
                            }
                            break;
                        case GuildHistoryType.SUBJECT_ACCUSATIVE:
                        case GuildHistoryType.SUBJECT_milePostset:
                            history.NameAccusative = name[nameIndex++];
                            if (history.Type == 5)
                            {
                                history.Param2 = paras[paraIndex++];
                            }
                            break;
                        case GuildHistoryType.SUBJECT_ACCUSATIVE_PARAM:
                            history.NameAccusative = name[nameIndex++];
                            history.Param = paras[paraIndex++];
                            break;
                    }

                    guildHistoryVos.Add(history);
                }

                // The result is read before the lists and is only forwarded. The lists are decoded
                // whatever its value is.
                GuildModel.Instance.OnGetOperationRecord(guildHistoryVos, result);
            }
#endregion
            //发送公会邀请加好友
#region
            else if (pSub == 86)
            {
                int result = pack.GetField<int>("result");
                // Reply to sending an invitation forwards only the result.
                GuildModel.Instance.OnSendInviteOk(result);
            }
            else if (pSub == 88)
            {
                int guildId = pack.GetField<int>("guildId");
                int relation = pack.GetField<int>("relation");
                string inviterName = pack.GetField<string>("inviterName");
                string guildName = pack.GetField<string>("guildName");
                // An incoming invitation opens an alert directly from here, without going through
                // GuildModel. relation is cast to FriendListType without a range check.
                UIGuildInvitationAlert.PopUp(new GuildInvitationAlertData(){GuildId = guildId, GuildName = guildName, InviterName = inviterName}, (FriendListType)relation);
            }
            else if (pSub == 90)
            {
                int result = pack.GetField<int>("result");
                int cdTime = pack.GetField<int>("cdTime");
                int guildId = pack.GetField<int>("guildId");
                string guildName = pack.GetField<string>("guildName");
                // Accepting an invitation forwards the result, a cooldown time and the guild's id
                // and name.
                GuildModel.Instance.OnAgreeInvite(result, cdTime, guildId, guildName);
            }
            else if (pSub == 92)
            {
                int result = pack.GetField<int>("result");
                int guildId = pack.GetField<int>("guildId");
                // Recruit reply forwards the result and the guild id.
                GuildModel.Instance.OnRecruitOk(result, guildId);
            } 
#endregion
            //周完成指标系统
#region
            else if (pSub == 96)
            {
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    // On success the whole packet is handed to GuildModel, which reads the
                    // weekly-target fields itself. Failures go to GuildErrorKey instead.
                    GuildModel.Instance.OnGetWeekTargetStatus(pack);
                }
                else
                {
                    GuildErrorKey.HandleErrorKey(result);
                }
            }
            else if (pSub == 98)
            {
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    // On success GuildModel reads the mileage point data straight from the packet.
                    // On failure only the error handler runs.
                    GuildModel.Instance.SetWeekMilePointInfo(pack);
                }
                else
                {
                    GuildErrorKey.HandleErrorKey(result);
                } 
            }
            else if (pSub == 100)
            {
                int result = pack.GetField<int>("result");
                // flag, point and curPoint are read before the result check but used only on
                // success.
                int flag = pack.GetField<int>("flag");
                int point = pack.GetField<int>("point");
                int curPoint = pack.GetField<int>("curPoint");
                if (result == 0)
                {
                    GuildModel.Instance.ShowMakeSure(flag, point, curPoint);
                }
                else
                {
                    GuildErrorKey.HandleErrorKey(result);
                }
            }
            else if (pSub == 102)
            {
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("设置成功"), 2f, ToastMark.correct);
                    // The reward type and value are stored on the mileage UI singleton. The value
                    // is also written into DefaultLimitSets under that reward type, and the
                    // mileage info is then refreshed through GuildModel.
                    UIGuildMileageDate.Instance.rewardType = pack.GetField<int>("rewardType");
                    UIGuildMileageDate.Instance.rewardValue = pack.GetField<int>("rewardValue");
                    UIGuildMileageDate.Instance.DefaultLimitSets[pack.GetField<int>("rewardType")] = pack.GetField<int>("rewardValue");
                    GuildModel.Instance.UpdateWeekMilePointInfo();
                }
                else
                {
                    GuildErrorKey.HandleErrorKey(result);
                }
            }
            else if (pSub == 104)
            {
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    // The reward index is marked 2 only if it is already a key in
                    // statusDictionary, and the refresh runs only then. An unknown index skips
                    // both steps.
                    int index = pack.GetField<int>("index");
                    if (UIGuildMileageDate.Instance.statusDictionary.ContainsKey(index))
                    {
                        UIGuildMileageDate.Instance.statusDictionary[index] = 2;//领取了
                        GuildModel.Instance.UpdateWeekMilePointInfo();
                    }
                    // The granted items are three parallel lists joined by index up to the length
                    // of the "ids" list. They are queued for display whether or not the index was
                    // found above.
                    List<int> items = pack.GetField<List<int>>("ids");
                    List<int> counts = pack.GetField<List<int>>("counts");
                    List<int> days = pack.GetField<List<int>>("days");
                    List<ObtainItemData> results = new List<ObtainItemData>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        ObtainItemData temp =new ObtainItemData();
                        temp.nCount = counts[i];
                        temp.nDays = days[i];
                        temp.nTemplateId = items[i];
                        results.Add(temp);
                    }
                    WindowPriorityMessageQueue.SendItemObtainMessage(results);
                }
                else
                {
                    GuildErrorKey.HandleErrorKey(result);
                }
            }
#endregion
            // Reached for every sub number under main 77, including ones no branch handled, so
            // such packets are still reported as processed.
            return true;
        }
        else
        {
            // Only packets outside main protocol 77 get false, and nothing is read from them.
            return false;
        }
    }

    /// <summary>
    /// Fills the caller's guildList in place and returns guild_count as sent. When the packet has
    /// guild_id_has_applied, the ref parameter swaps the caller's list for the packet's list;
    /// otherwise the caller keeps its own list. Per-guild guild_ranking is not read, so guild_rank
    /// keeps its default here. Each of the fifteen parallel lists must hold at least guild_count
    /// entries.
    /// </summary>
    private static int GetGuildList(NetPacket pack, List<GuildVO> guildList, ref List<int> guild_id_has_applied)
    {
        int count = pack.GetField<int>("guild_count");

        if (pack.HasField("guild_id_has_applied"))
        {
            guild_id_has_applied = pack.GetField<List<int>>("guild_id_has_applied");
        }

        if (count > 0)
        {
            //增加字段到数组中
            List<int> guild_id = pack.GetField<List<int>>("guild_id");
            List<int> guild_logo = pack.GetField<List<int>>("guild_logo");
            List<string> guild_name = pack.GetField<List<string>>("guild_name");
            List<string> guild_captain = pack.GetField<List<string>>("guild_captain");
            List<int> guild_level = pack.GetField<List<int>>("guild_level");
            List<int> guild_member_count = pack.GetField<List<int>>("guild_member_count");
            List<int> guild_integral = pack.GetField<List<int>>("guild_integral");
            List<string> guild_desc = pack.GetField<List<string>>("guild_desc");
            List<int> guild_member_max = pack.GetField<List<int>>("guild_member_max");
            List<int> guild_liveness_7 = pack.GetField<List<int>>("guild_liveness_7");
            List<int> apply_open = pack.GetField<List<int>>("apply_open");
            List<int> apply_quality = pack.GetField<List<int>>("apply_quality");
            List<int> apply_ranking = pack.GetField<List<int>>("apply_ranking");
            List<int> apply_role_lvl = pack.GetField<List<int>>("apply_role_lvl");
            List<int> apply_driving = pack.GetField<List<int>>("apply_driving");
            //增加VO到list
            for (int i = 0; i < count; i++)
            {
                GuildVO vo = new GuildVO();
                vo.guild_id = guild_id[i];
                vo.guild_logo = guild_logo[i];
                vo.guild_name = guild_name[i];
                vo.guild_captain = guild_captain[i];
                vo.guild_level = guild_level[i];
                vo.guild_member_count = guild_member_count[i];
                vo.guild_integral = guild_integral[i];
                vo.guild_desc = guild_desc[i];
                vo.member_max = guild_member_max[i];
                vo.IntegralRecent = guild_liveness_7[i];
                vo.apply_open = apply_open[i];
                vo.apply_quality = apply_quality[i];
                vo.apply_ranking = apply_ranking[i];
                vo.apply_role_lvl = apply_role_lvl[i];
                vo.apply_driving = apply_driving[i];

                guildList.Add(vo);
            }
        }

        return count;
    }

    /// <summary>
    /// Same decoding as GetGuildList, plus the per-guild guild_ranking list, which goes into
    /// guild_rank. The two methods are separate, so a field added to one must be added to the other
    /// by hand.
    /// </summary>
    private static int GetGuildListRecommend(NetPacket pack, List<GuildVO> guildList, ref List<int> guild_id_has_applied)
    {
        int count = pack.GetField<int>("guild_count");

        if (pack.HasField("guild_id_has_applied"))
        {
            guild_id_has_applied = pack.GetField<List<int>>("guild_id_has_applied");
        }

        if (count > 0)
        {
            //增加字段到数组中
            List<int> guild_id = pack.GetField<List<int>>("guild_id");
            List<int> guild_logo = pack.GetField<List<int>>("guild_logo");
            List<string> guild_name = pack.GetField<List<string>>("guild_name");
            List<string> guild_captain = pack.GetField<List<string>>("guild_captain");
            List<int> guild_level = pack.GetField<List<int>>("guild_level");
            List<int> guild_member_count = pack.GetField<List<int>>("guild_member_count");
            List<int> guild_integral = pack.GetField<List<int>>("guild_integral");
            List<string> guild_desc = pack.GetField<List<string>>("guild_desc");
            List<int> guild_ranking = pack.GetField<List<int>>("guild_ranking");
            List<int> guild_member_max = pack.GetField<List<int>>("guild_member_max");
            List<int> guild_liveness_7 = pack.GetField<List<int>>("guild_liveness_7");
            List<int> apply_open = pack.GetField<List<int>>("apply_open");
            List<int> apply_quality = pack.GetField<List<int>>("apply_quality");
            List<int> apply_ranking = pack.GetField<List<int>>("apply_ranking");
            List<int> apply_role_lvl = pack.GetField<List<int>>("apply_role_lvl");
            List<int> apply_driving = pack.GetField<List<int>>("apply_driving");

            //增加VO到list
            for (int i = 0; i < count; i++)
            {
                GuildVO vo = new GuildVO();
                vo.guild_id = guild_id[i];
                vo.guild_logo = guild_logo[i];
                vo.guild_name = guild_name[i];
                vo.guild_captain = guild_captain[i];
                vo.guild_level = guild_level[i];
                vo.guild_member_count = guild_member_count[i];
                vo.guild_integral = guild_integral[i];
                vo.guild_desc = guild_desc[i];
                vo.guild_rank = guild_ranking[i];
                vo.member_max = guild_member_max[i];
                vo.IntegralRecent = guild_liveness_7[i];
                vo.apply_open = apply_open[i];
                vo.apply_quality = apply_quality[i];
                vo.apply_ranking = apply_ranking[i];
                vo.apply_role_lvl = apply_role_lvl[i];
                vo.apply_driving = apply_driving[i];

                guildList.Add(vo);
            }
        }

        return count;
    }

    /// <summary>
    /// Replaces the player's stored GuildVO with the given object, not a copy of it, only when the
    /// ids match. For example, with GuildID 12, a VO for guild 12 becomes PlayerInfo.guildData,
    /// while a VO for guild 30 is ignored. Callers can therefore pass any guild they looked up.
    /// </summary>
    public static void SetGlobalGuildVo(GuildVO guild)
    {
        PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
        int playerGuildId = data.GuildID;
        int newGuildId = guild.guild_id;
        if (playerGuildId == newGuildId)
        {
            data.guildData = guild;
        }
    }

    private bool[] StringToBoolArray(string info)
    {
        string[] para = info.Split('|');
        List<bool> list = new List<bool>();
        foreach (string item in para)
        {
            list.Add(bool.Parse(item));
        }
        return list.ToArray();
    }

    int[] StringToIntArray(string info)
    {
        string[] para = info.Split('|');
        List<int> list = new List<int>();
        foreach (string item in para)
        {
            list.Add(int.Parse(item));
        }
        return list.ToArray();
    }

    string[] StringToStringArray(string info)
    {
        return info.Split('|');
    }



    /// <summary>
    /// Builds a throwaway PlayerData only to decode clothing. AnalyzeApearStringSuit is called once
    /// to check that its result has exactly 21 entries, and again to set the clothes. Otherwise
    /// PlayerClothes stays at the PlayerData default. numSuits starts at -1 and goes by ref to both
    /// calls, so the second call receives whatever the first left in it.
    /// </summary>
    PlayerData getPlayerData(string appearString, int sex)
    {
        PlayerData playerData = new PlayerData();
        int numSuits = -1;
        if (Utils.AnalyzeApearStringSuit(appearString, ref numSuits, sex).Length == 21)
            playerData.SetPlayerClothes(Utils.AnalyzeApearStringSuit(appearString, ref numSuits, sex));
        return playerData;
    }
    
    public void ClearAllAction()
    {
    }    
}
