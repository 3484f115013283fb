/*
 * Package platform codes: IO 0, PC 1, AN 2, WB 3.
 */
using UnityEngine;

public enum PackagePlaform
{
    IO = 0, //IOS平台
    PC = 1,
    AN = 2, //统一安卓平台
    WB = 3,
}
