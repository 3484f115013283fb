/*
 * Currency codes stored as negatives; TCGold aliases GOLD at -1.
 */
using UnityEngine;

public enum MoneyType
{
    None = 0,
    GOLD = -1,
    DIAMOND = -2,
    CASHCOUPON = -12,
    CHAMPION = -15,
    TCGold = GOLD,
}
