/*
 * Holds the client's shared game state as a singleton: player data, quest and room data, assorted
 * session flags, config file text, MD5 maps and per-type data objects. Typed data objects are
 * created lazily by GetData, cached in dictData, and released by Clear. Init subscribes to
 * purchase-limit events. Each handler updates PlayerInfo's role or VIP limit list, then sends the
 * matching UPDATE event so listeners see the new data. Config text is loaded through ConfigLoader
 * into XmlDatas. GetXml, GetString, GetTable and GetTables then parse entries from it on demand,
 * with no caching of the parsed result.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using EventSpace;
using bellera;
using UnityEngine;
using CarLogic;
using System.Collections;
namespace CarRaceGlobal
{
    public class GlobalData : Singleton<GlobalData>, IInit
    {

        private static Action<MsgBoxEvent> bdy;

        public Resolution OriginResolution;

        /// <summary>
        /// 专为游戏UI制作的分辨率
        /// </summary>
        public Resolution UIResolution;

        public Resolution RaceResolution;

        public DriverLicenseVo CurrentDriverLicense = null;

        public SectionCardSendInfo currentCardInfo = new SectionCardSendInfo();

        /// <summary>
        /// 玩家数据
        /// </summary>
        public PlayerData PlayerInfo = new PlayerData();


        public readonly Dictionary<int, QuestData> QuestDataTmp = new Dictionary<int, QuestData>();

        public readonly Dictionary<int, QuestData> ActivitiesData = new Dictionary<int, QuestData>();

        public readonly Dictionary<string, bool> XmlDatasIsLocal = new Dictionary<string, bool>();

        /// <summary>
        /// Raw config text keyed by file name, such as "newbee_config.xml". GetString, GetTable and
        /// GetTables return null when a name is absent.
        /// </summary>
        public readonly Dictionary<string, string> XmlDatas = new Dictionary<string, string>();
        //网络下载数据用来做数据(本地的那部分md5文件已经被合并到后面去了)
        public readonly Dictionary<string, string> NetMd5Dict = new Dictionary<string, string>();
        //打包进去的数据
        public readonly Dictionary<string, string> PackResMd5Dict = new Dictionary<string, string>();
        //网络下载数据用来做网络校验
        public readonly Dictionary<string, string> NetResMd5Dict = new Dictionary<string, string>();

        /// <summary>
        /// Localization
        /// </summary>
        public readonly Dictionary<Languague, Dictionary<string, string>> LocalizationDict = new Dictionary<Languague, Dictionary<string, string>>();

        /// <summary>
        /// 是否有私聊
        /// </summary>
        public bool IsPrivateChatOn = false;

        /// <summary>
        /// 是否要弹防沉迷信息
        /// </summary>
        public bool isPopPreventaddict = false;

        public bool HasPlayPVP = false; //pvp只允许玩一次，玩完插一个buff图标

        public bool IsFindRoom = false;

        public bool IsDailySignShowed = false; // per team per day

        public bool bAccountLogin = false;//是否是平台登录

        public bool isFromGameRoom;

        public bool isDisconnect;

        public bool isReconnect;

        public bool ApplicationFocus = true;

        public bool DrivingLicense = false;
        public bool bIsLoginOut = false;

        public RoomData RoomDataTmp = new RoomData();

        public bool bNeedRequestDataForReconnet = false;
        public string checkcode = string.Empty;
        public Int intCheckCode = 0;


        public int sign; //随机得到的32为int，与userId作为打怪消耗的校验，防止协议被截获的影响

        /// <summary>
        /// One cached instance per concrete type, filled by GetData. Clear calls Release on the
        /// entries but never removes them.
        /// </summary>
        public Dictionary<Type, IData> dictData = new Dictionary<Type, IData>();
        /// <summary>
        /// These objects are created eagerly and are not in dictData. Clear resets MathData,
        /// RaceScoreData and RechargeData by name. ZoneConfig, PVEData, TaskData, MapRankData and
        /// SocialityData are not touched by Clear.
        /// </summary>
        public ZoneConfig ZoneConfig   = new ZoneConfig();
        public PVESectionData PVEData  = new PVESectionData();
        public TaskListData TaskData   = new TaskListData();
        public MapRankData MapRankData = new MapRankData();

        public RaceScoreData RaceScoreData = new RaceScoreData();
        public MatchRaceData MathData  = new MatchRaceData();
        public RechargeData RechargeData = new RechargeData();
        public SocialityData SocialityData = new SocialityData();

        public int StatusWallow = -1;
        /// <summary>
        /// These properties all go through GetData. The first read constructs and initialises the
        /// object, and later reads return the same instance.
        /// </summary>
        public PetData ThePetData
        {
            get { return GetData<PetData>(); }
        }

        public ChampionShipData TheChampionShipData
        {
            get { return GetData<ChampionShipData>(); }
        }
        public HttpDownloadCaches TheHttpDownloadData
        {
            get { return GetData<HttpDownloadCaches>(); }
        }

        public TreasureData TheTreasureData
        {
            get { return GetData<TreasureData>(); }
        }

        /// <summary>
        /// Looks up typeof(T) in dictData and casts the stored object back. Only when the type is
        /// missing does it construct T, call Init and cache it. Init therefore runs once per type,
        /// and an object released by Clear is handed back later without another Init.
        /// </summary>
        public T GetData<T>() where T : IData,new()
        {
            Type type = typeof(T);
            if(dictData.ContainsKey(type))
            {
                return (T)dictData[type];
            }

            T data = new T();
            data.Init();
            dictData.Add(type,data);
            return data;
        }

        /// <summary>
        /// Parses the text again on every read; callers that need it repeatedly should keep the
        /// result.
        /// </summary>
        public SecurityElement XmlNewbeeConfig
        {
            get { return GetXml("newbee_config.xml"); }
        }

        public SecurityElement XmlGameBgmsConfig
        {
            get { return GetXml("game_bgms_config.bytes"); }
        }

        public string XmlLoadingTips
        {
            get { return GetString("loading_tips.txt"); }
        }

        /// <summary>
        /// An empty childTag means the whole parsed document is handed to TableData when the
        /// content is XML.
        /// </summary>
        public TableData TableLocalization
        {
            get { return GetTable("l10n_code.bytes",string.Empty); }
        }
        /// <summary>
        /// Registers four listeners on the shared EventDispatcher. Each one changes PlayerInfo
        /// first and sends its UPDATE event afterwards, so receivers of the event read the updated
        /// lists.
        /// </summary>
        public void Init()
        {
            // A full snapshot replaces the role limit list wholesale.
            Singleton<EventDispatcher>.Instance.AddEventListener<List<LimitBuItem>>(EventConstant.UPDATE_AccountLimit_DATA, temp =>
            {
                PlayerInfo.listRoleLimitBuy.Clear();
                PlayerInfo.listRoleLimitBuy.AddRange(temp);
                Singleton<EventDispatcher>.Instance.SendEvent(EventConstant.UPDATE_AccountLimit);
            });
            Singleton<EventDispatcher>.Instance.AddEventListener<LimitBuItem>(EventConstant.UPDATE_VipLimit_Notice, tempData =>
            {
                // Replaces every VIP entry with a matching template id by a new item carrying the
                // notified count, which is not added to the old one. For example, an entry {id 5,
                // num 2} plus a notice {id 5, num 3} becomes {id 5, num 3}. The loop keeps
                // scanning, so duplicate ids are all overwritten.
                int tempCount = PlayerInfo.listVipLimitBuy.Count;
                bool bExist = false;
                for (int i = 0; i < tempCount; i++)
                {
                    if (tempData.nTemplateId == PlayerInfo.listVipLimitBuy[i].nTemplateId)
                    {
                        LimitBuItem tempItem = new LimitBuItem();
                        tempItem.nNum = tempData.nNum;
                        tempItem.nTemplateId = tempData.nTemplateId;
                        PlayerInfo.listVipLimitBuy[i] = tempItem;
                        bExist = true;

                    }
                }
                // An unseen template id is appended as a new entry.
                if (!bExist)
                {
                    LimitBuItem tempItem = new LimitBuItem();
                    tempItem.nTemplateId = tempData.nTemplateId;
                    tempItem.nNum = tempData.nNum;
                    PlayerInfo.listVipLimitBuy.Add(tempItem);
                }
                Singleton<EventDispatcher>.Instance.SendEvent(EventConstant.UPDATE_VipLimit);
            });
            Singleton<EventDispatcher>.Instance.AddEventListener<List<LimitBuItem>>(EventConstant.UPDATE_VipLimit_DATA, temp =>
            {
                PlayerInfo.listVipLimitBuy.Clear();
                PlayerInfo.listVipLimitBuy.AddRange(temp);
                Singleton<EventDispatcher>.Instance.SendEvent(EventConstant.UPDATE_VipLimit);
            });
            //购买成功之后推送的东西
            Singleton<EventDispatcher>.Instance.AddEventListener<List<ItemBuyResult>>(EventConstant.UPDATE_AccountLimit_Notice, listBuy =>
            {
                // Only shop items that FLUtils.isRoleLimit accepts change the role limit list.
                foreach (ItemBuyResult tempInfo in listBuy)
                {
                    MallItemVo tempItemInfo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(tempInfo.templateId);
                    if(FLUtils.isRoleLimit(tempItemInfo))
                    {
                        int tempCount = PlayerInfo.listRoleLimitBuy.Count;
                        bool bExist = false;
                        LimitBuItem newLimitItem;
                        newLimitItem = new LimitBuItem();
                        // A matching entry is accumulated into a new item. For example, {id 7,
                        // nNum 2, kingCount 1} plus a purchase of nCount 3 with nfree 1 gives nNum
                        // 5 and kingCount 4. The old entry is removed and the new one is appended,
                        // so the match moves to the end of the list.
                        foreach (LimitBuItem item in PlayerInfo.listRoleLimitBuy)
                        {
                            if (tempInfo.templateId == item.nTemplateId)
                            {
                                newLimitItem.nNum = item.nNum + tempInfo.nCount;
                                if(tempInfo.nfree == 1)
                                {
                                    newLimitItem.kingCount = item.kingCount+tempInfo.nCount;
                                }
                                else
                                {
                                    newLimitItem.kingCount = item.kingCount;
                                }
                                newLimitItem.nTemplateId = tempInfo.templateId;
                                PlayerInfo.listRoleLimitBuy.Remove(item);
                                bExist = true;
                                // This break must follow the Remove: continuing a foreach over a
                                // list that was just modified throws InvalidOperationException.
                                break;
                            }
                        }
                        // A first purchase starts nNum at the bought count. kingCount is set only
                        // when nfree is 1 and otherwise keeps what the LimitBuItem constructor
                        // gives it.
                        if(!bExist)
                        {
                            newLimitItem.nTemplateId = tempInfo.templateId;
                            newLimitItem.nNum = tempInfo.nCount;
                            if(tempInfo.nfree == 1)
                            {
                                newLimitItem.kingCount = tempInfo.nCount;
                            }
                        }
                        PlayerInfo.listRoleLimitBuy.Add(newLimitItem);
                    }
                }
                Singleton<EventDispatcher>.Instance.SendEvent(EventConstant.UPDATE_AccountLimit);
            });
        }

        /// <summary>
        /// Reading ThePetData here creates and initialises a PetData if none was cached yet. The
        /// loop walks a copied list of the dictionary values, so a Release that changes dictData
        /// does not break the enumeration.
        /// </summary>
        public void Clear()
        {
            MathData.Clear();
            RaceScoreData.Reset();
            RechargeData.Clear();
            ThePetData.Release();
            isPopPreventaddict = false;
            List<IData> list = new List<IData>(dictData.Values);
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                IData data = list[i];
                data.Release();
            }
        }

        #region config xml
        /// <summary>
        /// The downloaded size passed to the completion delegate is ignored, and callback runs with
        /// no arguments once ConfigLoader reports completion.
        /// </summary>
        public void InitConfig(Action callback=null,ConfigLoader.ProgressAction progressAction=null)
        {
            ConfigLoader.Load(delegate(int downSize)
            {
                if(callback != null)
                {
                    callback();
                }
            },progressAction, null);
        }
        /// <summary>
        /// Builds a new parser on each call and parses the trimmed text. If the name is absent,
        /// nothing is loaded and the parser's ToXml result is returned as is. On a parse error it
        /// logs a FormQueryFailed analytics event naming the file and the error, and shows a box
        /// whose button quits the application. It still returns parser.ToXml() afterwards.
        /// </summary>
        public SecurityElement GetXml(string configName)
        {
            SecurityParser parser = new SecurityParser();
            if(XmlDatas.ContainsKey(configName))
            {
                try
                {
                    parser.LoadXml(XmlDatas[configName].Trim());
                }catch (Exception e)
                {
                    string reason = string.Format("broken_xml:{0},error:{1}", configName, e.Message);
                    DataAmbush.OnEvent(AmbushEvent.FormQueryFailed, "reason", reason);
                    MsgBox.Show("Error", UIText.Str("Xml解析失败 {0}", configName), "退出游戏", @event=> { UnityEngine.Application.Quit(); });
                }
            }
            return parser.ToXml();
        }

        public string GetString(string configName)
        {
            return XmlDatas.ContainsKey(configName) ? XmlDatas[configName] : null;
        }

        /// <summary>
        /// Chooses the format by content: text beginning with "&lt;?xml" is parsed as XML and
        /// optionally narrowed to childTag. Any other text is passed raw to TableData. If childTag
        /// is not found, a debug box is shown and null goes on to TableData.LoadFromContent.
        /// </summary>
        public TableData GetTable(string configName,string childTag="")
        {
            if (!XmlDatas.ContainsKey(configName))
            {
                return null;
            }

            if (XmlDatas[configName].StartsWith("<?xml"))
            {
                SecurityElement se = GetXml(configName);
                if (!string.IsNullOrEmpty(childTag))
                {
                    se = se.SearchForChildByTag(childTag);
                    if(se == null)
                    {
                        MsgBox.ShowDebug(configName + "\t"+ childTag+ "路径不存在");
                    }
                }
                return TableData.LoadFromContent(se);
            }

            return TableData.LoadFromContent(XmlDatas[configName]);
        }

        /// <summary>
        /// Chooses the format by file extension, matched case-insensitively, unlike GetTable. Each
        /// tagged top-level child becomes one table keyed by its tag. SearchForChildByTag is asked
        /// again for every tag, so two children sharing a tag both resolve to the same lookup
        /// result under one key. Anything other than .xml throws.
        /// </summary>
        public Dictionary<string, TableData> GetTables(string configName)
        {
            if (!XmlDatas.ContainsKey(configName))
            {
                return null;
            }
            if(configName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                SecurityElement se = GetXml(configName);
                ArrayList mlist = se.Children;
                Dictionary<string, TableData> mMapTable = new Dictionary<string, TableData>();
                foreach (SecurityElement item in mlist)
                {
                    var tag = item.Tag;
                    if (!string.IsNullOrEmpty(tag))
                    {
                        SecurityElement child = se.SearchForChildByTag(tag);
                        if (child == null)
                        {
                            MsgBox.ShowDebug(configName + "\t" + tag + "路径不存在");
                        }
                        else
                        {
                            mMapTable[tag]= TableData.LoadFromContent(child);
                        }
                    }
                }

                return mMapTable;
            }
            
            throw new Exception("TODO: 非xml数据暂不支持分表");
        }

        #endregion

        /// <summary>
        /// A single Settings instance is created with the singleton, and GameSettings always
        /// returns that same object.
        /// </summary>
        private readonly CarLogic.Settings settings = new CarLogic.Settings();

        public CarLogic.Settings GameSettings
        {
            get { return settings; }
        }

        /// <summary>
        /// The three checks use rising thresholds on OpenedDriverLevel: 7 for D, 8 for C and 9 for
        /// B. A player at level 8 passes D and C but not B.
        /// </summary>
        public bool IsPassedLicenseD()
        {
            bool bPass = (int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 7;
            return bPass;
        }
        public bool IsPassedLicenseC()
        {
            bool bPass = (int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 8;
            return bPass;
        }
        public bool IsPassedLicenseB()
        {
            bool bPass = (int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 9;
            return bPass;
        }

        public int BaseInt{get { return 64; }}//基础数字，用来与其他数转换得到实际的4位数

        /// <summary>
        /// Builds a new six-element array of fixed strings on every read, so changes a caller makes
        /// to its copy never reach later reads.
        /// </summary>
        public string[] StrInfos{
            get
            {
                string[] array = new string[6];
                array[0] = "ZwBlAHQAUABhAGMAawBhAGcAZQA=";
                array[1] = "TQBhAG4AYQBnAGUAcgA=";
                array[2] = "TgBhAG0AZQA=";
                array[3] = "SQBuAGYAbwA=";
                array[4] = "cwBpAGcAbgBhAHQAdQByAGUAcwA=";
                array[5] = "aABhAHMAaABDAG8AZABlAA==";
                return array;
            }
        }

        /// <summary>
        /// Static, so it reads all values through the singleton instance. It sends one buttonModel
        /// analytics event whose dictionary includes the current control type, the channel id and
        /// the local time formatted to ten-thousandths of a second.
        /// </summary>
        public static void DataAmbushControlType()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("area_id", Singleton<GlobalData>.Instance.PlayerInfo.VipLevel.ToString());
            dict.Add("channel_id", BelleRaUtil.getInstance().getChannelID());
            dict.Add("create_time", DateTime.Now.ToString("M/d/yyyy HH:mm:ss:ffff"));
            dict.Add("qualify", Singleton<GlobalData>.Instance.PlayerInfo.qualifyRank.ToString());
            dict.Add("buttonModel", Singleton<GlobalData>.Instance.GameSettings.controlType.ToString());
            DataAmbush.OnEvent(AmbushEvent.buttonModel, dict);
        }
    }
}
