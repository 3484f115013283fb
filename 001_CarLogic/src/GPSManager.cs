using System;
using UnityEngine;

/// <summary>
/// Player location for the nearby friend list, as latitude and longitude. No location device is read here,
/// so the kept location is handed back at once.
/// </summary>
public class GPSManager : Singleton<GPSManager>, IInit
{
    public Vector2 Location;

    public void Init()
    {
    }

    public void InitGPSLocation(Action<Vector2> callback)
    {
        if (callback != null)
        {
            callback(Location);
        }
    }
}
