/*
 * Package purchase states from NONE 0 to Purchased 4.
 */
using UnityEngine;

public enum PackageState
{
    NONE = 0,
    New = 1,
    UnPurchase = 2,
    Purchasing = 3,
    Purchased = 4,
}
