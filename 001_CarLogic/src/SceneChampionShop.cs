/*
 * Hands the static shopType, which must be set before this scene is entered, along with subId to
 * the UIChampionShop under the scene root.
 */
using UnityEngine;

/// <summary>
/// 冠军赛商店(UIChampionShop)
/// </summary>
public class SceneChampionShop : SceneGame
{
    public static SceneChampionShopType shopType;

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        obj.GetComponentInChildren<UIChampionShop>().OnLoad(shopType, subId);
    }
}
