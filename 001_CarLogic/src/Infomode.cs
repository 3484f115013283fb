/*
 * Info display modes; Default is first, so a default of 0 means Default.
 */
using UnityEngine;

public enum Infomode
{
    Default,
    HaveInfo,
    WithoutInfo
}
