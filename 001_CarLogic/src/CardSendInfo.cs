/*
 * Component that holds one card's settings as integers; each defaults to -1 except the lap count,
 * which starts at 2.
 */
using UnityEngine;

public class CardSendInfo : MonoBehaviour
{
    public int cardStyleID = -1;    //卡片Id
    public int cardID = -1;         //卡片进入
    public int cardMapID = -1;      //卡片地图Id
    public int cardRaceMode = -1;   //卡片比赛模式Id
    public int cardMapLap = 2;      //卡片地图圈数
    public int cardLockState = -1;  //卡片加锁状态
}
