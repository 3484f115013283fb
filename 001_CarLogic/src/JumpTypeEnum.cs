/*
 * Jump target kinds; TypeNone is -1, so a default of 0 reads as TypeWeb.
 */
using UnityEngine;

public enum JumpTypeEnum
{
    TypeNone = -1,
    TypeWeb = 0,
    TypeApp = 1,
    TypeScene = 2,
    TypeGlobalBuy = 3,
    TypeShopItem = 4,
}
