/*
 * Shows three tabs of the player's own grab-parking data: cars, carports and ads. Toggles switch
 * between them, and each tab loads its data from the server the first time it is opened. Loaded
 * flags and the cached ad list let later switches rebuild from local data. Close clears them when
 * the panel is hidden or released, so the next Show starts over. Show also registers tip step 14
 * on the cancel button, keeps the red dots in step with the data manager's new-message callback
 * and turns its message lock on.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIGrabParkingInfo : UIBase
{
	public GameObject conMyCar;
	public GameObject conMyParking;
	public GameObject conMyAd;
	public UITable tableMyCar;
	public UITable tableMyParking;
	public UITable tableMyAd;
	public GameObject cellMyCar_ParkTemplate;
	public GameObject cellMyParking_ParkTemplate;
	public GameObject cellMyAd_ParkTemplate;
	public UISprite spriteCarRedPoint;
	public UISprite spriteParkRedPoint;
	public UIToggle toggleCar;
	private Tip tipGrabPark;
	/// <summary>
	/// Null means the ads still have to be requested.
	/// </summary>
	private List<GPDataAd> _listAd;
	
	/// <summary>
	/// Set by close so that the next Show reselects a tab.
	/// </summary>
	private bool _isReset;
	/// <summary>
	/// True once the car list reply has arrived since the last close; setCurrentType then rebuilds
	/// the rows without a new request.
	/// </summary>
	private bool _isUpdateCar;
	/// <summary>
	/// Same as _isUpdateCar, for the carport list.
	/// </summary>
	private bool _isUpdateCarport;
	private GrabParkingInfoType _currentType;
	
	public override void OnRelease()
	{
		close();
		base.OnRelease();
	}

	/// <summary>
	/// Runs after the hide tween. It clears state, marks tip step 14 clicked and shows step 15 only
	/// while prasie is above zero.
	/// </summary>
	protected override void OnHideTweenFinish ()
	{
		close();
		base.OnHideTweenFinish();
		tipGrabPark.Click(14);
		if(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.prasie > 0)
		{
			tipGrabPark.Display(15);
		}
	}
	
	public void Show()
	{
		tipGrabPark = Singleton<TipManager>.Instance.GetTip(FocusId.GrabParkFocus);
		GameObject cancelObj = UIHelper.FindNodeByPath<GameObject>("RootTween/Templates/MsgBox/RootTween/Template/ButtonCancel", transform);
		tipGrabPark.Register(cancelObj, 14);
		
		Visable = true;
		
		updateRedPoint();
		GrabParkingDataManager.Instance.NewMsgCallback += updateRedPoint;
		GrabParkingDataManager.Instance.NeedNewMsgLock(true);
		
		// On the first Show _isReset is still false, so tab selection is left to the toggles.
		// After a close, setCurrentType runs directly if the car tab was current; otherwise
		// toggleCar is switched on.
		if(_isReset)
		{
			if(_currentType == GrabParkingInfoType.MyCar)
			{
				setCurrentType(_currentType);
			}
			else
			{
				toggleCar.value = true;
			}

			_isReset = false;
		}
	}
	
	/// <summary>
	/// Unsubscribes all three list replies and drops the cached ads and loaded flags, so each tab
	/// requests again. It also undoes the callback and lock added in Show.
	/// </summary>
	private void close()
	{
		receiveCardListRemove();
		receiveCarListRemove();
		receiveCarportListRemove();
		
		_listAd = null;
		
		_isReset = true;
		_isUpdateCarport = false;
		_isUpdateCar = false;
		
		GrabParkingDataManager.Instance.NewMsgCallback -= updateRedPoint;
		GrabParkingDataManager.Instance.NeedNewMsgLock(false);
	}
	
	/// <summary>
	/// Shows only the container for the type, then rebuilds from cached data or requests it. Cars
	/// and carports go by their loaded flags, ads by whether _listAd is null.
	/// </summary>
	void setCurrentType(GrabParkingInfoType type)
	{
		_currentType = type;
		
		conMyCar.SetActive(_currentType == GrabParkingInfoType.MyCar);
		conMyParking.SetActive(_currentType == GrabParkingInfoType.MyParking);
		conMyAd.SetActive(_currentType == GrabParkingInfoType.MyAd);
		
		if(_currentType == GrabParkingInfoType.MyCar)
		{
			if(_isUpdateCar)
			{
				updateCarUI();
			}
			else
			{
				requestCarList();
			}
		}
		else if(_currentType == GrabParkingInfoType.MyParking)
		{
			if(_isUpdateCarport)
			{
				updateCarportUI();
			}
			else
			{
				requestCarportList();
			}
		}
		else if(_currentType == GrabParkingInfoType.MyAd)
		{
			if(_listAd == null)
			{
				requestCardList();
			}
			else
			{
				updateAdUI();
			}
		}
	}
	
	private void updateRedPoint()
	{
		spriteCarRedPoint.gameObject.SetActive(GrabParkingDataManager.Instance.NewCarMsg);
		spriteParkRedPoint.gameObject.SetActive(GrabParkingDataManager.Instance.NewCarportMsg);
	}
	
	/// <summary>
	/// Reposition callback that clears itself, fills the first carList.Count rows and hides the
	/// rest. It relies on updateCarUI having created enough rows.
	/// </summary>
	private void setCarUIData()
	{
		tableMyCar.onReposition = null;
		
		List<GPDataCar> carList = GrabParkingDataManager.Instance.GetCarList();
		
		int i = 0;
		for(; i < carList.Count; i++)
		{
			Transform cell = tableMyCar.transform.GetChild(i);
			cell.GetComponent<UICellMyCar_Park>().Info = carList[i];
			
			cell.gameObject.SetActive(true);
		}
		
		for(; i < tableMyCar.transform.childCount; i++)
		{
			tableMyCar.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		#region   tip step 12
		// The tip targets row 0, which updateCarUI filled with the first car found by
		// GetFirstCarIncomeIndex.
		if(TipManager.CanGrabParkFocus() && tipGrabPark.CurStep == 12 && GrabParkingCommon.GetFirstCarIncomeIndex() != -1)
		{
			UIButton incomeBtn = tableMyCar.transform.GetChild(0).GetComponent<UICellMyCar_Park>().buttonIncome;
			tipGrabPark.Register(incomeBtn.gameObject, 12);
			tipGrabPark.Display(12);
		}
		#endregion
	}
	
	/// <summary>
	/// At tip step 12, the first car with income changes places with car 0 before the rows are
	/// sized; for example, index 2 swaps cars 0 and 2. Rows are added until they match the car
	/// count, all are shown, and setCarUIData fills them after the reposition.
	/// </summary>
	private void updateCarUI()
	{
		List<GPDataCar> carList = GrabParkingDataManager.Instance.GetCarList();

		int temp0Index = GrabParkingCommon.GetFirstCarIncomeIndex();
		if(TipManager.CanGrabParkFocus() && tipGrabPark.CurStep == 12 && temp0Index != -1)
		{
			GPDataCar	temp1Data = carList[temp0Index];
			
			carList[temp0Index] = carList[0];
			carList[0] = temp1Data;
		}
		
		// Rows are never removed here; setCarUIData hides the surplus.
		for(int i = tableMyCar.transform.childCount; i < carList.Count; i++)
		{
			NGUITools.AddChild(tableMyCar.gameObject, cellMyCar_ParkTemplate);
		}
		
		for(int i = 0; i < tableMyCar.transform.childCount; i++)
		{
			tableMyCar.transform.GetChild(i).gameObject.SetActive(true);
		}
		
		tableMyCar.onReposition = setCarUIData;
		tableMyCar.repositionNow = true;
	}
	
	/// <summary>
	/// Uses the same reuse, add and hide passes as the other tables, but a row is active only if
	/// its carport is unlocked. A locked carport keeps a row that stays hidden.
	/// </summary>
	private void updateCarportUI()
	{
		int i = 0;
		List<GPDataCarport> parkingList = GrabParkingDataManager.Instance.GetCarportList(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
		for(; i < Mathf.Min(tableMyParking.transform.childCount, parkingList.Count); i++)
		{
			Transform cell = tableMyParking.transform.GetChild(i);
			cell.GetComponent<UICellMyParking_Park>().Info = parkingList[i];
			cell.gameObject.SetActive(parkingList[i].unlocked);
		}
		for(; i < parkingList.Count; i++)
		{
			GameObject cell = NGUITools.AddChild(tableMyParking.gameObject, cellMyParking_ParkTemplate);
			cell.GetComponent<UICellMyParking_Park>().Info = parkingList[i];
			cell.SetActive(parkingList[i].unlocked);
		}
		for(; i < tableMyParking.transform.childCount; i++)
		{
			tableMyParking.transform.GetChild(i).gameObject.SetActive(false);
		}
		tableMyParking.repositionNow = true;
	}
	
	/// <summary>
	/// Fills real ads first, pads up to 10 rows with a null Info, and hides anything beyond. For
	/// example, with 3 ads and 4 rows, rows 0–2 get ads, row 3 is reused with null, and 6 more null
	/// rows are added. With 10 or more ads no padding happens.
	/// </summary>
	private void updateAdUI()
	{
		int i = 0;
		for(; i < Mathf.Min(tableMyAd.transform.childCount, _listAd.Count); i++)
		{
			Transform cell = tableMyAd.transform.GetChild(i);
			cell.GetComponent<UICellMyAd_Park>().Info = _listAd[i];
			cell.gameObject.SetActive(true);
		}
		for(; i < _listAd.Count; i++)
		{
			GameObject cell = NGUITools.AddChild(tableMyAd.gameObject, cellMyAd_ParkTemplate);
			cell.GetComponent<UICellMyAd_Park>().Info = _listAd[i];
			cell.SetActive(true);
		}
		for(; i < 10; i++)
		{
			// Reuses existing children first and adds new ones only when the table has too few.
			GameObject cell = i < tableMyAd.transform.childCount ? tableMyAd.transform.GetChild(i).gameObject : NGUITools.AddChild(tableMyAd.gameObject, cellMyAd_ParkTemplate);
			cell.GetComponent<UICellMyAd_Park>().Info = null;
			cell.SetActive(true);
		}
		for(; i < tableMyAd.transform.childCount; i++)
		{
			tableMyAd.transform.GetChild(i).gameObject.SetActive(false);
		}
		tableMyAd.repositionNow = true;
	}
	
	/// <summary>
	/// Every request here follows the same pattern: show loading, remove then add its reply handler
	/// so there is one subscription, and send. The handler removes itself and dismisses loading
	/// before it updates.
	/// </summary>
	private void requestCarList()
	{
		Loading.ShowForNet();
		
		receiveCarListRemove();
		GrabParkingAction.Instance.onReceiveCarList += receiveCarListOk;
		
		GrabParkingSender.RequestCarList();
	}
	
	private void receiveCarListRemove()
	{
		GrabParkingAction.Instance.onReceiveCarList -= receiveCarListOk;
	}
	
	private void receiveCarListOk()
	{
		receiveCarListRemove();
		
		Loading.DismissSimple();
		_isUpdateCar = true;
		updateCarUI();
	}
	
	private void requestCardList()
	{
		Loading.ShowForNet();
		
		receiveCardListRemove();
		GrabParkingAction.Instance.onReceiveCardList += receiveCardListOk;
		
		GrabParkingSender.RequestCardList();
	}
	
	private void receiveCardListRemove()
	{
		GrabParkingAction.Instance.onReceiveCardList -= receiveCardListOk;
	}
	
	private void receiveCardListOk(List<GPDataAd> listAd)
	{
		receiveCardListRemove();
		
		Loading.DismissSimple();
		_listAd = listAd;
		updateAdUI();
	}
	
	private void requestCarportList()
	{
		Loading.ShowForNet();
		
		receiveCarportListRemove();
		GrabParkingAction.Instance.onReceiveCarportList += receiveCarportListOk;
		
		GrabParkingSender.RequestCarportList(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
	}
	
	private void receiveCarportListRemove()
	{
		GrabParkingAction.Instance.onReceiveCarportList -= receiveCarportListOk;
	}
	
	/// <summary>
	/// Also refreshes the 3D parking view for the id in the reply before rebuilding the list.
	/// </summary>
	private void receiveCarportListOk(int id)
	{
		receiveCarportListRemove();
		
		Loading.DismissSimple();
		_isUpdateCarport = true;
		
		UI3DParking.Current.RefreshCarport(id);
		
		updateCarportUI();
	}
	
	/// <summary>
	/// Returns when the toggle was switched off, so only turning a tab on changes the current tab.
	/// </summary>
	public void OnToggleMyCar()
	{
		if(!UIToggle.current.value)
		  	return;
		
		setCurrentType(GrabParkingInfoType.MyCar);
	}
	
	public void OnToggleMyParking()
	{
		if(!UIToggle.current.value)
		  	return;
		
		setCurrentType(GrabParkingInfoType.MyParking);
	}
	
	public void OnToggleMyAd()
	{
		if(!UIToggle.current.value)
		  	return;
		
		setCurrentType(GrabParkingInfoType.MyAd);
	}
}
