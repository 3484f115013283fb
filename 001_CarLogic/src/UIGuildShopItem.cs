/*
 * Renders one shop row from a GuildShop.Item and the shop-wide discount. UIContent stores the item
 * and then sets the lock, sold-out and discount overlays through UIVisable. It goes on to fill in
 * the icon, the car or dress-up extras, the count or time text, the real price, the unlock
 * condition and the limit text.
 */
using CarRaceGlobal;
using UnityEngine;

public class UIGuildShopItem : MonoBehaviour
{
	public UILabel LblName;

	public TextureTemplateViewCtrl TTVCtrl;

	public UISprite SprCarQuality;

	public GameObject GoGlamour;

	public UILabel LblGlamour;

	public UILabel LblCount;

	public UILabel LblTimeLeft;

	public GameObject SprPemanent;

	public UILabel LblBuyLimit;

	public UIEventListener BtnBuy;

	public UIEventListener BtnTxtIcon;

	public UISprite SprCurrencyIcon;

	public UILabel LblPrice;

	public UILabel LblCondition;

	public GameObject GoStateLock;

	public GameObject GoStateSellOut;

	public GameObject GoBlackMask;

	public GameObject GoDiscount;

	public UILabel LblDiscount;

	/// <summary>
	/// Set by UIContent before UIVisable runs, since UIVisable reads it.
	/// </summary>
	private GuildShop.Item GuildShopItem;

	public void UIContent(int discountAll, GuildShop.Item itemInfo)
	{
		GuildShopItem = itemInfo;
		UIVisable();
		LblName.text = GuildShopItem.Name;
		TTVCtrl.SetTextureById(GuildShopItem.TemplateId);
		ItemTemplateInfo templateItemInfoByTemplateId = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(itemInfo.TemplateId);
		SprCarQuality.gameObject.SetActive(templateItemInfoByTemplateId.IsCar);
		if (templateItemInfoByTemplateId.IsCar)
		{
			CarVO carVO = new CarVO
			{
				car_id = templateItemInfoByTemplateId.m_templateId
			};
			SprCarQuality.spriteName = GarageViewModel.Instance.GetCarRankIconName(carVO);
		}
		GoGlamour.SetActive(templateItemInfoByTemplateId.IsDressUp);
		if (templateItemInfoByTemplateId.IsDressUp)
		{
			LblGlamour.text = templateItemInfoByTemplateId.m_baseGlamour.ToString();
		}
		// Cars and dress-up items with no time left count as permanent, and the count and time
		// labels are then blanked. Otherwise a positive time left shows the time, and a
		// non-positive one shows the count, e.g. "x3".
		bool isPermanent = itemInfo.TimeLeft <= 0 && (templateItemInfoByTemplateId.IsCar || templateItemInfoByTemplateId.IsDressUp);
		SprPemanent.SetActive(isPermanent);
		LblCount.text = ((isPermanent || itemInfo.TimeLeft > 0) ? string.Empty : ("x" + GuildShopItem.Count));
		LblTimeLeft.text = ((isPermanent || itemInfo.TimeLeft <= 0) ? string.Empty : GuildDefine.TimeLeftFormat(itemInfo.TimeLeft));
		int shopRealPrice = GuildDefine.GetShopRealPrice(GuildShopItem.Worth, GuildShopItem.Discount, discountAll);
		LblPrice.text = shopRealPrice.ToString();
		LblCondition.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Need_Condition_Unlock"), GuildShopItem.LevelUnlock);
		// Integer division drops the tenth, so 85 is shown as 8.
		LblDiscount.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Shop_Discount"), GuildShopItem.Discount / 10);
		LblBuyLimit.text = itemInfo.GetLimitStr();
	}

	/// <summary>
	/// Locked means the guild level is below the unlock level. Sold out applies only to a positive
	/// limit that has been reached. Either state shows the black mask, and a locked row shows its
	/// condition in place of the price and currency icon.
	/// </summary>
	private void UIVisable()
	{
		GuildVO guildData = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
		bool isLocked = guildData.guild_level < GuildShopItem.LevelUnlock;
		bool isSoldOut = GuildShopItem.GetBuyLimit() > 0 && !(GuildShopItem.BoughtTimes < GuildShopItem.GetBuyLimit());
		GoStateLock.SetActive(isLocked);
		GoStateSellOut.SetActive(isSoldOut);
		GoBlackMask.SetActive(isLocked || isSoldOut);
		LblCondition.gameObject.SetActive(isLocked);
		LblPrice.gameObject.SetActive(!isLocked);
		SprCurrencyIcon.gameObject.SetActive(!isLocked);
		// The discount badge appears only for an item discount below 100.
		GoDiscount.SetActive(GuildShopItem.Discount < 100);
	}
}
