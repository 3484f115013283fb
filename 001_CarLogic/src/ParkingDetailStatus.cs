/*
 * Parking detail codes derived from GrabParkingShop, 1: Grab, Remove and AddAd are 10, 11 and 12,
 * while Park is (1+1)*10 = 20 and Clean 21.
 */
using UnityEngine;
/// <summary>
/// 抢占泊车详细场地的状态
/// </summary>
public enum ParkingDetailStatus
{
    Grab = (int)GrabParkingSubId.GrabParkingShop * 10, //可抢占的场地,
    Remove = (int)GrabParkingSubId.GrabParkingShop * 10 + 1, //被人抢占了的场地,
    AddAd = (int)GrabParkingSubId.GrabParkingShop * 10 + 2, //被人驻留的广告位,
    Park = ((int)GrabParkingSubId.GrabParkingShop + 1) * 10, //驻留了商铺的场地,
    Clean = ((int)GrabParkingSubId.GrabParkingShop + 1) * 10 + 1, //空闲的场地
}
