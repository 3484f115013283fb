/*
 * Decoration kinds with explicit values: normal 0, chair 1, bed 2.
 */
using UnityEngine;

public enum HomeDecorationType
{
    Decoration_Normal = 0,
    Decoration_Chair = 1,
    Decoration_Bed = 2,
}
