/*
 * Privilege codes matched by explicit value, not position; levelGife 19 and weekGife 20 sit
 * mid-list, and no member takes 8 or 10.
 */
using UnityEngine;

public enum SVIP_PRIVILEGE_TYPE
{
    goldAdd = 1,
    expAdd = 2,
    petEnergyValue = 3,
    freeSigned = 4,
    freeEnter = 5,
    weekGoldLimit = 6,
    levelGife = 19,
    weekGife = 20,
    protectedKicked = 7,
    otherPlus = 9,
    MallofKings = 11,
    exclusiveFreeOfCharge = 12,
    preOrder = 13,
    shopDiscount = 14,
    specialNameColor = 15,
    KingMedal = 16,
    InfoStripBackground = 17,
    specialBackground = 18,
    singlePlay = 21,
    enterRoomPrompt = 22,
    paopaoBG = 23,
    personInfoBG = 24,
    exclusiveBox = 25,
    persinPhoto = 26,
    MatchingAdd = 27,
    horn = 28,
}
