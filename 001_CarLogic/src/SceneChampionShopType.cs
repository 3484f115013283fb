/*
 * Champion shop kinds; ChampionShop is 1, so a default of 0 matches none.
 */
using UnityEngine;

public enum SceneChampionShopType
{
    ChampionShop = 1,
}
