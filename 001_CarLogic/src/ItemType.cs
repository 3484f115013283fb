using UnityEngine;

public enum ItemType
{
    /// <summary>
    /// Item_None is 0, so an unset field reads as no item.
    /// </summary>
    Item_None = 0,
    Item_Common = 1,
    Item_DressUp = 2,
    Item_Car = 3,
}
