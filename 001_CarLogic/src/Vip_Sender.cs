/*
 * Builds request packets that carry a vipLevel field and sends them on fixed main/sub protocol
 * pairs.
 */
using NetModule;
using UnityEngine;

public class Vip_Sender
{
	public Vip_Sender ()
	{
	}

    /// <summary>
    /// 领取下一等级礼包的请求;
    /// </summary>
    /// <param name="_level">领取下一个等级的vip礼包</param>
    public static void RequestNextVip(int _level)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("vipLevel", _level);
        // Sent on main 10; VipReceiver handles sub 102 on that main.
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, 10, 101);
        }
    }

    /// <summary>
    /// 查询当前VIP等级大于或等于指定等级的礼包信息(每日vip礼已经领取)
    /// </summary>
    /// <param name="_level">查询目标vip等级</param>
    public static void RequestVipBuyGift(int _level)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("vipLevel", _level);

        if (NetManager.Instance != null)
        {
            // Sent as 16/3; VipReceiver handles 16/4 through ResponseVipBuyGift.
            NetManager.Instance.GSend(packet, 16, 3);
        }
    }

	/// <summary>
	/// 请求VIP特权
	/// </summary>
	/// <param name="_level">vip等级</param>
	public static void RequestVipSuperPower(int _level)
	{
		NetPacket packet = new NetPacket ();
        packet.SetField("vipLevel", _level);
        // Without a NetManager nothing is sent, so a GetValue handler waiting on this level stays
        // subscribed.
        if (NetManager.Instance != null)
		{
			NetManager.Instance.GSend(packet, 16, 1);
		}
	}
}
