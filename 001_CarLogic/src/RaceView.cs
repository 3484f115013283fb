/*
 * A Unity component for a race scene that picks a RaceManager from the room's race mode and game
 * mode when it starts. It makes that manager current, then initializes it either immediately or
 * once the current SceneCommonRace finishes loading, depending on SceneCommonRace.UseAbPath. It
 * forwards OnGUI to the manager. On destroy it clears the manager, resets the static IsRacing flag
 * and invokes OnDestroyCallback. The frame rate is set to 60 both on start and on destroy.
 */
using UnityEngine;
using CarLogic;
using CarRaceGlobal;
using CarRaceLogic;
using System;

[AddComponentMenu("CarLogic/RaceView")]
public class RaceView : GameView
{
	
 	/// <summary>
 	/// Set true at the end of Start and false in OnDestroy; static, so it is shared across every
 	/// RaceView.
 	/// </summary>
 	static bool _isRacing = false;
	public static bool IsRacing
	{
		get { return _isRacing; }
	}
	
	/// <summary>
	/// Invoked last in OnDestroy, after the manager has been cleared and IsRacing reset.
	/// </summary>
	public static System.Action OnDestroyCallback;
	public CarRaceLogic.RaceManager Manager;
	
	/// <summary>
	/// Maps raceMode to a manager type. Both PVE modes build a manager from the current card info,
	/// and DriveLisence asks DriverLicenseData for one. Modes without a case fall back on gameMode
	/// and the room's racerole.
	/// </summary>
	static RaceManager CreateRaceManager(RoomHallVo hallVo)
	{
		RaceManager manager = null;
		switch (hallVo.raceMode) {
		case RaceMode.ChampionShip:
			manager = new ChampionShipRaceManager();
			break;
		
		case RaceMode.PVESpeed:
		case RaceMode.PVEItem:
		{
			int styleID = Singleton<GlobalData>.Instance.currentCardInfo.cardStyleID;
			int cardID = Singleton<GlobalData>.Instance.currentCardInfo.cardID;
			// Style and card ids are 1-based; style 1, card 1 reads index 0 of each table.
			ThroughCardInfo Tcinfo = ThroughDefines.StyleInfo[styleID-1].CardInfo[cardID-1];
			manager = ThroughRaceManagerBuilder.BuildRaceManager(Tcinfo);
			break;
		}

		case RaceMode.RelayRace:
			manager = new ChampionRelayRaceManager ();
			break;

		case RaceMode.BountyRace:
			manager = new ChampionBountyRaceManager ();
			break;
			
		case RaceMode.MapRank:
			manager = new RankChallegeRaceManager();
			break;
		case RaceMode.BossRace:
			manager = new BossRaceManager();
			break;
		case RaceMode.MapRankRecord:
			manager = new SpeedRecordRaceManager();
			break;
		case RaceMode.DriveLisence:
			DriverLicenseVo driverLicense=Singleton<GlobalData>.Instance.CurrentDriverLicense;
			manager=DriverLicenseData.GetDriverLicenseRace(driverLicense);
			break;
		case RaceMode.QualifyingRace:
			manager = new SeasonRaceManager();
			break;
		case RaceMode.CoupleRace:
			manager = new CoupleRaceManager();
			break;
		case RaceMode.ChampionRace:
			manager = new ChampionRaceManager();
			break;
		case RaceMode.CopsRace:
			manager=new CopsSpeedRaceManager();
			break;
		
		default:
			// Speed and every game mode other than Item choose the same way: racerole 0 gives
			// SpeedRaceManager, any other value gives OBSystemSpeedRaceManager.
			if (hallVo.gameMode == GameMode.Speed)
				manager = (int)(Singleton<GlobalData>.Instance.RoomDataTmp.racerole) == 0
					? (RaceManager)new SpeedRaceManager()
					: (RaceManager)new OBSystemSpeedRaceManager();
			else if (hallVo.gameMode == GameMode.Item)
				manager = new ItemRaceManager();
			else
				manager = (int)(Singleton<GlobalData>.Instance.RoomDataTmp.racerole) == 0
					? (RaceManager)new SpeedRaceManager()
					: (RaceManager)new OBSystemSpeedRaceManager();
			break;
		}
		return manager;
	}
	
	public override SceneId sceneId
	{
		get { return SceneId.CommonRace; }
	}
	
	public override void Start()
	{
		RoomData roomData = Singleton<GlobalData>.Instance.RoomDataTmp;
		D.Log("##### GameMode "+roomData.roomHallVo.gameMode);
		D.Log("##### RaceMode "+roomData.roomHallVo.raceMode);
        if ( roomData != null)
		{
            Manager = CreateRaceManager(roomData.roomHallVo);
		}

		SceneCommonRace scene = Singleton<SceneManager>.Instance.CurrentScene as SceneCommonRace;
		
		// The manager is made current before Init, whichever initialization path is taken below.
		Manager.SetCurrent();
		
		if (scene != null)
        {
            // With UseAbPath set, Init runs now; otherwise it waits for the scene's OnLoadFinish
            // event.
            if( SceneCommonRace.UseAbPath)
            {
                Manager.Init(this);
            }
            else
            {
    			scene.OnLoadFinish += () => 
    			{
    				Manager.Init(this);
    			};
            }
		}
		else
		{
			// Without a SceneCommonRace, Init is never called, though Start still finishes and
			// marks the race as running.
			D.LogWarning("Error CurrentScene : "+Singleton<SceneManager>.Instance.CurrentScene);
		}

		base.Start();
		_isRacing = true;
		UnityEngine.Application.targetFrameRate = 60;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		// Runs after base.OnDestroy and before IsRacing is cleared and the callback fires.
		Manager.ClearCurrent();
		Manager = null;
		_isRacing = false;
		UnityEngine.Application.targetFrameRate = 60;
		if (OnDestroyCallback != null)
			OnDestroyCallback();
	} 
	
	public void OnGUI()
	{
		// The null check matters because OnDestroy sets Manager to null while OnGUI may still be
		// called.
		if (Manager != null)
		{
			Manager.OnGUI();
		}
	}
}
