/*
 * Server load levels from FREE 1 to MAINTENANCE 3.
 */
using UnityEngine;

public enum ServerLoad
{
    FREE = 1,
    BUSY = 2,
    MAINTENANCE = 3,
}
