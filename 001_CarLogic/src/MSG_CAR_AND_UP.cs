/*
 * Item filter choices; DressUp is an alias equal to DRESS, 2.
 */
using UnityEngine;

public enum MSG_CAR_AND_UP
{
    ALL = 0,
    CAR = 1,
    DRESS = 2,
    DressUp = DRESS,
}
