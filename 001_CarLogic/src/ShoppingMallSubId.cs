/*
 * Shop sub-panel ids with explicit, gapped values from Recommend 0 to Fragment 18.
 */
using UnityEngine;

/// <summary>
/// 商城子面板
/// </summary>
public enum ShoppingMallSubId
{
    Recommend = 0,
    Car = 1,    
    Dress = 2,   
    PropsGongneng = 3,  
    Gold = 4,  
    VIPGift = 5,
    Pet = 7,
    CannotBuy = 10,   
    Svip=11,
    Fragment=18,//碎片
}
