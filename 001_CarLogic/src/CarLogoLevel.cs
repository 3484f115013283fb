/*
 * Logo levels D to X3 run from 1 to 9, and Achievement is 10.
 */
using UnityEngine;

public enum CarLogoLevel
{
    D = 1,
    C = 2,
    B = 3,
    A = 4,
    S = 5,
    X = 6,
    X1 = 7,
    X2 = 8,
    X3 = 9,
    Achievement = 10,
}
