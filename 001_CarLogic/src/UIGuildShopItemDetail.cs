/*
 * Fills the shop item detail from the item's template. A car fills the car panel from a CarVO
 * built from the template id. Any other item fills the name, the description, a count-or-time line
 * and an icon. Only the matching panel is active.
 */
using UnityEngine;

/// <summary>
/// Detail of a shop item: the car panel (name, rank, stars, description, performance) for cars,
/// the name, description, count or time and icon for other items.
/// </summary>
public class UIGuildShopItemDetail : MonoBehaviour
{
    public GameObject CarItemDetail;
    public GameObject OthersDetail;

    public void UpdateInfo(MallItemVo vo)
    {
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(vo.templateId);
        CarItemDetail.SetActive(info.IsCar);
        OthersDetail.SetActive(!info.IsCar);
        if (info.IsCar)
        {
            // Only car_id is set, and the name, rank icon and stars are read back from this CarVO.
            CarVO carVo = new CarVO { car_id = vo.templateId };
            CarItemDetail.Find<UILabel>("LabelCarName").text = carVo.CarName;
            CarItemDetail.Find<UISprite>("SpriteCarrRankIcon").spriteName = GarageViewModel.Instance.GetCarRankIconName(carVo);
            CarItemDetail.Find<UIStars>("Stars").Count = carVo.starLevel;
            CarItemDetail.Find<UILabel>("ConDes/LabelCarDes").text = info.m_description;
            CarItemDetail.Find<CarPerformanceViewCtrl>("CarDevicePerformances").UpdateAllBasicUI(carVo);
            return;
        }
        OthersDetail.Find<UILabel>("LabelName").text = info.m_itemName;
        OthersDetail.Find<UILabel>("LabelDes").text = info.m_description;
        // A validity time takes precedence over a count: validDate 0 with count 5 shows the count
        // text, and both at 0 leave the label empty.
        OthersDetail.Find<UILabel>("LabelCountOrTime").text = vo.ShopItem_validDate > 0 ? GuildDefine.TimeLeftFormat(vo.ShopItem_validDate)
            : vo.ShopItem_count > 0 ? UIText.Str("数量：{0}", vo.ShopItem_count) : string.Empty;
        OthersDetail.Find<TextureTemplateViewCtrl>("TextureTemplate").SetTextureByPath(Utils.GetIconPath(info.m_pic));
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
