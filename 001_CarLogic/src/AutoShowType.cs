/*
 * Chooses what to show automatically: nothing, the car, the character, or all.
 */
using UnityEngine;

public enum AutoShowType
{
    ShowNone,
    ShowCar,
    ShowCharacter,
    ShowAll,
}
