/*
 * Gamble currency and draw-count choices; NOSET is -1, so a default of 0 reads as COUPON.
 */
using UnityEngine;

public enum GambleCurrencyType
{
    NOSET = -1,
    COUPON,
    DIAMOND,
    /// <summary>
    /// COINS and GOLD both equal COUPON, 0, so they compare equal to it.
    /// </summary>
    COINS = COUPON, GOLD = COUPON,
}
public enum GambleNumberType
{
    ONE,
    TEN,
}
