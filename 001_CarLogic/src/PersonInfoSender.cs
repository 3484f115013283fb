/*
 * Static helpers that turn player profile, car and inventory actions into server requests. Each
 * method builds a fresh NetModule.NetPacket, fills it with named fields and hands it to NetManager
 * with a module id and a sub-protocol id. Most senders return right after GSend and wait for no
 * reply here. Only AuthCheckCrossOtherRoleInfo uses GateWay.Request, with a reply handler that
 * unpacks the answer into its callback. The class keeps no state, but several methods read the
 * local player id from the CarRaceGlobal.GlobalData singleton at call time, so PlayerInfo must be
 * set before they run.
 */
using UnityEngine;
using System;

public class PersonInfoSender
{
    public PersonInfoSender()
    {
    }

    /// <summary>
    /// (GM)认证跨区信息
    /// </summary>
    /// <param name="otherZoneId">跨区</param>
    /// <param name="callback">int：result ； string：msg</param>
	public static void AuthCheckCrossOtherRoleInfo(int otherZoneId, Action<int, string> callback)
	{
		NetModule.NetPacket pkg = new NetModule.NetPacket();
		// Field keys are plain strings matched by name when the packet is read back with GetField,
		// so every key in this class must be spelled exactly as the protocol expects.
		pkg.SetField("otherZoneId", otherZoneId);
        
		// Unlike GSend, Request is given both the C2S id and the matching S2C id, plus a handler
		// for the reply packet.
		NetManager.GateWay.Request(pkg, (int)ModuleId.PERSON_INFO,
		(int)PersonInfo_Protocal.PERSONINFO_COMMON_GM_AUTH_CHECK_CROSS_OTHER_ZONE_C2S,
		(int)PersonInfo_Protocal.PERSONINFO_COMMON_GM_AUTH_CHECK_CROSS_OTHER_ZONE_S2C,
        	(_pack) => {
        		// The handler does not interpret result; it passes the raw code and message to
        		// callback, so the caller decides what counts as success.
        		int result = _pack.GetField<int>("result");
        		string msg = _pack.GetField<string>("msg");
        		callback(result, msg);
        		return true; }
        );
	}

    /// <summary>
    /// c2s   请求角色基本信息
    /// </summary>
    public static void GetPersonBasicInfo()
    {
        // No fields are set, so the request is only the module and sub-protocol ids.
        // RequestRoleBasicInfo builds the same packet under the same sub-protocol; this one also
        // logs the packet after sending.
        NetModule.NetPacket pkg = new NetModule.NetPacket();

        if(NetManager.Instance != null)
        {
	        NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO, //协议ID
                (int)PersonInfo_Protocal.PERSONINFO_COMMON_GET_ROLE_BASIC_INFO_C2S);//协议的subProtocal
	        D.Log(pkg.ToString());
        }

    }

    /// <summary>
    /// 请求carID 列表的（c2s）
    /// </summary>
    public static void RequestCarIdList()
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        //填数据

        pkg.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        D.Log("Dev--------------PersonInfo_NetPackage-----------RequestCarIdList()---------PlayerId:" + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        // Goes to the ACC_SOCIAL module rather than PERSON_INFO, carrying the same global player
        // id that is logged just above.
        NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_SOCIAL,
                (int)AccSocial_Protocal.ACCSOCIAL_PLAYER_GET_ALL_CAR_C2S);
    }

    /// <summary>
    /// 发送新的名字（c2s）
    /// </summary>
    /// <param name="_playerNameNew"></param>
    /// <param name="_playerId"></param>
    public static void CheckNewNickName(string _playerNameNew, int _playerId)
    {
        // This only asks whether the name is already taken, using the caller-supplied player id.
        // The actual rename is ChangeNickName, which sends only newName.
        NetModule.NetPacket pkg = new NetModule.NetPacket();

        //填数据
        pkg.SetField("playerNameNew", _playerNameNew);
        pkg.SetField("playerId", _playerId);

        //发送
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,
                    (int)PersonInfo_Protocal.PERSONINFO_COMMON_NICKNAME_QUERY_SAME_NAME_C2S);
        }
    }
    /// <summary>
    /// 请求修改昵称（c2s）
    /// </summary>
    /// <param name="newName"> 修改后的昵称</param>
    public static void ChangeNickName(string newName)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        //填数据
        pkg.SetField("newName", newName);

        //发送
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,//协议ID
                    (int)PersonInfo_Protocal.PERSONINFO_CHANGE_NICK_NAME_C2S);//协议的subProtocal
        }
    }

    /// <summary>
    /// 发送请求角色详细信息（c2s）
    /// </summary>
    public static void RequestRoleBasicInfo()
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO, //协议ID
                (int)PersonInfo_Protocal.PERSONINFO_COMMON_GET_ROLE_BASIC_INFO_C2S);//协议的subProtocal
        }
    }

    /// <summary>
    /// 请求改变基础信息（c2s）
    /// </summary>
    /// <param name="_sex">性别</param>
    /// <param name="_age">年龄</param>
    /// <param name="_birthday">生日</param>
    /// <param name="_city">城市</param>
    public static void RequestChangeSexAgeBirthdayCity(int _sex, int _age, string _birthday = null, string _city = null)
    {
        // SetField is still called for birthday and city when they are left at their null
        // defaults, so those keys are written with null values rather than skipped.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        pkg.SetField("sex", _sex);
        pkg.SetField("age", _age);
        pkg.SetField("birthday", _birthday);
        pkg.SetField("city", _city);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,//协议ID
                (int)PersonInfo_Protocal.PERSONINFO_COMMON_CHANGE_SEX_AGE_BIRTHDAY_CITY_C2S);//协议的subProtocal
        }
    }

    /// <summary>
    /// 请求改变签名（c2s）
    /// </summary>
    /// <param name="_signature">签名</param>
    public static void RequestChangeSignature(string _signature)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        // The player id is taken from GlobalData, not from a parameter, so the signature always
        // applies to the local player.
        pkg.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        pkg.SetField("signature", _signature);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,//协议ID
                (int)PersonInfo_Protocal.PERSONINFO_COMMON_CHANGE_SIGNATURE_C2S);//协议的subProtocal
        }
    }

    /// <summary>
    /// 请求得到同区其他玩家信息（c2s）
    /// </summary>
    /// <param name="_playerId">玩家ID</param>
    public static void RequestOtherRoleBasicInfo(int _playerId)
    {
        NetModule.NetPacket pkg= new NetModule.NetPacket();
        // The target goes out as otherPlayerId. RequestOtherRoleRealInfo uses the same key and
        // module and differs only in the sub-protocol (basic versus real info).
        pkg.SetField("otherPlayerId",_playerId);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,
                    (int)PersonInfo_Protocal.PERSONINFO_COMMON_SAME_ZONE_GET_OTHER_ROLE_BASIC_INFO_C2S);
        }
    }

    /// <summary>
    /// 请求OtherRoleRealInfo信息（c2s）
    /// </summary>
    /// <param name="_playerId"></param>
    public static void RequestOtherRoleRealInfo(int _playerId)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("otherPlayerId", _playerId);  
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,
                    (int)PersonInfo_Protocal.PERSONINFO_COMMON_SAME_ZONE_GET_OTHER_ROLE_REAL_INFO_C2S);
        }
    }

    /// <summary>
    /// The argument is named _playerId but is sent under the key robotId, with a separate robot
    /// real-info sub-protocol.
    /// </summary>
    public static void RequestRobotRealInfo(int _playerId)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("robotId", _playerId);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.PERSON_INFO,
                    (int)PersonInfo_Protocal.PERSONINFO_COMMON_SAME_ZONE_GET_ROBOT_REAL_INFO_C2S);
        }
    }


    /// <summary>
    /// 请求背包列表（c2s）
    /// </summary>
    public static void RequestBagList()
    {
        // The bag list request goes to ACC_GOODS and carries the local player id from GlobalData.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_GET_BAG_LIST_C2S);
        }
    }

    /// <summary>
    /// 更换当前所用车 协议（c2s）
    /// </summary>
    /// <param name="curr_car_id"></param>
    public static void RequestChangCurrCar(int curr_car_id)
    {
		
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId",Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        pkg.SetField("curr_car_id",curr_car_id);

        if(NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_SOCIAL, 
                (int)AccSocial_Protocal.ACCSOCIAL_REASSIGN_CURR_CAR_C2S);  
        }    
    }

    /// <summary>
    /// Sends the same fields, module and sub-protocol as RequestChangCurrCar, so as written the two
    /// calls produce identical packets.
    /// </summary>
    public static void RequestCurrentCar(int curr_car_id)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        pkg.SetField("curr_car_id", curr_car_id);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_SOCIAL,
                (int)AccSocial_Protocal.ACCSOCIAL_REASSIGN_CURR_CAR_C2S);
        }
    }

    /// <summary>
    /// 使用道具（c2s）
    /// </summary>
    /// <param name="_inventoryType">包裹类型</param>
    /// <param name="_place">包裹位置</param>
    public static void RequestUseItem(int _inventoryType, int _place)
    {
        // An item slot is addressed by the pair (inventoryType, place). The use, draw, remove,
        // renew and equip requests all follow this convention.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("place", _place);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_USE_C2S);
        }
    }

    /// <summary>
    /// 使用整箱的物品
    /// </summary>
    /// <param name="_inventoryType"></param>
    /// <param name="_place"></param>
    public static void RequestUseBoxItem(int _inventoryType, int _place)
    {
        // Builds the same packet as RequestUseItem, including the ITEM_USE sub-protocol.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("place", _place);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_USE_C2S);
        }
    }

    /// <summary>
    /// 取出物品（c2s）
    /// </summary>
    /// <param name="_inventoryType">包裹类型</param>
    /// <param name="_place">包裹位置</param>
    public static void RequestDrawItem(int _inventoryType, int _place)
    {
        // Also identical to RequestUseItem: same two fields and the same ITEM_USE sub-protocol.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("place", _place);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_USE_C2S);
        }
    }

    /// <summary>
    /// 销毁物品（c2s）
    /// </summary>
    /// <param name="_inventoryType">包裹类型</param>
    /// <param name="_place">包裹位置</param>
    public static void RequestRemoveItem(int _inventoryType, int _place)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("place", _place);
        if (NetManager.Instance != null)
        {
            // Same slot fields as the use requests, but sent under ITEM_REMOVE.
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_REMOVE_C2S);
        }
    }

    /// <summary>
    /// 移动物品（c2s）
    /// </summary>
    /// <param name="_inventoryType1">原包裹类型</param>
    /// <param name="_place1">原包裹位置</param>
    /// <param name="_inventoryType2">现包裹类型</param>
    /// <param name="_place2">现包裹位置</param>
    public static void RequestMoveItem(int _inventoryType1, int _place1, int _inventoryType2, int _place2)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        // Source and destination slots are separate keyed pairs. For example, moving from
        // inventory 1, place 3 to inventory 2, place 0 sends fromInventoryType=1, fromPlace=3,
        // toInventoryType=2 and toPlace=0.
        pkg.SetField("fromInventoryType", _inventoryType1);
        pkg.SetField("fromPlace", _place1);
        pkg.SetField("toInventoryType", _inventoryType2);
        pkg.SetField("toPlace", _place2);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_MOVE_C2S);
        }
    }

    /// <summary>
    /// 续费物品（c2s）
    /// </summary>
    /// <param name="_inventoryType">包裹类型</param>
    /// <param name="_place">包裹位置</param>
    /// <param name="_shopItemId">商品Id</param>
    public static void RequestRenewItem(int _inventoryType, int _place, int _shopItemId)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("place", _place);
        // The renewal carries a shopItemId as well as the slot, which ties the item to a shop
        // entry.
        pkg.SetField("shopItemId", _shopItemId);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_RENEW_C2S);
        }
    }

    /// <summary>
    /// 续费车辆（c2s）
    /// </summary>
    /// <param name="_shopItemId">商品Id</param>
    public static void RequestRenewCar(int _shopItemId, int _count)
    {
        // No slot is sent; the car is identified by shopItemId with a count. The request goes to
        // ACC_SHOP under the car-buy sub-protocol.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("shopItemId", _shopItemId);
        pkg.SetField("count", _count);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_SHOP,
                (int)AccShop_Protocal.ACCSHOP_CAR_BUY_C2S);
        }
        else
        {
            // This is the only sender here that logs when NetManager.Instance is null; the others
            // skip the send silently.
            D.Log("---NetManager.Instance is null---");
        }
    }

    /// <summary>
    /// 装备物品（c2s）
    /// </summary>
    /// <param name="_inventoryType">包裹类型</param>
    /// <param name="_place">包裹位置</param>
    public static void RequestEquipItem(int _inventoryType, int _place , int nDriverId = 0)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("place", _place);
        // driverId is written on every call and defaults to 0 when the caller omits it.
        pkg.SetField("driverId", nDriverId);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_EQUIP_C2S);
        }
    }

    /// <summary>
    /// 脱下装备（c2s）
    /// </summary>
    /// <param name="_inventoryType">包裹类型</param>
    /// <param name="_mainType">主类型</param>
    /// <param name="_subType">子类型</param>
    public static void RequestDeEquipItem(int _inventoryType, int _mainType, int _subType)
    {
        // Unequipping identifies the slot by inventory type plus main and sub item type, not by a
        // place index.
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("inventoryType", _inventoryType);
        pkg.SetField("mainItemType", _mainType);
        pkg.SetField("subItemType", _subType);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pkg, (int)ModuleId.ACC_GOODS,
                (int)AccGoods_Protocal.ACCGOODS_ITEM_DEEQUIP_C2S);
        }
    }
}
