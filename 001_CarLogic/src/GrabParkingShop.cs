/*
 * Opens the energy shop window. The prefab is loaded through ResourcesManager, and once the
 * callback gets an instance it is parented under the UI root camera with zero position and unit
 * scale; a failed load is only logged.
 */
using UnityEngine;

public class GrabParkingShop 
{
	public const string strEnergyShopPrefabPath = "UIPrefabs/GrabParking/GrabParkingShopWindow";

	public static void LoadEnergyShopWindow()
	{
		Singleton<ResourcesManager>.Instance.CreatBase(
			strEnergyShopPrefabPath,
			(b, p) => 
		{
			GameObject shopWindow = b.BaseObjectInstance;
			if (shopWindow == null)
			{
				D.LogError("Load the prefab Energy Shop Window error ,please check it");
				return;
			}

			shopWindow.transform.parent = Utils.GetUICamera("UIRoot").transform;
			shopWindow.transform.localPosition = Vector3.zero;
			shopWindow.transform.localScale = Vector3.one;
		}, null, true, true, true, false, false);
	}
}
