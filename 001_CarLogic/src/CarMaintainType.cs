/*
 * Maintenance tiers 0 to 3, with None at zero below Normal.
 */
using UnityEngine;

public enum CarMaintainType
{
    None = 0,
    Normal,
    Advanced,
    Diamond,
}
