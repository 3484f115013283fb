/*
 * Adapts the item race manager for single-player driving license lessons run entirely on the
 * client. It reads the lap count prepared for the room, creates a
 * DriverLicenseRaceManagerController in initData, and forwards UI load, game start, finish and
 * exit to it. Start requests call OnRevGameStart directly, and the other server sends are left
 * empty.
 */
using CarLogic;
using UnityEngine;
using CarRaceGlobal;
namespace CarRaceLogic
{
    public class DriverLicenseItemRaceManager : DisableSynCtrlItemRaceManager
    {
    
        public DriverLicenseRaceManagerController impl;
    	
    	public DriverLicenseItemRaceManager()
    	    : base()
    	{
    	    _skipCarCheck = true;
            _isUsePlayerCar = false;
    	}
    
    	protected override int MinPlayerCount
    	{
    	    get
    	    {
    	        return 1;
    	    }
    	}
    
    	protected override bool CheckNetDelayOnStart
    	{
    	    get
    	    {
    	        return false;
    	    }
    	}
    
    	protected override void initData()
    	{
    	    base.initData();
    	    // mapLap is written by DriverLicenseData.GoToRace into the same room data before the
    	    // race scene loads.
    	    GameData.TotalLap = Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.mapLap;
    	    impl = new DriverLicenseRaceManagerController();
    	    impl.initData();
    	}
    
    	public override void UILoaded()
    	{
    	    base.UILoaded();
    	    // The controller gets the UI manager and self car only after the UI has loaded.
    	    impl.UILoaded(uiManager, GameData.SelfCar);
    	    uiManager.SetRankGroupActive(false);
    	    uiManager.SetRankGroupActive(false);
    	    uiManager.SetCurrentTime(0);
    	    uiManager.SetLastTime(0);
    	    uiManager.DestroyWinFlag();
    	}
    	
    	public override void OnCarLoadFinish(CarView v)
    	{
    	    base.OnCarLoadFinish(v);
    	    // Each car stops syncing once it starts, matching the empty send methods below.
    	    v.OnStart += () =>
    	    {
    	        v.SyncEnable = false;
    	    };
    	}
    	
    	public override void OnRevGameStart()
    	{
    	    base.OnRevGameStart();
    	    impl.OnRevGameStart();
    	}
    
    	public void ShowFinishFlag()
    	{
    	    impl.ShowFinishFlag();
    	    // Finishing shows the controller's flag and then clamps the self car at the end.
    	    EndClamp(GameData.SelfCar);
    	}
    	
    	public void _ShowFinishFlagForDemo(bool isSucces)
    	{
    	    impl._ShowFinishFlagForDemo(UIManager);
    	}
    
    	public override void OnExitRoom()
    	{
    	    base.OnExitRoom();
    	    impl.OnExitRoom();
    	    // Restores the saved control type, GAES when nothing is saved; Enum.Parse throws if
    	    // the stored text is not a ControlType name.
    	    Singleton<GlobalData>.Instance.GameSettings.controlType = (ControlType)System.Enum.Parse(typeof(ControlType), PlayerPrefs.GetString("configControlType", ControlType.GAES.ToString()));
    	}
    
    	public override void OnReachEnd()
    	{
    	    ShowFinishFlag();
    	}
    
    	public virtual void OnDialogFinish()
    	{
    	
    	}
    	
    	public override void SendStartRequest()
    	{
    	    // Starts the race at once instead of waiting for a server reply.
    	    OnRevGameStart();
    	}
    
    	public override void SendAIReachEnd(int aiPlayerId)
    	{
    	}
    	
    	public override void SendExitRoomnfo()
    	{
    	}
    	
    	public override void SendCheckTimeRequest()
    	{
    	}
    }
}
