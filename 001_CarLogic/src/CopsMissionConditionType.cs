/*
 * Mission conditions, with Lap at 0 and Level at 1.
 */
using UnityEngine;

public enum CopsMissionConditionType
{
    Lap = 0,
    Level,
}
