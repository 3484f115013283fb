/*
 * Holds the latest network round-trip delay and a heartbeat-packet flag in one lazily created
 * shared instance; NetStatus reads the delay to pick its signal sprite and label colour.
 */
using UnityEngine;
using CarRaceGlobal;

public class NetStatusData
{
    private static NetStatusData instance = null;
	
	private float timeDelay;
	
	private bool bIsUserHeartPkg = true;
    
    public float TimeDelay
    {
        get { return timeDelay; }
        // A negative delay is stored as 0.
        set { timeDelay = value > 0 ? value : 0; }
    }
    public static NetStatusData Instance
    {
        get 
        {
            if (instance == null)
            {
                instance = new NetStatusData();
                return instance; 
            }
            return instance;
        }
    }
	
	public bool IsUseHeartPack
	{
	    get { return bIsUserHeartPkg; }
		set { bIsUserHeartPkg = value; }
	}
}
