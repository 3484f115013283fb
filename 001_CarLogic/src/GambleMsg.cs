/*
 * Network side of the gamble and roulette features. GambleReceiver routes incoming packets of the
 * gamble main protocol by sub id. Gamble state, free, paid and peep replies go to the
 * GambleViewModel singleton, and roulette replies go to the RouletteDefine singleton. The PVP
 * reward reply is unpacked here into the static PVPGambleReceiveData. GambleSender builds and
 * sends the matching requests, and most of them also call Loading.ShowSimple.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetModule;

public class GambleReceiver : IModuleReceive {
    /// <summary>
    /// Returns true only when the main id is the gamble one and the sub id matches a branch; the
    /// PVP and roulette branches reach the shared return true after the chain.
    /// </summary>
    public bool Process(NetPacket pack) {
        int protocolMain = pack.protocolMain;
        int protocolSub = pack.protocolSub;
        if (protocolMain == (int)Protocol_MainId.MAINID_GAMBLEANIM) {
            if (protocolSub == (int)Protocol_SubId.SUBID_GAMBLE_STATE_RESPONSE) {
                Singleton<GambleViewModel>.Instance.OnReceiveGambleState(pack);
                return true;
            } else if (protocolSub == (int)Protocol_SubId.SUBID_GAMBLE_FREE_RESPONSE) {
                Singleton<GambleViewModel>.Instance.OnReceiveGambleFree(pack);
                return true;
            } else if (protocolSub == (int)Protocol_SubId.SUBID_GAMBLE_UNFREE_RESPONSE) {
                Singleton<GambleViewModel>.Instance.OnReceiveGambleUnFree(pack);
                return true;
            } else if (protocolSub == (int)Protocol_SubId.SUBID_GAMBLE_PEEP_RESPONSE) {
                Singleton<GambleViewModel>.Instance.OnReceiveGamblePeep(pack);
                return true;
            } else if (protocolSub == (int)Protocol_SubId.SUBID_GAMBLE_PVPRIGHT_RESPONSE) {
                // The reward list is created once and then reused, cleared on every reply so it
                // holds only the latest rewards.
                if (PVPGambleReceiveData.Rewards == null) {
                    PVPGambleReceiveData.Rewards = new List<PVPGambleRewardItem>();
                }
                PVPGambleReceiveData.Rewards.Clear();
                PVPGambleReceiveData.rank = pack.GetField<int>("rank");
                List<int> itemids = pack.GetField<List<int>>("itemIds");
                List<int> values = pack.GetField<List<int>>("values");
                List<int> playerids = pack.GetField<List<int>>("playerIds");
                // itemIds, values and playerIds are parallel lists read at the same index. The
                // count comes from itemIds, so the other two must be at least as long: three item
                // ids need three values and three player ids.
                int count = itemids.Count;
                for (int i = 0; i < count; i++) {
                    PVPGambleRewardItem reward = new PVPGambleRewardItem(playerids[i], itemids[i], values[i]);
                    PVPGambleReceiveData.Rewards.Add(reward);
                }
            } else if (protocolSub == (int)Protocol_SubId.SUBID_ROULETTE_VERSION_RESPONSE) {
                Singleton<RouletteDefine>.Instance.OnReceiveRouletteVersion(pack);
            } else if (protocolSub == (int)Protocol_SubId.SUBID_ROULETTE_ALL_ITEM_RESPONSE) {
                Singleton<RouletteDefine>.Instance.OnReceiveRouletteAllItems(pack);
            } else if (protocolSub == (int)Protocol_SubId.SUBID_ROULETTE_ONETIME_RESPONSE) {
                Singleton<RouletteDefine>.Instance.OnReceiveRouletteOneTime(pack);
            } else if (protocolSub == (int)Protocol_SubId.SUBID_ROULETTE_PRICE_RESPONSE) {
                Singleton<RouletteDefine>.Instance.OnReceiveRoulettePrice(pack);
            } else {
                return false;
            }
            return true;
        }
        return false;
    }

    public void ClearAllAction() {
        GambleAction.Instance.ClearActions();
    }
}

public class GambleSender {

    private static Action CurrentFreeAction_Ok;
    private static Action CurrentUnFreeAction_Ok;
    private static Action CurrentPeepAction_OK;

    public static void RequestState() {
        D.Log("RequestState");
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, (int)Protocol_MainId.MAINID_GAMBLEANIM, (int)Protocol_SubId.SUBID_GAMBLE_STATE_REQUEST);
        // The callback given to ShowSimple looks up the localized network-failure text.
        Loading.ShowSimple(15, false, () => {
            string errorText = Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
        });
    }

    public static void RequestFreeGamble(GambleCurrencyType type) {
        D.Log("请求免费抽奖");
        NetPacket pack = new NetPacket();
        // The currency type is sent as its enum integer value under mType.
        pack.SetField("mType", (int)type);
        NetManager.Instance.GSend(pack, (int)Protocol_MainId.MAINID_GAMBLEANIM, (int)Protocol_SubId.SUBID_GAMBLE_FREE_REQUEST);
        Loading.ShowSimple(15, false, () => {
            String errorText = Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
        });
    }

    public static void RequestUnFreeGamble(GambleCurrencyType type, GambleNumberType typeNumber) {
        NetPacket pack = new NetPacket();
        pack.SetField("mType", (int)type);
        // sType carries the GambleNumberType value as an integer, next to mType.
        pack.SetField("sType", (int)typeNumber);
        NetManager.Instance.GSend(pack, (int)Protocol_MainId.MAINID_GAMBLEANIM, (int)Protocol_SubId.SUBID_GAMBLE_UNFREE_REQUEST);
        Loading.ShowSimple(15, false, () => {
            String errorText = Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
        });
    }

    public static void RequestPeep(GambleCurrencyType type) {
        D.Log("请求偷看");
        NetPacket pack = new NetPacket();
        // Unlike the other requests, the currency is mapped explicitly: COINS sends 0 and DIAMOND
        // sends 1. Any other type sends the packet without mType, and no loading call is made.
        if (type == GambleCurrencyType.COINS) {
            pack.SetField("mType", 0);
        }
        else if (type == GambleCurrencyType.DIAMOND) {
            pack.SetField("mType", 1);
        }
        NetManager.Instance.GSend(pack, (int)Protocol_MainId.MAINID_GAMBLEANIM, (int)Protocol_SubId.SUBID_GAMBLE_PEEP_REQUEST);
    }
}

public class GamblePeepInfo {
    public int index;
    public MallItemVo vo;
    public int special;
}
