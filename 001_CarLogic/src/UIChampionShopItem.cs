/*
 * Renders one shop row from a ChampionShopItem. UIContent stores the item and sets the state
 * overlays through UIVisable. It then fills in the name, texture, type-specific extras, count or
 * time left, real price, unlock text and discount. The shop screen calls it again after a refused
 * buy, so the row reflects the item's current fields.
 */
using System;
using CarLogic;
using CarRaceGlobal;
using UnityEngine;

public class UIChampionShopItem : MonoBehaviour
{
	public UILabel LblName;
	public TextureTemplateViewCtrl TTVCtrl;

	public UILabel LblCount;
	public UILabel LblTimeLeft;
	public UIEventListener BtnBuy;
	public UIEventListener BtnTxtIcon;

	public UISprite SprCurrencyIcon;
	public UILabel LblPrice;

	public UILabel LblCondition;

	public GameObject GoStateLock;

	public GameObject GoStateSellOut;

	public GameObject GoBlackMask;

	public GameObject ConCharm;
	public GameObject carLevelIcon;
	public UILabel LblConCharm;

	public UILabel LblLimit;

	public GameObject GoDiscount;

	public UILabel LblDiscount;

	private ChampionShop.ChampionShopItem GuildShopItem;

	public void UIContent(ChampionShop.ChampionShopItem itemInfo)
	{
		GuildShopItem = itemInfo;

		UIVisable();

		LblName.text = GuildShopItem.Name;

		TTVCtrl.SetTextureById(GuildShopItem.TemplateId, true);

		var ti = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(GuildShopItem.TemplateId);

		// Rows are reused, so the clothing glamour and the car rank icon are hidden before only
		// the matching item type turns its one back on.
		ConCharm.SetActive(false);
		if(ti.m_mainItemType == (int)ItemMainType.CLOTH) {
			ConCharm.SetActive(true);
			LblConCharm.text = ti.m_baseGlamour.ToString();
		}

		carLevelIcon.gameObject.SetActive(false);
		if(ti.m_mainItemType == (int)ItemMainType.CAR)
		{
			carLevelIcon.gameObject.SetActive(true);

			CarVO carvo = new CarVO(GuildShopItem.TemplateId);
			var levelIconName = GarageViewModel.Instance.GetCarRankIconName(carvo);
			carLevelIcon.GetComponent<UISprite>().spriteName = levelIconName;
		}

		// A positive Time marks a timed item, and the time-left label replaces the count;
		// otherwise Count 3 shows x3.
		LblCount.text = itemInfo.Time > 0 ? string.Empty : ("x" + GuildShopItem.Count);
		LblTimeLeft.text = itemInfo.Time > 0 ? GuildDefine.TimeLeftFormat(itemInfo.Time) : string.Empty;

		// This uses the same rounding as the buy flow, so the price shown matches the price
		// checked and confirmed.
		int priceReal = UIChampionShop.GetShopRealPrice(GuildShopItem.price, GuildShopItem.discount);
		LblPrice.text = priceReal.ToString();
		LblCondition.text = string.Format(GuildShopItem.GetUnLockStr());
		LblDiscount.text = string.Format(UIText.Instance.GetTextValue("Guild_Shop_Discount"), GuildShopItem.discount);

	}

	void UIVisable()
	{
		GuildVO guildInfo = CarRaceGlobal.GlobalData.Instance.PlayerInfo.guildData;

		// A leftCount below 1 means sold out. The stamp sprite depends on whether the player's own
		// quota is used up (ownLimit - ownBuy <= 0).
		bool state = GuildShopItem.leftCount < 1;

		if(state) {
			if(GuildShopItem.ownLimit - GuildShopItem.ownBuy <= 0 )
			{
				GoStateSellOut.GetComponent<UISprite>().spriteName = "Common2_yigoumaitxt_Background_Normal";
			}else {
				GoStateSellOut.GetComponent<UISprite>().spriteName = "Common2_shoutxt_Background_Normal";
			}

			LblLimit.gameObject.SetActive(false);
		}else {
			// A totalLeft of -1 or less means no total cap, so the remaining personal quota is
			// shown instead: ownLimit 5 with ownBuy 2 shows 3.
			if(GuildShopItem.totalLeft > -1) {
				LblLimit.text = UIText.Str("ChampionShopItemLimitTotalCount", GuildShopItem.totalLeft);
			}else {
				LblLimit.text = UIText.Str("ChampionShopItemLimitOwnCount", GuildShopItem.ownLimit - GuildShopItem.ownBuy);
			}
			LblLimit.gameObject.SetActive(true);
		}

		GoStateSellOut.SetActive(state);

		bool isLocked = !GuildShopItem.CheckUnLock();
		// The lock badge appears only on items in stock, while the black mask covers both locked
		// and sold-out rows.
		if(!state) {
			GoStateLock.SetActive(isLocked);
		} else {
			GoStateLock.SetActive(false);
		}
		GoBlackMask.SetActive(isLocked || state);

		// A locked row shows its unlock condition in place of the price and currency icon.
		LblCondition.gameObject.SetActive(isLocked);
		LblPrice.gameObject.SetActive(!isLocked);

		SprCurrencyIcon.spriteName = ShoppingMall_Utils.GetMoneyType(GuildShopItem.priceType);
		SprCurrencyIcon.gameObject.SetActive(!isLocked);

		//折扣，只有小于10（原价）的时候才显示
		GoDiscount.SetActive(GuildShopItem.discount < 10);
	}
}
