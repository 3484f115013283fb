/*
 * Static senders for the RECHARGE module. Each builds a packet, with fields where needed, and
 * calls NetManager.Instance.GSend; the replies are handled in RechargeReceive under the matching
 * S2C sub-protocols.
 */
using UnityEngine;

public class RechargeSend
{
    public RechargeSend()
    {
    }

    public static void RequestDiamondProductList()
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_PRODUCT_LIST_C2S);
    }

    
    /// <summary>
    /// This sends the order number, player id and key for validation. RechargeReceive reads nothing
    /// from the RECHARGE_VALIDATION_S2C reply.
    /// </summary>
    public static void IOSSendProductCHeckInfo(string orderId,int playerId,string key)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack.SetField("orderNum",orderId);
        pack.SetField("playerId",playerId);
        pack.SetField("key",key);
        NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_VALIDATION_C2S);
    }
    public static void RequestGoldProductList()
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        // The gold and oil requests share RECHARGE_GETGOOD_C2S and differ only in item_id (-1
        // here, -6 in the oil request). RechargeReceive logs item_id from the reply but passes
        // both lists to requestGoldList in the same way.
        int itemId = -1;
        pack.SetField("item_id", itemId);
        NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_GETGOOD_C2S);
    }

	public static void RequestOilProductList()
	{
		NetModule.NetPacket pack = new NetModule.NetPacket();
		int itemId = -6;
		pack.SetField("item_id", itemId);
		NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_GETGOOD_C2S);
	}

    public static void PurchaseGoldProduct(int productId)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        // The result comes back as RECHARGE_JIN_GOOD_RESULT_S2C and is passed to
        // purchaseGoldResult.
        pack.SetField("product_id", productId);
        NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_JIN_GOOD_C2S);
    }

    public static void RequestMonthCard()
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_GET_MONTHLY_CARD_C2S);
    }

    public static void RequestFirstCharge()
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        NetManager.Instance.GSend(pack, (int)ModuleId.RECHARGE, (int)Recharge_Protocal.RECHARGE_SET_FIRST_CHARGE_C2S);
    }
}
