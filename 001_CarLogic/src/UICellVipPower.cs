/*
 * Displays one VIP power entry: setPowerShowItem stores the item and copies its vipItemDes into
 * labelPower.
 */
using UnityEngine;
using CarRaceGlobal;

public class UICellVipPower:MonoBehaviour {
	public UILabel labelPower;

	private Vip_PowerShowItem _powerShowItem;

	public void setPowerShowItem(Vip_PowerShowItem powerShowItem){
		_powerShowItem = powerShowItem;
		labelPower.text = _powerShowItem.vipItemDes;
	}

}
