/*
 * Sends empty MAIN_NOBLE requests; GetBaseInfo shows a loader that SvipReceive dismisses when base
 * info returns, while GetBuyInfo shows none.
 */
using UnityEngine;
using CarLogic;

public class SvipSend
{
	public static void GetBaseInfo ()
	{
		Loading.ShowSimple (-1, true, null);
		NetManager.Instance.GSend (new NetModule.NetPacket (),Protocol.MAIN_NOBLE,Protocol.NOBLE_GetBaseInfo);
	}

	public static void GetBuyInfo ()
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		NetManager.Instance.GSend (netPacket,Protocol.MAIN_NOBLE,Protocol.NOBLE_GoodsList);
		
	}
}
