/*
 * Enums for grab parking: car choice, deal kinds, detail and info tabs, new-message lock states
 * and sub-ids.
 */
using UnityEngine;

public enum GrabParkingChooseCarType
{
    Simple,
    Park,
    Grab,
}

public enum GrabParkingDeal
{
    None = 0,
    Clean = 1,
    Grab = 2,
    Park = 3,
    AddAd = 4,
}

public enum GrabParkingDetailType
{
    Car = 1,
    Carport = 2,
}

public enum GrabParkingInfoType
{
    MyCar = 0,
    MyParking = 1,
    MyAd = 2,
}

public enum GrabParkingNewMsgLock
{
    Unlock = 0,
    NeedLock = 1,
    Lock = 2,
}

public enum GrabParkingSubId
{
    None = 0,
    /// <summary>
    /// ParkingDetailStatus computes its codes from this value, so changing it moves all of them.
    /// </summary>
    GrabParkingShop = 1,
}
