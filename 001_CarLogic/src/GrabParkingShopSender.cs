/// <summary>
/// Sends the shop requests on main protocol 61, each in a new packet: sub 31 asks for a shop type's
/// items, 33 refreshes that shop, and 35 buys the item at a place.
/// </summary>
public class GrabParkingShopSender  
{
	public static void RequestShopItemList(int nShopType)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("shopType", nShopType);
		NetManager.Instance.GSend(np, 61, 31);
	}

	public static void RequestRefreshShop(int nShopType)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("shopType", nShopType);
		NetManager.Instance.GSend(np, 61, 33);
	}

	public static void RequestBuyItem(int nShopType, int nPlace)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("shopType", nShopType);
		np.SetField("place", nPlace);
		NetManager.Instance.GSend(np, 61, 35);
	}
}
