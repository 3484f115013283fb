/*
 * Hall screen ids with explicit values from Hall 0 to Matches 7.
 */
using UnityEngine;

public enum OrderHallUI
{
    Hall = 0,
    Create = 1,
    Search = 2,
    PvpShop = 3,
    ChangeMode = 4,
    Map = 5,
    Room = 6,
    Matches = 7
}
