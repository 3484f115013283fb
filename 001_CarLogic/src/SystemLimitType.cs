/*
 * Feature keys numbered in declaration order from Lovers 0 to GlobalRace 30, so inserting a member
 * shifts every later value.
 */
using UnityEngine;
/// <summary>
/// 进入特定功能的等级
/// </summary>
public enum SystemLimitType
{
    Lovers,
    ShopBuy ,
    Chat ,
    R2Car ,
    R3Car ,
    R4Car ,
    GrabPark ,
    Tech ,
    ChampionShip ,
    ChampionBounty ,
    ChampionRelay ,
    ChampionPk ,
    Guild ,
    Presented ,
    PvpShop,
    SeasonRace ,
    FacebookShare,
    MapRace,
    /// <summary>
    /// DriverLicenseD through DriverLicenseS hold the consecutive values 18 to 22.
    /// </summary>
    DriverLicenseD,
    DriverLicenseC,
    DriverLicenseB,
    DriverLicenseA,
    DriverLicenseS,
    GuildCreate ,
    Cupid,
    Pet ,
    Champion,
    MakeFriendPlaza,
    Gangster,
    Chest,
    GlobalRace,//全球排位赛
}
