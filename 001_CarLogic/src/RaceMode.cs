using UnityEngine;

public enum RaceMode
{
	PVP		= 0,
	ChampionShip,   //冠军赛
	PVESpeed,
	PVEItem,
	RelayRace,      //接力赛
    BountyRace,     //追逐赛
    MapRank,        //场地排行
    BossRace,       //BOSS战
    MapRankRecord,  //场地排行记录
    /// <summary>
    /// Jumps to 10, so 9 is unused; later modes continue from 11 to 15.
    /// </summary>
    DriveLisence=10, //竞速证书
    PKRace,          //巅峰欢乐对决
    QualifyingRace,  //排位赛
    CoupleRace,      //情侣赛
    ChampionRace,	 //大赛赛事
    CopsRace,        //警匪追逃
    FriendRace = PVP,
    Practice = PVP,
}
