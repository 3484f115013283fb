/*
 * Lets the player pick one of their cars. Depending on the choose type, it either just returns the
 * pick or sends a park, newbie park or snatch request for a carport. A static factory loads the
 * prefab and sets the type, callback and carport on the new component, and OnInit requests the car
 * list. The reply rebuilds the table in two passes: updateCarUI sets the number of rows and starts
 * a reposition, and setCarUIData fills the rows when the reposition finishes. Numbered guide-tip
 * steps are registered against the cancel button, the first row and its buttons along the way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIGrabParkingChooseCar : UIBase
{
	public UITable tableMyCar;
	public GameObject cellMyCar_ParkTemplate;
	public UIPlayTween tweenCancel;
	
	static string _path = "UIPrefabs/GrabParking/GrabParkingChooseCar";
	
	/// <summary>
	/// Car id from the last pick. It is sent with each request and handed to the callback in close.
	/// </summary>
	private int _chooseId;
	/// <summary>
	/// May be null; close checks for that before calling it.
	/// </summary>
	private System.Action<int> _selectCarCallback;
	private GrabParkingChooseCarType _chooseType;
	private GPDataCarport _cpInfo;
	private Tip tipGrabPark;
	
	public GPDataCarport Info 
	{
		get
		{
			return _cpInfo;	
		}
		set
		{
			_cpInfo = value;	
		}
	}
	
	public System.Action<int> SelectCarCallback
	{
		set
		{
			_selectCarCallback = value;	
		}
	}
	
	public GrabParkingChooseCarType ChooseType
	{
		set
		{
			_chooseType = value;	
		}	
	}
	
	/// <summary>
	/// Parking in the player's own carport asks for confirmation first and builds the panel only on
	/// the yes button. Any other case builds it at once, and a null carport skips the check.
	/// </summary>
	public static void CreateGrabParkingChooseCar(GrabParkingChooseCarType type, System.Action<int> selectCarFunc = null, GPDataCarport carport = null)
	{
		if(type == GrabParkingChooseCarType.Park && carport != null && carport.ownerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("GrabParking_ParkMyCarportNotice"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e){
				if(e == MsgBoxEvent.BTN_YES)
				{
					createGrabParkingChooseCar(type, selectCarFunc, carport);
				}
			});
		}
		else
		{
			createGrabParkingChooseCar(type, selectCarFunc, carport);
		}
	}
	
	/// <summary>
	/// Registers the cancel button as tip step 14, requests the car list and turns on the data
	/// manager's new-message lock, which OnRelease turns off again.
	/// </summary>
	public override void OnInit ()
	{
		base.OnInit ();
		
		tipGrabPark = Singleton<TipManager>.Instance.GetTip(FocusId.GrabParkFocus);
		GameObject cancelObj = UIHelper.FindNodeByName<GameObject>("ButtonCancel", transform);
		tipGrabPark.Register(cancelObj, 14);
		
		requestCarList();
		GrabParkingDataManager.Instance.NeedNewMsgLock(true);
	}
	
	public override void OnRelease()
	{
		receiveCarListRemove();
		receiveParkCarRemove();
		receiveSnatchCarRemove();
		GrabParkingDataManager.Instance.NeedNewMsgLock(false);
		
		base.OnRelease();
	}
	
	/// <summary>
	/// Shows tip step 15 only while the player's prasie value is above zero.
	/// </summary>
	public void OnClose()
	{
		Destroy(gameObject);
		tipGrabPark.Click(14);
		if(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.prasie > 0)
		{
			tipGrabPark.Display(15);	
		}
	}
	
	private static void createGrabParkingChooseCar(GrabParkingChooseCarType type, System.Action<int> selectCarFunc = null, GPDataCarport carport = null)
	{
		// The choose type, callback and carport are set inside the load callback, on the component
		// of the new instance.
		Singleton<ResourcesManager>.Instance.CreatBase(_path, delegate(BaseGenerate bg, object extra){
			UIGrabParkingChooseCar chooseCar = bg.BaseObjectInstance.GetComponent<UIGrabParkingChooseCar>();
			chooseCar.ChooseType = type;
			chooseCar.SelectCarCallback = selectCarFunc;
			chooseCar.Info = carport;
			bg.BaseObjectInstance.transform.localScale = Vector3.one;
		});
	}
	
	/// <summary>
	/// Each car cell calls this. Simple closes at once. Park sends the newbie request while tip
	/// step 10 is current and a normal park request otherwise. Grab sends a snatch request. Any
	/// other type only stores the id.
	/// </summary>
	private void selectCarFinish(int carId)
	{
		_chooseId = carId;
		
		if(_chooseType == GrabParkingChooseCarType.Simple)
		{
			close();
		}
		else if(_chooseType == GrabParkingChooseCarType.Park)
		{
			if(tipGrabPark.CurStep == 10)
			{
				requestNewbieParkCar();
			}
			else
			{
				requestParkCar();
			}
		}
		else if(_chooseType == GrabParkingChooseCarType.Grab)
		{
			requestSnatchCar();
		}
	}
	
	/// <summary>
	/// Reports the chosen id to the caller before the cancel tween plays.
	/// </summary>
	private void close()
	{
		if(_selectCarCallback != null)
		{
			_selectCarCallback(_chooseId);
		}
		tweenCancel.Play(true);
	}
	
	/// <summary>
	/// Runs as the table's reposition callback and clears itself first, so it fills the rows once
	/// per updateCarUI. It needs at least carList.Count children, which updateCarUI creates, and it
	/// also needs a child at index 0.
	/// </summary>
	private void setCarUIData()
	{
		tableMyCar.onReposition = null;
		
		List<GPDataCar> carList = GrabParkingDataManager.Instance.GetCarList();
		
		int i = 0;
		for(; i < carList.Count; i++)
		{
			UICellMyCar_Park cell = tableMyCar.transform.GetChild(i).GetComponent<UICellMyCar_Park>();
			cell.Info = carList[i];
			cell.SelectCarCallback = selectCarFinish;
			
			cell.gameObject.SetActive(true);
		}
		
		for(; i < tableMyCar.transform.childCount; i++)
		{
			tableMyCar.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		// Row 0 is the car that updateCarUI may have swapped forward for the current tip step.
		Transform cell1 = tableMyCar.transform.GetChild(0);
		UIDragScrollView cell1Drag = cell1.GetComponent<UIDragScrollView>();
		
		tipGrabPark.Click(9);
		tipGrabPark.Register(cell1.gameObject, 10);
		
		// Dragging the first row is disabled while step 10 shows and is enabled again when that
		// step finishes.
		tipGrabPark.SetStepStartCallBack(10, ()=>
		{
			if(cell1Drag != null)
			{
				cell1Drag.enabled = false;
			}
		});
		
		tipGrabPark.SetStepFinishCallBack(10, ()=>
		{
			if(cell1Drag != null)
			{
				cell1Drag.enabled = true;
			}
		});

		// At step 10, the step is shown if GetFirstCarParkIndex finds a car. Otherwise step 11 is
		// sent as done, and the tip is also released when GetFirstCarIncomeIndex finds nothing
		// either.
		if(tipGrabPark.CurStep == 10)
		{
			if(GrabParkingCommon.GetFirstCarParkIndex() != -1)
			{
				tipGrabPark.Display(10);
			}
			else if(GrabParkingCommon.GetFirstCarIncomeIndex() != -1)
			{
				tipGrabPark.SendDone(11);
			}
			else
			{
				tipGrabPark.SendDone(11);
				tipGrabPark.OnRelease();
			}
		}
		
		tipGrabPark.Register(null, 11);
		// Clicking the step 11 dialog marks it clicked and resets the bottom widget's toggle.
		tipGrabPark[11].OnDialogClickCalls = ()=>{
			tipGrabPark.Click(11);
			UIBottomWidget.Current.ResetToggle();
		};
		
		if(TipManager.CanGrabParkFocus() && tipGrabPark.CurStep == 10)
		{
			cell1.GetComponent<UICellMyCar_Park>().buttonIncome.gameObject.SetActive(false);
			cell1.GetComponent<UICellMyCar_Park>().buttonDetail.gameObject.SetActive(false);
		}
		
		// At step 12, the income button of row 0 becomes the tip target, provided some car has
		// income.
		if(tipGrabPark.CurStep == 12 && GrabParkingCommon.GetFirstCarIncomeIndex() != -1)
		{
			UIButton incomeBtn = cell1.GetComponent<UICellMyCar_Park>().buttonIncome;
			tipGrabPark.Register(incomeBtn.gameObject, 12);
			tipGrabPark.Display(12);
		}
	}
	
	/// <summary>
	/// First swaps the tip's target car into slot 0 of the list from GetCarList: at step 9 the
	/// first car found by GetFirstCarParkIndex, at step 12 the first car found by
	/// GetFirstCarIncomeIndex. For example, step 9 with index 3 exchanges cars 0 and 3. It then
	/// adds rows until there are at least as many as cars, and leaves the filling to setCarUIData.
	/// </summary>
	private void updateCarUI()
	{
		List<GPDataCar> carList = GrabParkingDataManager.Instance.GetCarList();
		
		int temp0Index = GrabParkingCommon.GetFirstCarParkIndex();
		if(tipGrabPark.CurStep == 9 && temp0Index != -1)
		{
			GPDataCar temp1Data = carList[temp0Index];
			
			carList[temp0Index] = carList[0];
			carList[0] = temp1Data;
		}
		
		int temp2Index = GrabParkingCommon.GetFirstCarIncomeIndex();
		if(tipGrabPark.CurStep == 12 && temp2Index != -1)
		{
			GPDataCar	temp3Data = carList[temp2Index];
			
			carList[temp2Index] = carList[0];
			carList[0] = temp3Data;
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
		updateCarUI();
	}
	
	/// <summary>
	/// Reads the owner and id of the carport, so Info must be set. Step 10 is sent as done when the
	/// request goes out, not when the reply arrives, and only while the current step is 10 or
	/// lower.
	/// </summary>
	private void requestParkCar()
	{
		Loading.ShowForNet();
		
		receiveParkCarRemove();
		GrabParkingAction.Instance.onReceiveParkCar += receiveParkCarOk;
		
		// The chosen car is parked in the carport given to the factory.
		GrabParkingSender.RequestParkCar(_chooseId, _cpInfo.ownerId, _cpInfo.cpId);
		
		if(tipGrabPark.CurStep <= 10)
		{
			tipGrabPark.SendDone(10);
		}
	}
	
	private void receiveParkCarRemove()
	{
		GrabParkingAction.Instance.onReceiveParkCar -= receiveParkCarOk;
	}
	
	private void receiveParkCarOk()
	{
		receiveParkCarRemove();
		
		Loading.DismissSimple();
		close();
	}
	
	private void requestSnatchCar()
	{
		Loading.ShowForNet();
		
		receiveSnatchCarRemove();
		GrabParkingAction.Instance.onReceiveSnatchCarport += receiveSnatchCarOk;
		
		// The owner's friend name is sent along with the owner, the carport and the chosen car.
		GrabParkingSender.RequestSnatchCarport(
			_cpInfo.ownerId, 
			GrabParkingCommon.GetFriendName(_cpInfo.ownerId), 
			_cpInfo.cpId,
			_chooseId
		);
	}
	
	private void receiveSnatchCarRemove()
	{
		GrabParkingAction.Instance.onReceiveSnatchCarport -= receiveSnatchCarOk;
	}
	
	private void receiveSnatchCarOk()
	{
		receiveSnatchCarRemove();
		
		Loading.DismissSimple();
		close();
	}
	
	/// <summary>
	/// Only the car id is sent, so the carport is updated locally when the reply arrives.
	/// </summary>
	private void requestNewbieParkCar()
	{
		Loading.ShowForNet();

		receiveNewbieParkCarRemove();
		GrabParkingAction.Instance.onReceiveNewbieParkCar += receiveNewbieParkCarOk;

		GrabParkingSender.RequestNewbieParkCar(_chooseId);
	}

	private void receiveNewbieParkCarRemove()
	{
		GrabParkingAction.Instance.onReceiveNewbieParkCar -= receiveNewbieParkCarOk;		
	}

	/// <summary>
	/// Copies the carport through Clone, puts the chosen car and the player's id on the copy, and
	/// stores it in the data manager under the same owner and carport id. It then closes and marks
	/// step 10 clicked.
	/// </summary>
	private void receiveNewbieParkCarOk()
	{
		receiveNewbieParkCarRemove();

		Loading.DismissSimple();

		GPDataCarport temp0Data = _cpInfo.Clone();
		temp0Data.carId = _chooseId;
		temp0Data.roleId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
		GrabParkingDataManager.Instance.UpdateCarport(temp0Data.ownerId, temp0Data.cpId, temp0Data);

		close();

		tipGrabPark.Click(10, true);
	}
}
