/*
 * Block items run from ItemBlock at 0 to ItemNail at 3, and None is -1.
 */
using UnityEngine;

public enum CopsBlockType
{
    None = -1,
    ItemBlock = 0,
    ItemCar,
    ItemOil,
    ItemNail
}
