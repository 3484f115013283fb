/*
 * Show kinds: receive events count up from 1 to 5, and SuperRingShow jumps to 10.
 */
using UnityEngine;


public enum LoversGlobalShowType
{
    /// <summary>
    /// 未知类型，扩容  
    /// </summary>
    UnKnow = 0,

    ReceiveCourtShip=1,
    ReceiveRingGift,
    ReceiveOwnLover,
    ReceiveBreakUp,
    ReceiveLoverRefuse,

    SuperRingShow=10,
}
