using UnityEngine;
using System.Collections.Generic;
using CarLogic;

using CarRace;


/// <summary>
/// 对于Sociality协议里面的一些信息进行保存，方便在不同的UI之间传递信息
/// </summary>
public class SocialityData
{
    public int FriendMax;//好友最大数目
    public int FriendNum;//好友数目
    public int BlacklistMax;//黑名单最大数目
    public int BlacklistNum;//黑名单数目
    public int fereId;//给好友送赛车的ID
    public List<int> BlacklistIds = new List<int>();//黑名单列表

    /// <summary>
    /// 获取data
    /// </summary>
    public static SocialityData Data
    {
        // Every caller gets the one SocialityData held by the shared GlobalData instance, so
        // changes made by one screen are seen by others.
        get { return Singleton<CarRaceGlobal.GlobalData>.Instance.SocialityData; }
    }
}
