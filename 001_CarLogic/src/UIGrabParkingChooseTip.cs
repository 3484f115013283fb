/*
 * Offers two actions for a carport. Park opens the car chooser in Park mode, and this panel closes
 * when the chooser reports a pick. Clean sends a clean request and closes the panel when the reply
 * arrives. The factory loads the prefab and assigns the carport.
 */
using UnityEngine;

public class UIGrabParkingChooseTip : UIBase
{
	public UIPlayTween tweenCancel;
	
	static string _path = "UIPrefabs/GrabParking/GrabParkingChooseTip";
	
	private GPDataCarport _cpInfo;
	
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

	public static void CreateGrabParkingChooseTip(GPDataCarport carport)
	{
		Singleton<ResourcesManager>.Instance.CreatBase(_path, delegate(BaseGenerate bg, object extra){
			UIGrabParkingChooseTip tip = bg.BaseObjectInstance.GetComponent<UIGrabParkingChooseTip>();
			tip.Info = carport;
			bg.BaseObjectInstance.transform.localScale = Vector3.one;
		});
	}
	
	/// <summary>
	/// Drops the clean-reply listener if the panel goes away before the reply.
	/// </summary>
	void OnDestroy()
	{
		receiveCleanCarportRemove();
	}
	
	void close()
	{
		tweenCancel.Play(true);
	}
	
	void selectCar(int carId)
	{
		close();
	}
	
	public void OnClose()
	{
		Destroy(gameObject);
	}
	
	public void OnPark()
	{
		// Because selectCar is passed as the callback, a finished pick in the chooser also plays
		// this panel's tween.
		UIGrabParkingChooseCar.CreateGrabParkingChooseCar(GrabParkingChooseCarType.Park, selectCar, _cpInfo);
	}

	public void OnClean()
	{
		requestCleanCarport();
	}
	
	/// <summary>
	/// Needs Info to be set. Removing before adding keeps a single listener when Clean is pressed
	/// more than once.
	/// </summary>
	void requestCleanCarport()
	{
		Loading.ShowForNet();
		
		receiveCleanCarportRemove();
		GrabParkingAction.Instance.onReceiveCleanCarport += receiveCleanCarportOk;
		
		GrabParkingSender.RequestCleanCarport(_cpInfo.ownerId, _cpInfo.cpId);
	}
	
	void receiveCleanCarportRemove()
	{
		GrabParkingAction.Instance.onReceiveCleanCarport -= receiveCleanCarportOk;
	}
	
	void receiveCleanCarportOk(int income)
	{
		receiveCleanCarportRemove();
		
		Loading.DismissSimple();
		close();
	}
}
