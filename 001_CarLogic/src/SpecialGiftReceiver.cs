/*
 * Passes special-gift data under the offline-award main protocol to SpecialGiftViewModel; it
 * returns true for any sub of that main protocol and false for all other packets.
 */
using NetModule;

/// <summary>
/// 处理下线补偿领取物品
/// </summary>
public class SpecialGiftReceiver : IModuleReceive
{
    public bool Process(NetPacket pack)
    {
        int main = pack.protocolMain;
        int sub = pack.protocolSub;
        if (main == (int)P_Main.C_OFFLINE_AWARD_MAIN)
        {
            if (sub == (int)P_Sub.C_SPECIAL_GIFT_DATA)
            {
                Singleton<SpecialGiftViewModel>.Instance.ShowNewReward(pack);
            }
            return true;
        }
        return false;
    }

    public void ClearAllAction()
    {
    }
}
