/*
 * Item quality tiers valued 0 to 2 in declaration order from Normal.
 */
using UnityEngine;

public enum ItemQuality
{
    Normal,
    Rare,
    Best,
}
