/*
 * Routes incoming network packets to handler objects by their main protocol number. A dictionary
 * maps each main protocol to an ordered list of IModuleReceive handlers. RegisterReceiver appends
 * to a list, the two Unregister methods remove from it, and Process hands a packet to every
 * handler listed under its protocolMain, in registration order. Init fills the table once by
 * running InitGateWay, OpenGateway and LoginSuccess in that order. Every change to the table, and
 * the read in Process, happens under a lock on the dictionary.
 */
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;
using CarLogic;
using CarRace;
using LitJson;
using Glow11;
using Module_JsonProtocol;
using System;
using System.Linq;

public class ModuleReceiveManager : Singleton<ModuleReceiveManager>, IInit
{
    //已经初始化
    private bool inited;
    /// <summary>
    /// Each list holds distinct handlers in the order they were registered, and one handler object
    /// may appear under several keys. A list is created on its first registration and is removed
    /// once UnregisterReceiver empties it.
    /// </summary>
    private Dictionary<int, LinkedList<IModuleReceive>> _receiverDict = new Dictionary<int, LinkedList<IModuleReceive>>();

    /// <summary>
    /// Null receivers are ignored. A receiver already listed under this protocol is not added
    /// again, so it keeps its first position. The same object registered under a different protocol
    /// gets its own entry there.
    /// </summary>
    public  void RegisterReceiver( int mainProtocol, IModuleReceive receiver ) {
        if( receiver == null )
            return;

        lock( _receiverDict ) {
            if( !_receiverDict.ContainsKey( mainProtocol ) ) {
                _receiverDict.Add( mainProtocol, new LinkedList<IModuleReceive>() );
            }

            if( !_receiverDict[ mainProtocol ].Contains( receiver ) ) {
                _receiverDict[ mainProtocol ].AddLast( receiver );
            }
        }
    }

    /// <summary>
    /// Drops every handler for the protocol at once; an unknown protocol number does nothing.
    /// </summary>
    public  void UnregisterMainProtocol( int mainProtocol ) {
        lock( _receiverDict ) {
            if( _receiverDict.ContainsKey( mainProtocol ) ) {
                _receiverDict.Remove( mainProtocol );
            }
        }
    }

    /// <summary>
    /// Removes one handler from one protocol's list only; other protocols it is listed under keep
    /// it. When the last handler goes, the key goes too, and Process then finds nothing for that
    /// protocol.
    /// </summary>
    public  void UnregisterReceiver( int mainProtocol, IModuleReceive receiver ) {
        lock( _receiverDict ) {
            if( receiver == null )
                return;

            if( _receiverDict.ContainsKey( mainProtocol ) && _receiverDict[ mainProtocol ].Contains( receiver ) ) {
                _receiverDict[ mainProtocol ].Remove( receiver );

                if( _receiverDict[ mainProtocol ].Count <= 0 ) {
                    _receiverDict.Remove( mainProtocol );
                }
            }
        }
    }

    /// <summary>
    /// Copies the handlers into a local list while holding the lock, then calls them after
    /// releasing it. Handlers can therefore register or unregister during dispatch without altering
    /// the list being walked; such changes apply from the next packet. Example: a packet whose
    /// protocolMain is MAIN_GARAGE reaches garageData, then personInfo, then shoppingMall, matching
    /// their order in LoginSuccess.
    /// </summary>
    public void Process( NetModule.NetPacket pack ) {
        LinkedList<IModuleReceive> receiveList = new LinkedList<IModuleReceive>();

        int iMainProto = pack.protocolMain;

        lock( _receiverDict ) {
            if( _receiverDict.ContainsKey( iMainProto ) && _receiverDict.Count > 0 ) {
                foreach( IModuleReceive receiver in _receiverDict[ iMainProto ] ) {
                    if( receiver != null ) {
                        receiveList.AddLast( receiver );
                    }
                }
            }
        }

        foreach( IModuleReceive receiver in receiveList ) {
            if( receiver != null ) {
                receiver.Process( pack );
            }
        }
        receiveList.Clear();
    }
    /// <summary>
    /// Init calls this first, so ErrorReceiver heads the ERROR_STATE list and runs before the
    /// account, announcement and vip handlers that LoginSuccess adds there later.
    /// </summary>
    void InitGateWay()
    {
        ErrorReceiver errorReceiver = new ErrorReceiver();
        RegisterReceiver(Protocol.ERROR_STATE, errorReceiver);
    }
    void OpenGateway()
    {
        GameStateReceiver gameStateReceiver = new GameStateReceiver();
        RegisterReceiver(Protocol.MAIN_GAME, gameStateReceiver);
    }
    /// <summary>
    /// Despite its name, this runs inside Init right after the other two steps. Handler order per
    /// protocol follows these calls: MAIN_CHARACTER dispatches to account, personInfo, friendData,
    /// then vipReceiver, and main protocol 87 goes to personInfo before gamble. Several handlers
    /// are bound to bare numbers rather than Protocol constants.
    /// </summary>
    void LoginSuccess()
    {
        AccountReceive account = new AccountReceive();
        RegisterReceiver(Protocol.MAIN_CHARACTER, account);
        RegisterReceiver(Protocol.ERROR_STATE, account);
        RegisterReceiver(Protocol.MAIN_SURVEY, account);
        RegisterReceiver(Protocol.MAIN_SERVAD, account);
        RegisterReceiver(88, account);
        GarageReceive garageData = new GarageReceive();
        RegisterReceiver(Protocol.MAIN_PROPERTY, garageData);
        RegisterReceiver(Protocol.MAIN_GARAGE, garageData);
        PersonInfoReceiver personInfo = new PersonInfoReceiver();
        RegisterReceiver(Protocol.MAIN_CHARACTER, personInfo);
        RegisterReceiver(Protocol.MAIN_MESSAGE, personInfo);
        RegisterReceiver(Protocol.MAIN_GARAGE, personInfo);
        // The renewal reply (61/4) and the shopping mall's replies come on 61, not on the garage's 71.
        RegisterReceiver(Protocol.MAIN_SHOPPINGMALL, personInfo);
        RegisterReceiver(Protocol.MAIN_USERGUIDE, personInfo);
        RegisterReceiver(87, personInfo);
        FriendReceiveData friendData = new FriendReceiveData();
        RegisterReceiver(Protocol.MAIN_FRIEND, friendData);
        RegisterReceiver(Protocol.MAIN_CHARACTER, friendData);
        adReceiver ad = new adReceiver();
        RegisterReceiver(Protocol.MAIN_PCACTIVE, ad);
        ShoppingMallReceive shoppingMall = new ShoppingMallReceive();
        RegisterReceiver(Protocol.MAIN_GARAGE, shoppingMall);
        RegisterReceiver(Protocol.MAIN_SHOPPINGMALL, shoppingMall);
        RegisterReceiver(Protocol.MAIN_SHOP, shoppingMall);
        Announce_Receiver announce_NetReceive = new Announce_Receiver();
        RegisterReceiver(Protocol.MAIN_BULLETIN, announce_NetReceive);
        RegisterReceiver(Protocol.ERROR_STATE, announce_NetReceive);
        GambleReceiver gamble = new GambleReceiver();
        RegisterReceiver(87, gamble);
        DailySignReceive dailySign = new DailySignReceive();
        RegisterReceiver(Protocol.MAIN_DAILY_SIGNIN, dailySign);
        ThroughReceive through = new ThroughReceive();
        RegisterReceiver(Protocol.MAIN_CHALLENGE, through);
        RankReceive rank = new RankReceive();
        RegisterReceiver(Protocol.MAIN_RANK, rank);
        RegisterReceiver(Protocol.MAIN_BLUELEAGUE, rank);
        Achive_Receiver Achive = new Achive_Receiver();
        RegisterReceiver(Protocol.MAIN_ACHIVEMENT, Achive);
        QuestReceive questReceive = new QuestReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_ACHIVEMENT, questReceive);
        ActivenessReceiver activenessReceiver = new ActivenessReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_ACTIVITY, activenessReceiver);
        SpecialGiftReceiver gift = new SpecialGiftReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_GIFT_PRIVILEGE, gift);
        Mail_NetReceive mail_netreceive = new Mail_NetReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_MAIL, mail_netreceive);
        ChampionRaceReceive race = new ChampionRaceReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_RANK, race);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(74, race);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(76, race); 
        //车神争霸    
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(60, race);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(70, race);
        SurveyReceive e = new SurveyReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_QUEST_PRIVATESURVEY, e);
        GameServerReceiver eServerContent = new GameServerReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_SERVERCONTENT, eServerContent);
        MaintenanceAnnounceReceiver receiver = new MaintenanceAnnounceReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_BULLETIN, receiver);
        MembershipCardReceiver card = new MembershipCardReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_Membership, card);
        SvipReceive svip = new SvipReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_NOBLE, svip);
        GlobalServerTip globalServerTipReceiver = new GlobalServerTip();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(99, globalServerTipReceiver);
        FacebookReceive facebook = new FacebookReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(101, facebook);
        // Registers the object exposed by HouseReceive.Instance instead of creating a new handler.
        Singleton<ModuleReceiveManager>.instance.RegisterReceiver(Protocol.MAIN_MARQUEE, HouseReceive.Instance );
        //到期提醒
        ExpireViewReceiver ExpireReceiver = new ExpireViewReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_ExpireRemind, ExpireReceiver);
        GuildReceiveData guildDataReceiver = new GuildReceiveData();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_GUILD, guildDataReceiver);
        LoversReceiver loverData = new LoversReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_LOVER, loverData);
        FlashSaleReceiver flashSaleReceiver = new FlashSaleReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_SECONDARYKILL, flashSaleReceiver);
        SevenDayActivitiesReceiver receive = new SevenDayActivitiesReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_SHOP_SEVENDAY, receive);
        CopsReceiver cops = new CopsReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_POLICECHASE, cops);
        TheLoveOfCupidReceive theLove =new TheLoveOfCupidReceive();//双人排位赛
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_COUPLERACE, theLove);
        // race was already registered on 60 above, so a packet on main protocol 60 reaches race
        // first and then theLove.
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(60, theLove);
        RechargeReceive rechargeRec = new RechargeReceive(); //充值返利
        VipReceiver vipReceiver = new VipReceiver();   //vip日常礼包
        FRechargeReceiver frecRec = new FRechargeReceiver(); //充值活动
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_RECHARGE, rechargeRec);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_CHARACTER, vipReceiver);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_MONEYFIGHT, vipReceiver);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.ERROR_STATE, vipReceiver);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(88, frecRec);
        AliPrivilegeReceive aliPrivi = new AliPrivilegeReceive();//支付宝特权
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_ALITVPRIVILEGE, aliPrivi);
        
        // Reuses the account handler created at the start of this method, placing it on MAIN_PET
        // after any handler registered there earlier.
        Singleton<ModuleReceiveManager>.instance.RegisterReceiver(Protocol.MAIN_PET, account);
        PhotoLibraryReceive photoReceive = new PhotoLibraryReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(Protocol.MAIN_LIBRARY, photoReceive);
        GlobalServerReceive globalReceiver  = new GlobalServerReceive();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(72, globalReceiver);
    }


    /// <summary>
    /// The inited guard matters because each run builds new handler objects. RegisterReceiver's
    /// duplicate check would not recognise them, so a second run would add every handler again.
    /// </summary>
    public void Init() {
        if( true == inited )
            return;

        inited = true;
        InitGateWay();
        OpenGateway();
        LoginSuccess();
    }

    /// <summary>
    /// Calls ClearAllAction once per listing, not once per object. For example, account is listed
    /// under six main protocols and so gets six calls.
    /// </summary>
    public void RemoveAllAction() {
        if(_receiverDict == null )
            return;
        foreach( KeyValuePair<int, LinkedList<IModuleReceive>> kv in _receiverDict ) {
           foreach ( IModuleReceive ir in kv.Value ) {
                if(ir != null )
                    ir.ClearAllAction();
            }
        }

    }
}
