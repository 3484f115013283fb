/*
 * Parking-game code invokes these callbacks when server results arrive, and a single instance
 * holding them is created on first use. Listeners assign their handlers to its public fields. Init
 * fills the fields it lists with empty delegates, so invoking those needs no null check.
 * ClearActions runs Init again to drop whatever handlers listeners had assigned.
 */
using System.Collections.Generic;

public class GrabParkingAction
{
    private static GrabParkingAction instance = null;

    public static GrabParkingAction Instance
    {
        get
        {
            // The instance is built on first access and Init runs before it is returned, so the
            // first caller already sees the empty delegates.
            if (instance == null)
            {
                instance = new GrabParkingAction();
                instance.Init();
            }
            return instance;
        }
    }

	/// <summary>
	/// Each field holds one handler, so a listener that assigns with = replaces the one before it.
	/// </summary>
	public System.Action<int> onReceiveCarportList;
    public System.Action onReceiveFriendList;
    public System.Action onReceiveCarList;
    public System.Action<List<GPDataDyInfo>> onReceiveCarDynamic;
    public System.Action<List<GPDataDyInfo>> onReceiveCarportDynamic;
    public System.Action onReceiveParkCar;
    public System.Action onReceiveRemoveCar;
    public System.Action onReceiveSnatchCarport;
    public System.Action<int> onReceiveGetCarReward;
    public System.Action<int> onReceiveGetCarportReward;
    public System.Action<int> onReceiveCleanCarport;
    public System.Action onReceiveStickCard;
    public System.Action<List<GPDataAd>> onReceiveCardList;
    public System.Action onReceiveNewbieParkCar;
    public System.Action onReceiveConfig;
    public System.Action<int, int> onReceiveParkNum;
    public System.Action onUpdatePrasie;
	public System.Action onReceiveError;
    private void Init()
    {
		onReceiveCarportList = (id)=>{};
        onReceiveFriendList = () => { };
        onReceiveCarList = () => { };
        onReceiveCarDynamic = (list) => { };
        onReceiveParkCar = () => { }; 
        onReceiveRemoveCar = () => { };
        onReceiveSnatchCarport = () => { };
        onReceiveGetCarReward = (val) => { };
        onReceiveGetCarportReward = (val) => { };
        onReceiveCleanCarport = (val) => { };
        onReceiveStickCard = () => { };
        onReceiveCardList = (list) => { };
        onReceiveNewbieParkCar = () => { };
        onReceiveConfig = () => { };
        // The two ints arrive as (carportParked, carParked), as the placeholder's parameter names
        // show.
        onReceiveParkNum = (carportParked, carParked) => { };
        onUpdatePrasie = () => { };
		onReceiveError = () => { };
    }

    /// <summary>
    /// Restores Init's no-op handlers, detaching every listener that Init's fields held.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }
}
