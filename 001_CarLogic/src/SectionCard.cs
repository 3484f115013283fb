/*
 * PVE section cards numbered 1 to 3.
 */
using UnityEngine;

public enum SectionCard
{
    PVE_First = 1,
    PVE_Second = 2,
    PVE_Third = 3,
}
