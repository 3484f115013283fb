/*
 * Privilege kinds start at 1, so a default of 0 matches no member.
 */
using UnityEngine;

public enum QqPrivilegesType
{
    Yellow = 1,
    Blue = 2,
}
