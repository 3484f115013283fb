/*
 * Message ids for car-change, map-change and newbie-target events, numbered in declaration order
 * from None 0, so inserting a member shifts every later value.
 */
using UnityEngine;

public enum GameMessageConst
{
	None,
    MSG_CarChange_SendCloseWindow,
    MSG_CarChange_CloseWindow,
    MSG_CarChange_SendCarList,
    MSG_CarChange_RecCarList,
    MSG_CarChange_SendChangeDriveCar,

    MSG_MapChange_BuildTable,
    MSG_MapChange_CloseWindow,
    MSG_MapChange_ReflashTable,
    MSG_MapChange_MapChoose,

    MSG_Newbie_TargetEnter,
    MSG_Newbie_TargetExit,
}
