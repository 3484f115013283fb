/*
 * Guide flags; Refit is the only one, fixed at 0.
 */
using UnityEngine;

public enum GuideFlags
{
    Refit = 0,
}
