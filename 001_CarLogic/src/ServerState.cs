/*
 * Server states; NONE is -1, so a default of 0 reads as FULL.
 */
using UnityEngine;

public enum ServerState
{
    NONE = -1,
    FULL = 0,
    NEW = 1,
    RECOMMEND = 2,
    MAINTENANCE = 3,
    TESTING = 4,
    ELITE = 5,		//精英服
    CUSTOM = 6,	    //批量定制服
}
