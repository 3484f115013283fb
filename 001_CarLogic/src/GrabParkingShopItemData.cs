/// <summary>
/// One shop slot as read from the server; most fields start at -1.
/// </summary>
public class GrabParkingShopItemData
{
	public int nPlace = -1;
	public int nTemplateId = -1;
	public int nItemCount = 1;
	public int nTimeLeft = -1;
	public int nPrice = -1;
	public int nCurrencyType = -1;
	public int nDisCount = -1;
	public bool bHasBought = false;
	
}
