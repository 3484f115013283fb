/*
 * Loads a panel that fetches dynamic entries for either a car or a carport by id and lists them,
 * or shows a no-detail label when the list is empty. The factory calls RequestDynamic right after
 * loading. RequestDynamic subscribes to the matching reply event and sends the request. The reply
 * handler unsubscribes from both events, dismisses loading and fills the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGrabParkingDetail : UIBase
{
	public UITable tableParkingDetail;
	public UILabel labelNoDetail;
	public GameObject cellParkingDetailTemplate;
	
	private static string _path = "UIPrefabs/GrabParking/GrabParkingDetail";
	
	public static void CreateGrabParkingInfo(GrabParkingDetailType type, int id)
	{
		Singleton<ResourcesManager>.Instance.CreatBase(_path, delegate(BaseGenerate bg, object extra){
			UIGrabParkingDetail detail = bg.BaseObjectInstance.GetComponent<UIGrabParkingDetail>();
			detail.RequestDynamic(type, id);
			bg.BaseObjectInstance.transform.localScale = Vector3.one;
		});
	}
	
	void OnDestroy()
	{
		receiveDynamicRemove();
	}
	
	/// <summary>
	/// Works in three passes: it reuses existing rows up to the smaller count, adds rows from the
	/// template for the remaining entries, and hides leftover rows. For example, 3 rows and 5
	/// entries reuse rows 0–2 and add 2 more; 5 rows and 2 entries reuse rows 0–1 and hide rows
	/// 2–4.
	/// </summary>
	void updateTable(List<GPDataDyInfo> listDetail)
	{
		
		int i = 0;
		for(; i < Mathf.Min(tableParkingDetail.transform.childCount, listDetail.Count); i++)
		{
			Transform cell = tableParkingDetail.transform.GetChild(i);
			cell.GetComponent<UICellParkingDetail>().Info = listDetail[i];
			cell.gameObject.SetActive(true);
		}
		for(; i < listDetail.Count; i++)
		{
			GameObject cell = NGUITools.AddChild(tableParkingDetail.gameObject, cellParkingDetailTemplate);
			cell.GetComponent<UICellParkingDetail>().Info = listDetail[i];
			cell.SetActive(true);
		}
		for(; i < tableParkingDetail.transform.childCount; i++)
		{
			tableParkingDetail.transform.GetChild(i).gameObject.SetActive(false);
		}
		tableParkingDetail.repositionNow = true;
	}
	
	void updateUI(List<GPDataDyInfo> listDetail)
	{
		if(listDetail.Count == 0)
		{
			labelNoDetail.gameObject.SetActive(true);
			tableParkingDetail.gameObject.SetActive(false);
		}
		else
		{
			labelNoDetail.gameObject.SetActive(false);
			tableParkingDetail.gameObject.SetActive(true);
			updateTable(listDetail);
		}
	}
	
	public void OnClose()
	{
		Destroy(gameObject);
	}
	
	public void RequestDynamic(GrabParkingDetailType type, int id)
	{
		Loading.ShowForNet();
		
		// Clearing both events first leaves one subscription whichever type was requested before.
		receiveDynamicRemove();
		// Any type other than Car or Carport sends no request.
		if(type == GrabParkingDetailType.Car)
		{
			GrabParkingAction.Instance.onReceiveCarDynamic += receiveDynamicOk;

			GrabParkingSender.RequestCarDynamic(id);
		}
		else if(type == GrabParkingDetailType.Carport)
		{
			GrabParkingAction.Instance.onReceiveCarportDynamic += receiveDynamicOk;

			GrabParkingSender.RequestCarportDynamic(id);
		}
	}
	
	private void receiveDynamicRemove()
	{
		GrabParkingAction.Instance.onReceiveCarDynamic -= receiveDynamicOk;
		GrabParkingAction.Instance.onReceiveCarportDynamic -= receiveDynamicOk;
	}
	
	private void receiveDynamicOk(List<GPDataDyInfo> list)
	{
		receiveDynamicRemove();
		
		Loading.DismissSimple();
		updateUI(list);
	}
}
