/*
 * Fetches a map's best race time from the server into static fields, then compares a finished race
 * time against it to decide whether to show a new-record popup. GetMapBestRaceTime has to finish
 * before CheakNewRecord, or the comparison uses a stale or zero best time. The stored best time is
 * divided by 1000 before it is compared or shown. CheakNeedPopRaceMode restricts the popup to
 * certain mode combinations, and CheakRaceMode is a separate, wider mode check.
 */
using System;
using UnityEngine;

public class MapBestraceTimeTools
{
    private const string strPath = "ResUIPrefabs/RaceScene/NewRecord";

    /// <summary>
    /// Shared by every caller and overwritten by each server reply, so they describe only the most
    /// recently answered map.
    /// </summary>
    public static int _mapId;
    public static int _mapBestRaceTime;		
    
    public static void GetMapBestRaceTime( int mapId,Action CallBack = null )
    {
        var packet = new NetModule.NetPacket();
        packet.SetField( "mapId", mapId );
        
        //请求10:145, 接收10:146
        NetManager.GateWay.Request( packet, 10, 145,
                146,
                p =>
                    {
                        // The id comes from the reply, not from the mapId argument.
                        _mapId = p.GetField<int>( "mapId" );
                        _mapBestRaceTime = p.GetField<int>( "raceTime" );
                        if (CallBack != null)
                        {
                            CallBack();
                        }

                        return true;
                    },
                null );				
    }
    
    /// <summary>
    /// Example: time 62.5 against a stored 63000 gives 62.5 &lt; 63.0, so the popup loads. A stored
    /// 0 means no record yet, so any time counts. Returns true as soon as the load starts, before
    /// the window exists.
    /// </summary>
    public static bool CheakNewRecord(float time, Transform parent = null )
    {        
        RaceMode raceMode   = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.raceMode;
        GameMode gameMode   = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.gameMode;
        RoomMode roomMode   = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.roomMode;

        //只有几种模式才弹出纪录刷新面板
        if (CheakNeedPopRaceMode(raceMode, gameMode, roomMode))
        {
            //pop
            if (time < _mapBestRaceTime / 1000f || _mapBestRaceTime == 0)
            {
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab( strPath, ( obj, extra ) =>
                    {
                        // With no parent the prefab is loaded but never instantiated, although the
                        // method has already returned true.
                        if (parent == null)
                            return;
                        
                        var popObj = GameObject.Instantiate(obj) as GameObject;		                
		                var popUI = popObj.transform.GetComponent<NewRecordPopWindow>();
		                if(parent)
		                    popObj.transform.parent = parent;
		                popObj.transform.localScale = Vector3.one;
                        popObj.transform.localPosition = new Vector3(0,0,-10);
                        // Both values are passed in seconds: the finished time first, then the
                        // previous best.
                        popUI.setTime(time,_mapBestRaceTime / 1000f);
                    });
                return true;	
            }
            return false;            
        }
		return false;
    }

    /// <summary>
    /// 只有几种模式会显示该界面
    /// </summary>
    public static bool CheakNeedPopRaceMode(RaceMode raceMode,GameMode gameMode,RoomMode roomMode)
    {
        // PVP qualifies only for Speed game mode in a Single room. The three listed race modes
        // always qualify, and every other mode never does.
        switch (raceMode)
        {
            case RaceMode.PVP:
            {
                if (gameMode == GameMode.Speed && roomMode == RoomMode.Single)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            case RaceMode.QualifyingRace:
            case RaceMode.ChampionRace:
            case RaceMode.BountyRace:
            {
                return true;
            }

            default:
                return false;
        }
    }
    
    /// <summary>
    /// Accepts more modes than CheakNeedPopRaceMode, including ChampionShip and MapRank.
    /// </summary>
    public static bool CheakRaceMode(RaceMode raceMode)
    {    
        switch (raceMode)
        {
            
            case RaceMode.PVP:              //自由匹配
            case RaceMode.ChampionShip:     //世界赛/排位赛
            case RaceMode.BountyRace:       //赏金赛
            case RaceMode.MapRank:          //地图挑战
            case RaceMode.QualifyingRace:	//正式排位赛
            case RaceMode.ChampionRace:		//锦标赛
            {
                return true;
            }

            default:
                return false;
        }
    }
}
