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
    // main item types, as FLUtils.GetMainItemTypeSort names them
    ItemType_carcard = 3,
    ItemType_prop = 4,
    ItemType_emoji = 6,
    ItemType_money = 9,
}
