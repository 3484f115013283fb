/*
 * Fills a UIGrid with one cloned GiftItemViewCtrl per gift entry and lays them out once all are
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode, RequireComponent (typeof(UIGrid))]
public class GiftItemListViewCtrl : MonoBehaviour
{
	public GameObject itemTemplate;
	
	UIGrid grid;
	
	void Awake ()
	{
		grid = GetComponent <UIGrid> ();	
	}
	
	public void Set (List<GiftItem> giftItemList)
	{

		// Fetched again in case Set is called when Awake has not run yet.
		if (grid == null)
		{
			grid = GetComponent <UIGrid> ();
		}		
		
		if(itemTemplate == null)
		{
			D.LogWarning("物品模版为空");
		}
		
		
		// Existing children are not removed, so each call to Set adds a further set of items to
		// the grid.
		for (int i = 0; i < giftItemList.Count; i++)
		{
			GameObject obj = Instantiate (itemTemplate) as GameObject;
			obj.SetActive (true);
			GiftItemViewCtrl giftItem = obj.GetComponent <GiftItemViewCtrl> ();
			giftItem.transform.parent = grid.transform;
			giftItem.transform.localScale = Vector3.one;
			giftItem.transform.localPosition = Vector3.zero;
			
			giftItem.InitAllUI(giftItemList[i].itemId, giftItemList[i].giftCount, giftItemList[i].giftDay);
		}
		// Reposition runs once, after every item is parented, so the grid arranges them all in one
		// pass.
		grid.Reposition ();
	}
}
