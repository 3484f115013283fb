/*
 * Room states: HOLDING 0 and PLAYING 1.
 */
using UnityEngine;

public enum RoomStatus
{
	HOLDING = 0,
	PLAYING = 1,
}
