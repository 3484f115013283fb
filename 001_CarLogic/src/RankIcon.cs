/*
 * Rank icon ids: crowns in the 100s, cups in the 200s, ones digit 1 to 4.
 */
using UnityEngine;

public enum RankIcon
{
    GoldCrown = 101,
    SilverCrown = 102,
    BronzeCrown = 103,
    GreyCrown = 104,

    GoldCup = 201,
    SilverCup = 202,
    BronzeCup = 203,
    GreyCup = 204
}
