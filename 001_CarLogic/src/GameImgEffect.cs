/*
 * Image effect choices; gameNone is first, so a default of 0 means no effect.
 */
using UnityEngine;

public enum GameImgEffect
{
    gameNone,
    gameEffect_finish,
    gameEffect_Unfinish,
    gameEffect_Win,
}
