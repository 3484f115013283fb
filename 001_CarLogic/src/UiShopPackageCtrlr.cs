using UnityEngine;

/// <summary>
/// Shop package view; eItemType names the item main types it tells apart.
/// </summary>
public class UiShopPackageCtrlr : MonoBehaviour
{
    public enum eItemType
    {
        CAR = ItemMainType.CAR,
        DRESS = ItemMainType.DRESS,
    }
}
