/*
 * Runs a fragment shop: a recycled scrolling list of items and a 3D preview of the character, pet
 * or car picked from it. Show resets selection, loads one character model per sex if none is
 * cached, and sizes the wrap table, which then calls OnItemChange to fill each visible row. A row
 * click goes through OnItemClick, which may first open a buy, gift or membership prompt and then
 * hands off by main item type to the dress-up, pet, car or other handler. These handlers load
 * models asynchronously, share the selection indices, cached models and currentGiftType, and
 * schedule UpDateList to redraw the rows. whenDisable destroys the cached models, so the next Show
 * rebuilds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebrisShop : UIBehaviour
{
	public UIWrapTable wrapTable;
	/// <summary>
	/// Rows backing the wrap table. CurIndex and the three selection fields index into it, which is
	/// why Show resets them whenever it replaces this list.
	/// </summary>
	private List<DebrisShopItem> _itemList;
	private UIPetPortableWindow petWnd;
	private GameObject objDetailNewPop;
	public GameObject DetailPoint;
	/// <summary>
	/// Character model now shown in the preview. It is usually one of the playerCg values, and the
	/// dress-up code compares it with the cached model of currentSex to detect a change of sex.
	/// </summary>
	private CharacterGenerate actorBaseGene;
	/// <summary>
	/// Index of the last clicked row, or -1 for none. OnItemChange highlights this row, and
	/// loadSuitCallBack reads it to pick a dress-up animation.
	/// </summary>
	public int CurIndex = -1;
	public PetView petView;
	private BaseGenerate car3DModel;
	/// <summary>
	/// Set in Start, so Instance is null until this component has started.
	/// </summary>
	private static DebrisShop m_instance = null;
	/// <summary>
	/// Kind of model the 3D background shows now: suit, pet, car or none. Handlers compare against
	/// it so that switching kinds releases the previous background reference once, not on every
	/// click.
	/// </summary>
	private ShopGiftItemMainType currentGiftType = ShopGiftItemMainType.TypeNone;
	/// <summary>
	/// Rows whose garments the preview character is wearing. Several can be selected at once,
	/// unlike the single pet and car indices below.
	/// </summary>
	private List<int> selectIndexDressUp = new List<int>();
	/// <summary>
	/// Sex of the preview character. It starts as the player's own, but OnItemClick switches it to
	/// the required sex of a clicked garment.
	/// </summary>
	public int currentSex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
	/// <summary>
	/// Outfit of the preview character as 21 slot paths (0x15). Slot i lines up with slot i of the
	/// default male or female path arrays used by the glamour total.
	/// </summary>
	private string[] clothes = new string[0x15];
	/// <summary>
	/// One preview character per sex key. Models are added by loadSuitCallBack and destroyed only
	/// in whenDisable.
	/// </summary>
	public Dictionary<int, CharacterGenerate> playerCg = new Dictionary<int, CharacterGenerate>();
	/// <summary>
	/// Row index of the previewed pet, or -1 for none.
	/// </summary>
	private int selectIndexPet = -1;
	/// <summary>
	/// Row index of the previewed car, or -1 for none.
	/// </summary>
	private int selectIndexCar = -1;

	public static DebrisShop Instance
	{
		get
		{
			// Logs the missing instance and still returns null, so callers must cope with null
			// before Start has run.
			if (m_instance == null)
			{
				D.Log("ShoppingMallControl is null");
			}
			return m_instance;
		}
	}

	private void Start()
	{
		m_instance = this;
		// Rows are filled only through this callback, so it must be wired before Show updates the
		// table.
		wrapTable.OnItemChange = new Action<int, Transform>(OnItemChange);
	}

	/// <summary>
	/// Opens the shop with a new item list. It clears every selection, hides the detail pop, makes
	/// sure a character model exists for the player's sex, redraws the table and totals the glamour
	/// of the preview outfit. The loading overlay shown first is dismissed at the end.
	/// </summary>
	public void Show(List<DebrisShopItem> itemList)
	{
		Loading.ShowSimple(-1f, true, null);
		this.selectIndexCar = -1;
		this.selectIndexPet = -1;
		this.selectIndexDressUp.Clear();
		this.CurIndex = -1;
		// A blank item with false slides any open detail pop back and sets the car info panel for
		// a non-car item.
		this.ShowDetail(new MallItemVo(), false);
		this.currentSex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
		// A model is built only once per sex. A later Show for the same sex reuses the cached
		// model, and clothes keeps the outfit last put on it.
		if (!this.playerCg.ContainsKey(this.currentSex))
		{
			this.clothes = new string[0x15];
			// This check always passes here, because currentSex was just read from the same field,
			// so the new model starts in the player's own outfit.
			if (this.currentSex == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex)
			{
				Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerClothes.CopyTo(this.clothes, 0);
			}
			this.Load3DModelSuit(this.clothes, this.currentSex);
		}
		this._itemList = itemList;
		this.CurIndex = -1;
		ShoppingMallControl.Instance._objBtnAllBuy.SetActive(false);
		wrapTable.UpdateWrapTable(this._itemList.Count, 0);
		string[] defaultPicPaths;
		// Sex 1 is paired with the male default paths. Any other value uses the female ones.
		if (this.currentSex == 1)
		{
			defaultPicPaths = GlobalDefines.DefaultMalePicPath;
		}
		else
		{
			defaultPicPaths = GlobalDefines.DefaultFemalePicPath;
		}
		// Glamour counts only slots that are set, differ from the default path for that sex and
		// map to a template id of zero or more. For example, two changed slots with base glamour
		// 10 and 25 plus one unmapped path (-1) give 35. The default arrays need at least 21
		// entries.
		int glamour = 0;
		for (int i = 0; i < this.clothes.Length; i++)
		{
			if (!string.IsNullOrEmpty(this.clothes[i]) && (defaultPicPaths[i] != this.clothes[i]))
			{
				int templateIdByPicPath = ShopDataManager.GetInstance().GetTemplateIdByPicPath(this.clothes[i]);
				if (templateIdByPicPath >= 0)
				{
					ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateIdByPicPath);
					int baseGlamour = templateInfo.m_baseGlamour;
					glamour += baseGlamour;
				}
			}
		}
		ShoppingMallControl.Instance.SetLabelGlamour(glamour);
		Loading.DismissSimple();
	}

	/// <summary>
	/// Wrap-table callback that fills a recycled row for _itemList[index]. The same transform can
	/// have held another item, so each label, sprite and button is set or reset on every call. If
	/// the template is missing, only the selection mark and background sprite are updated.
	/// </summary>
	private void OnItemChange(int index, Transform tran)
	{
		DebrisShopItem item = this._itemList[index];
		tran.Find("SpriteDressUp").gameObject.SetActive(false);
		// Type 3 rows are membership-only items. They get their own background, a membership icon
		// and no gift button, and OnItemClick blocks them for non-members.
		tran.Find("cardItemBg/SpriteBgNormal/SpriteBgNormalBottom").GetComponent<UISprite>().spriteName = (item.type == 3) ? "ShopScene_shangpinbg_Background_Normal3" : "ShopScene_shangpinbg_Background_Normal";
		ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.templateId);
		if (itemInfo != null)
		{
			ItemInfo itemView = tran.GetComponent<ItemInfo>();
			// Detail buttons are bound by method name to onBtnDetail. They are cleared first so
			// that a reused row does not pile up handlers.
			Array.ForEach<UIButton>(itemView.btnDtail, delegate (UIButton btn) {
				btn.onClick.Clear();
				this.AddButtonClick(btn, "onBtnDetail", tran, -1);
			});
			itemView.labelDiscountTip.text = null;
			UIButton button = tran.GetComponent<UIButton>();
			// EventDelegate binds by the name "OnItemClick", and its parameter slots map to tran,
			// isFromBuyOrGift and isGift. A row click passes (tran, false), the buy button passes
			// (tran, true) and the gift button passes (tran, true, true). Renaming OnItemClick
			// breaks these bindings silently.
			EventDelegate clickDelegate = new EventDelegate(this, "OnItemClick");
			clickDelegate.parameters[0] = new EventDelegate.Parameter(tran);
			clickDelegate.parameters[1] = new EventDelegate.Parameter(false);
			button.onClick.Clear();
			button.onClick.Add(clickDelegate);
			UIButton buyButton = tran.Find("BuyButton").GetComponent<UIButton>();
			EventDelegate buyDelegate = new EventDelegate(this, "OnItemClick");
			buyDelegate.parameters[0] = new EventDelegate.Parameter(tran);
			buyDelegate.parameters[1] = new EventDelegate.Parameter(true);
			buyButton.onClick.Clear();
			buyButton.onClick.Add(buyDelegate);
			UIButton giftButton = tran.Find("GifeButton").GetComponent<UIButton>();
			EventDelegate giftDelegate = new EventDelegate(this, "OnItemClick");
			giftDelegate.parameters[0] = new EventDelegate.Parameter(tran);
			giftDelegate.parameters[1] = new EventDelegate.Parameter(true);
			giftDelegate.parameters[2] = new EventDelegate.Parameter(true);
			giftButton.onClick.Clear();
			giftButton.onClick.Add(giftDelegate);
			tran.Find("SpriteSvipBuy").gameObject.SetActive(item.type == 3);
			if (item.type == 3)
			{
				tran.Find("SpriteSvipBuy").GetComponent<UISprite>().spriteName = SvipData.svipIcon(1, item.nobleLevel);
			}
			itemView.SetGifeButton((item.canPresent == 1) && (item.type != 3));
			Vector2 printedSize = NGUIText.CalculatePrintedSize(itemInfo.m_itemName);
			// The printed width is scaled by the label's local scale. Names wider than 170 units
			// are cut to their first four characters plus "...".
			float nameWidth = printedSize.x * itemView.labelItemName.transform.localScale.x;
			if (nameWidth > 170f)
			{
				itemView.labelItemName.text = itemInfo.m_itemName.Substring(0, 4) + "...";
			}
			else
			{
				itemView.labelItemName.text = itemInfo.m_itemName;
			}
			UISprite spriteTypeFlag = tran.Find("ItemTypeFlag/SpriteType").GetComponent<UISprite>();
			GameObject accountLimitObj = tran.Find("ContainterAccountLimit").gameObject;
			NGUITools.SetActive(accountLimitObj, false);
			// discount is a percentage where 100 is full price, and the price is rounded up. For
			// example, currency 45 at discount 85 gives 38.25, which is shown as 39. A discount of 0 is
			// no discount.
			itemView.labelPrice.text = (item.discount > 0 ? Mathf.CeilToInt((item.currency * item.discount) / 100f) : item.currency).ToString();
			// Sets the corner flag from the row's mark. See showShopItemStatus.
			this.showShopItemStatus(item.mark, spriteTypeFlag, itemView.spriteTypeFlagTip);
			// The strike-through original price appears only for discounts from 1 to 99. The
			// discount tip is hidden on rows flagged new (1) or hot (5), which already show a
			// corner flag.
			if ((item.discount < 100) && (item.discount > 0))
			{
				if ((item.mark != 1) && (item.mark != 5))
				{
					itemView.DiscountTip.gameObject.SetActive(true);
				}
				else
				{
					itemView.DiscountTip.gameObject.SetActive(false);
				}
				// The tip is the discount divided by 10 followed by a localized suffix, so a
				// discount of 85 shows "8.5".
				itemView.labelDiscountTip.text = (item.discount / 10f).ToString() + Singleton<UIText>.Instance.GetTextValue("折");
				itemView.disCount.gameObject.SetActive(true);
				itemView.transform.Find("DiscountPrice/one/SpriteMoneyType").GetComponent<TextureTemplateViewCtrl>().SetTextureById(item.currencyType, true);
				itemView.strOriPrice.text = item.currency.ToString();
				itemView.strOriOne.transform.FindChild("Sprite").gameObject.SetActive(true);
				itemView.disCount.GetComponent<UISprite>().spriteName = "ShopScene_dazhekoubg_Background_Normal";
			}
			else
			{
				itemView.disCount.gameObject.SetActive(false);
				itemView.DiscountTip.gameObject.SetActive(false);
			}
			// Props-tip types and main type 0 show a quantity such as "x5", unless the item has a
			// validity time. All other types show the time left instead, or a fixed text when
			// ValidDate is 0 or less.
			if (!FLUtils.IsPropsTip(itemInfo.m_mainItemType) && (itemInfo.m_mainItemType != 0))
			{
				tran.Find("LblCount").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				tran.Find("LblCount").GetComponent<UILabel>().text = (item.ValidDate > 0) ? string.Empty : ("x" + item.count);
			}
			if (FLUtils.IsPropsTip(itemInfo.m_mainItemType) || (itemInfo.m_mainItemType == 0))
			{
				tran.Find("LblTime").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				tran.Find("LblTime").GetComponent<UILabel>().text = (item.ValidDate > 0) ? GuildDefine.TimeLeftFormat(item.ValidDate) : UIText.Str("永久", new object[0]);
			}
			UILabel labelLimit = tran.Find("ContainterAccountLimit/LabelAccountLimit").GetComponent<UILabel>();
			labelLimit.text = string.Empty;
			// The limit line shows what is left against the limit. For example, limit 5 with
			// FLUtils.GetLimit returning 2 shows "3/5".
			if (item.limit > 0)
			{
				NGUITools.SetActive(accountLimitObj, true);
				labelLimit.text = Singleton<UIText>.Instance.GetTextValue("Text_Purchase_Limitation") + ":" + (item.limit - FLUtils.GetLimit(item)) + "/" + item.limit;
			}
			else
			{
				NGUITools.SetActive(accountLimitObj, false);
			}
			// A countdown appears only for rows flagged with isCountDown 1 once server UTC seconds
			// pass isCountDownBeginTime. It is measured against endTime.
			if ((item.isCountDown == 1) && (UtilsEx.CulServerUtcTimeSecond() > item.isCountDownBeginTime))
			{
				long amount;
				string countDownText;
				long secondsLeft = item.endTime - UtilsEx.CulServerUtcTimeSecond();
				// 0x15180 is 86400 seconds per day and 0xe10 is 3600 per hour. For example, 200000
				// seconds left gives 2 whole days, and the remainder of 27200 gives 7 hours and 5
				// minutes; the day branch wins, so the text carries "2".
				long hours = (secondsLeft % 0x15180L) / 0xe10L;
				long minutes = ((secondsLeft % 0x15180L) % 0xe10L) / 60L;
				// More than 7 whole days shows a generic limited-time text. At least one day shows
				// days, under a day with at least an hour shows hours, and otherwise minutes are
				// shown.
				if ((secondsLeft / 0x15180L) > 7L)
				{
					countDownText = Singleton<UIText>.Instance.GetTextValue("限时");
				}
				else if ((secondsLeft / 0x15180L) >= 1L)
				{
					amount = secondsLeft / 0x15180L;
					countDownText = Singleton<UIText>.Instance.GetTextValue("距下架") + amount.ToString() + Singleton<UIText>.Instance.GetTextValue("天");
				}
				else if (hours >= 1L)
				{
					countDownText = Singleton<UIText>.Instance.GetTextValue("距下架") + hours.ToString() + Singleton<UIText>.Instance.GetTextValue("小时");
				}
				else
				{
					amount = minutes;
					countDownText = Singleton<UIText>.Instance.GetTextValue("距下架") + amount.ToString() + Singleton<UIText>.Instance.GetTextValue("分钟");
				}
				// When a purchase limit line exists, the countdown is added on a second line under
				// it.
				if (!string.IsNullOrEmpty(labelLimit.text))
				{
					labelLimit.text = string.Format("{0}\n{1}", labelLimit.text, countDownText);
				}
				else
				{
					labelLimit.text = countDownText;
				}
				NGUITools.SetActive(accountLimitObj, true);
			}
			tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(item.templateId, true);
			TextureTemplateViewCtrl ctrl = tran.Find("ConMoneyType/one/SpriteMoneyType").GetComponent<TextureTemplateViewCtrl>();
			ctrl.SetTextureById(item.currencyType, true);
			// The charm badge with base glamour appears only for dress-up items (main type 2).
			itemView.objCharm.SetActive(false);
			if (itemInfo.m_mainItemType == 2)
			{
				itemView.objCharm.SetActive(true);
				UILabel labelCharm = tran.Find("ConCharm/LabelCharm").GetComponent<UILabel>();
				labelCharm.text = itemInfo.m_baseGlamour.ToString();
			}
			itemView.objCharm.SetActive(false);
			if (itemInfo.m_mainItemType == 2)
			{
				itemView.objCharm.SetActive(true);
				UILabel labelCharmAgain = tran.Find("ConCharm/LabelCharm").GetComponent<UILabel>();
				labelCharmAgain.text = itemInfo.m_baseGlamour.ToString();
			}
			itemView.carLevelIcon.gameObject.SetActive(false);
			// Cars (main type 1) show a rank icon built from a CarVO of the template id.
			if (itemInfo.m_mainItemType == 1)
			{
				itemView.carLevelIcon.gameObject.SetActive(true);
				CarVO car = new CarVO(item.templateId);
				string carRankIconName = GarageViewModel.Instance.GetCarRankIconName(car);
				itemView.carLevelIcon.spriteName = carRankIconName;
			}
			// The selection mark means worn garments for dress-up, or the single previewed pet or
			// car row for those types.
			bool isSelected = false;
			if (itemInfo.m_mainItemType == 2)
			{
				isSelected = this.selectIndexDressUp.Contains(index);
			}
			else if (itemInfo.m_mainItemType == 7)
			{
				isSelected = index == this.selectIndexPet;
			}
			else if (itemInfo.m_mainItemType == 1)
			{
				isSelected = index == this.selectIndexCar;
			}
			tran.Find("SpriteDressUp").gameObject.SetActive(isSelected);
			// Only the clicked row keeps its highlight. Other rows also hide the dress and other
			// buttons, which OnItemClick turns on for the clicked row alone.
			if (index == this.CurIndex)
			{
				tran.GetComponent<ItemInfo>().curBg.SetActive(true);
			}
			else
			{
				tran.GetComponent<ItemInfo>().btnOther.SetActive(false);
				tran.GetComponent<ItemInfo>().btnDress.SetActive(false);
				tran.GetComponent<ItemInfo>().curBg.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sets the corner flag for a shop mark. Mark 1 and mark 5 each show their own sprite, resized
	/// with MakePixelPerfect, and any other mark from 0 to 6 hides the flag. Marks outside 0..6
	/// return early and leave the flag as the recycled row had it. With a null flag the method
	/// returns before hiding the tip label.
	/// </summary>
	private void showShopItemStatus(int nStatus, UISprite spriteTypeFlag, UILabel spriteTypeFlagTip)
	{
		if (null == spriteTypeFlag)
		{
			return;
		}
		spriteTypeFlagTip.gameObject.SetActive(false);
		if ((nStatus > 6) || (nStatus < 0))
		{
			return;
		}
		string flagSpriteName = string.Empty;
		spriteTypeFlag.gameObject.SetActive(true);
		switch (nStatus)
		{
		case 1:
			flagSpriteName = "ShopScene_newico_Background_Normal";
			spriteTypeFlag.spriteName = flagSpriteName;
			spriteTypeFlag.MakePixelPerfect();
			return;

		case 5:
			flagSpriteName = "ShopScene_rejiaobiao_Background_Normal";
			spriteTypeFlag.spriteName = flagSpriteName;
			spriteTypeFlag.MakePixelPerfect();
			return;
		}
		spriteTypeFlag.gameObject.SetActive(false);
	}

	/// <summary>
	/// Handles a row click and the buy and gift buttons. It records the clicked index, optionally
	/// opens a purchase or gift flow, and then always updates the preview by main item type. The
	/// prompts do not block, so the preview changes while a dialog is open. A missing template logs
	/// an error, dismisses the overlay and stops.
	/// </summary>
	public void OnItemClick(Transform tran, bool isFromBuyOrGift, bool isGift)
	{
		Loading.ShowSimple(-1f, true, null);
		int indexOfItem = wrapTable.GetIndexOfItem(tran);
		this.CurIndex = indexOfItem;
		DebrisShopItem item = this._itemList[indexOfItem];
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.templateId);
		if (info == null)
		{
			D.LogError(("======== ItemTemplateInfo is null, id = " + item.templateId));
			Loading.DismissSimple();
		}
		else
		{
			if (isFromBuyOrGift)
			{
				string priceText = (item.discount > 0 ? Mathf.CeilToInt((item.currency * item.discount) / 100f) : item.currency).ToString();
				priceText = priceText + UIText.Str("个", new object[0]);
				// Non-members clicking a membership-only item get a message box. Its first button
				// (event 0) opens the recharge scene, and no purchase request is sent.
				if ((item.type == 3) && !Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.isSvip())
				{
					MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("您选择的商品为王爵专属物品，您不是王爵成员，暂时无法购买和赠送"), new object[0]), Singleton<UIText>.Instance.GetTextValue("开通王爵"), delegate (MsgBoxEvent callback) {
						if (callback == 0)
						{
							Singleton<SceneManager>.Instance.AutoPush(SceneId.Recharge, 6, false);
						}
					});
				}
				else if (isGift)
				{
					// Gift flow: the gift window, then the quantity box. A count of 0 or less
					// shows a toast. Otherwise a present request goes out with the recipient and
					// words held by MsgBoxGiveGift.Instance.
					MsgBoxGiveGift.createGiveGiftWindow(ShoppingMallControl.Instance.transform, true, info.m_itemName, delegate {
						MsgBoxBuyBatch.LoadPrefab(item, null, (id, count, money) => {
							if (count <= 0)
							{
								Toast.MakeText("数量不能为0", 2f, ToastMark.correct);
							}
							else
							{
								List<int> itemIds = new List<int>();
								itemIds.Add(item.ItemId);
								List<int> itemCount = new List<int>();
								itemCount.Add(count);
								// The reply handler is installed before the request is sent, so
								// the server reply refreshes the fragment count and redraws the
								// list.
								ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift = delegate {
									UITopWidget.Current.UpdateFragmentCount();
									Loading.ShowSimple(-1f, true, null);
									this.UpDateList();
								};
								ShoppingMallSend.OnDebrisshopPresent(MsgBoxGiveGift.Instance.ToPlayerId, MsgBoxGiveGift.Instance.ToPlayerServerId, itemIds, itemCount, MsgBoxGiveGift.Instance.ToGiveWords);
							}
						});
					});
				}
				else
				{
					// The buy flow is wrapped in temp so that it can run at once or only after the
					// player confirms below.
					Action temp = delegate {
						MsgBoxBuyBatch.LoadPrefab(item, null, (id, count, money) => {
							if (count <= 0)
							{
								Toast.MakeText("数量不能为0", 2f, ToastMark.correct);
							}
							else
							{
								List<int> itemIds = new List<int>();
								itemIds.Add(item.ItemId);
								List<int> itemCount = new List<int>();
								itemCount.Add(count);
								ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift = delegate {
									UITopWidget.Current.UpdateFragmentCount();
									Loading.ShowSimple(-1f, true, null);
									this.UpDateList();
								};
								ShoppingMallSend.OnDebrisshopBuy(itemIds, itemCount);
							}
						});
					};
					MallItemVo shamMallItemVo = this.GetShamMallItemVo(item, info);
					// Owning a permanent copy of the same item asks for confirmation first, and
					// only event 0 continues the purchase.
					if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.HasForeverItem(shamMallItemVo))
					{
						MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("您已拥有永久的相同物品，是否继续购买"), MsgBoxType.OK_CANCEL, delegate (MsgBoxEvent e) {
							if (e == 0)
							{
								temp();
							}
						});
					}
					else
					{
						temp();
					}
				}
			}
			if (info.m_mainItemType == 2)
			{
				D.Log("======== dressUp");
				// A garment's required sex of 0 fits both sexes. Otherwise the preview switches to
				// that sex, so OnDressUpClick looks up or builds the model for it.
				if ((info.m_needSex != 0) && (info.m_needSex != this.currentSex))
				{
					this.currentSex = info.m_needSex;
				}
				this.OnDressUpClick(indexOfItem, info);
			}
			else if (info.m_mainItemType == 7)
			{
				D.Log("======== pet");
				this.OnPetClick(indexOfItem, info);
			}
			else if (info.m_mainItemType == 1)
			{
				D.Log("======== car");
				this.OnCarClick(indexOfItem, info);
			}
			else
			{
				D.Log("======== other");
				// Other types reset the preview kind to none, so the next suit, pet or car click
				// releases the background reference again.
				this.currentGiftType = ShopGiftItemMainType.TypeNone;
				this.OnOtherClick(indexOfItem, info);
			}
			MallItemVo itemToPreview = this.GetShamMallItemVo(item, info);
			int mainItemType = info.m_mainItemType;
			bool showGift = false;
			// For a plain row click, ShopGiftViewCtrl may take over with its own view. It receives
			// three callbacks: one hides the cached characters and destroys the car model, one
			// sends a buy request and one sends a present request after the gift window. Its
			// result picks the layout below.
			if (!isFromBuyOrGift)
			{
				showGift = ShopGiftViewCtrl.ShowDebrisShop(itemToPreview.templateId, itemToPreview, item,
					delegate
					{
						using (Dictionary<int, CharacterGenerate>.Enumerator enumerator = this.playerCg.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								enumerator.Current.Value.BaseObjectInstance.SetActive(false);
							}
						}
						if (this.car3DModel != null)
						{
							if (this.car3DModel.BaseObjectInstance != null)
							{
								this.car3DModel.BaseObjectInstance.SetActive(false);
								UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
								this.car3DModel.OnDestory(0f);
							}
							this.car3DModel = null;
						}
					}, delegate
					{
						MsgBoxBuyBatch.LoadPrefab(item, null, (id, count, money) => {
							List<int> itemIds = new List<int>();
							itemIds.Add(item.ItemId);
							List<int> itemCount = new List<int>();
							itemCount.Add(0);
							ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift = delegate {
								UITopWidget.Current.UpdateFragmentCount();
								Loading.ShowSimple(-1f, true, null);
								this.UpDateList();
							};
							ShoppingMallSend.OnDebrisshopBuy(itemIds, itemCount);
						});
					}, delegate
					{
						// Items with canPresent 0 only show a toast and open no gift window.
						if (item.canPresent == 0)
						{
							Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("此商品无法赠送"), 2f, ToastMark.correct);
						}
						else
						{
							int price = Mathf.CeilToInt((float)(item.currency * item.discount) / 100f);
							MsgBoxGiveGift.createGiveGiftWindow(ShoppingMallControl.Instance.transform, true, info.m_itemName, delegate
							{
								MsgBoxBuyBatch.LoadPrefab(item, null, (id, count, money) => {
									List<int> itemIds = new List<int>();
									itemIds.Add(item.ItemId);
									List<int> itemCount = new List<int>();
									itemCount.Add(0);
									ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift = delegate {
										UITopWidget.Current.UpdateFragmentCount();
										Loading.ShowSimple(-1f, true, null);
										this.UpDateList();
									};
									ShoppingMallSend.OnDebrisshopPresent(MsgBoxGiveGift.Instance.ToPlayerId, MsgBoxGiveGift.Instance.ToPlayerServerId, itemIds, itemCount, MsgBoxGiveGift.Instance.ToGiveWords);
								});
							});
						}
					}, ShoppingMallControl.Instance.transform);
			}
			// When the gift view is shown, the pet cache is cleared, the detail pop is hidden and
			// a shown car is hidden while the background returns to the player scene.
			if (showGift)
			{
				ShoppingMallControl.Instance.CleanPetCache(false);
				this.ShowDetail(itemToPreview, false);
				if ((this.car3DModel != null) && (this.car3DModel.BaseObjectInstance != null))
				{
					this.car3DModel.BaseObjectInstance.SetActive(false);
					UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
					UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, null);
				}
			}
			else
			{
				bool showOther = false;
				// Cars, garments and pets close the detail pop and let the 3D preview speak.
				// showOther then offers the other-action button for cars and pets.
				if ((mainItemType == 1) || (mainItemType == 2) || (mainItemType == 7))
				{
					this.ShowDetail(itemToPreview, false);
					showOther = true;
				}
				// Garments other than subtype 10 get the dress button on the clicked row. The
				// all-buy button stays hidden either way.
				if ((mainItemType == 2) && (itemToPreview.Template_subItemType != 10))
				{
					if (itemToPreview.Catalog_isExist || itemToPreview.Catalog_isHide)
					{
						ShoppingMallControl.Instance._objBtnAllBuy.SetActive(false);
					}
					else
					{
						ShoppingMallControl.Instance._objBtnAllBuy.SetActive(false);
					}
					tran.GetComponent<ItemInfo>().btnDress.SetActive(true);
				}
				else
				{
					ShoppingMallControl.Instance._objBtnAllBuy.SetActive(false);
					tran.GetComponent<ItemInfo>().btnDress.SetActive(false);
				}
				if (((tran.GetComponent<ItemInfo>().btnOther != null) && showOther) && (mainItemType != 2))
				{
					tran.GetComponent<ItemInfo>().btnOther.SetActive(true);
				}
				else
				{
					tran.GetComponent<ItemInfo>().btnOther.SetActive(false);
				}
				// Props-tip types and garments of subtype 10 open the detail pop right away.
				if (FLUtils.IsPropsTip(mainItemType) || ((mainItemType == 2) && (itemToPreview.Template_subItemType == 10)))
				{
					this.ShowDetail(itemToPreview, true);
				}
			}
			Loading.DismissSimple();
		}
	}

	/// <summary>
	/// Opens or closes item details. Pets open the portable pet window, kept in petWnd so
	/// VisbaleCallBack can release it. Other items use one detail pop: it is created under
	/// DetailPoint on first use, then later opens replay its tween forward, and closing plays it in
	/// reverse. With bShowDetail true, CurMallItemVo must not be null because its type is read
	/// before any null check.
	/// </summary>
	public void ShowDetail(MallItemVo CurMallItemVo, bool bShowDetail)
	{
		if (bShowDetail)
		{
			if (CurMallItemVo.Template_mainItemType == 7)
			{
				int petId = CurMallItemVo.templateId;
				PetData thePetData = Singleton<CarRaceGlobal.GlobalData>.Instance.ThePetData;
				thePetData.ShowPortablePetWindow(petId, delegate (UIPetPortableWindow wnd) {
					this.petWnd = wnd;
				});
			}
			else
			{
				if (this.objDetailNewPop)
				{
					UITweener tween2 = this.objDetailNewPop.transform.GetChild(0).GetComponent<TweenPosition>();
					tween2.PlayForward();
				}
				else
				{
					this.objDetailNewPop = UnityEngine.Object.Instantiate<GameObject>(MallTableControl.DetailNewPop);
					this.objDetailNewPop.transform.parent = this.DetailPoint.transform;
				}
				// The pop is reset to local position (1, 1, 1), unit scale and no rotation on each
				// open.
				this.objDetailNewPop.transform.localPosition = Vector3.one;
				this.objDetailNewPop.transform.localScale = Vector3.one;
				this.objDetailNewPop.transform.localRotation = Quaternion.identity;
				MallItemDetail itemDetail = this.objDetailNewPop.transform.GetComponent<MallItemDetail>();
				itemDetail.UpdateInfo(CurMallItemVo, 1);
				// An open car detail hides the car info panel, and closing with a car item shows
				// it again.
				if ((CurMallItemVo != null) && (CurMallItemVo.Template_mainItemType == 1))
				{
					ShoppingMallControl.Instance.SetCarInfoVisible(false);
				}
			}
		}
		else
		{
			if (this.objDetailNewPop)
			{
				UITweener tween = this.objDetailNewPop.transform.GetChild(0).GetComponent<TweenPosition>();
				tween.PlayReverse();
			}
			if ((CurMallItemVo != null) && (CurMallItemVo.Template_mainItemType == 1))
			{
				ShoppingMallControl.Instance.SetCarInfoVisible(true);
			}
			else
			{
				ShoppingMallControl.Instance.SetCarInfoVisible(false);
			}
		}
	}

	/// <summary>
	/// Puts a garment on the preview character of currentSex, or takes it off when it is already
	/// worn. With no cached model for that sex, it builds a fresh outfit and loads a model.
	/// Otherwise it changes the cloth on the cached model and updates the worn selection. A redraw
	/// is scheduled at the end either way.
	/// </summary>
	private void OnDressUpClick(int index, ItemTemplateInfo itemInfo)
	{
		Loading.ShowSimple(-1f, true, null);
		CharacterGenerate specialCG = null;
		if (this.playerCg.ContainsKey(this.currentSex))
		{
			specialCG = this.playerCg[this.currentSex];
		}
		// temp holds the real work so that it can run at once or after the old model's clothes are
		// reset below.
		Action temp = delegate
		{
			if (specialCG == null)
			{
				if (this.actorBaseGene != null)
				{
					this.actorBaseGene.BaseObjectInstance.SetActive(false);
				}
				// On a first load, the clicked row is marked worn. The outfit starts from the
				// player's clothes only when currentSex is the player's own sex, and from an empty
				// 21-slot array otherwise.
				this.selectIndexDressUp.Add(index);
				this.clothes = new string[0x15];
				if (this.currentSex == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex)
				{
					Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerClothes.CopyTo(this.clothes, 0);
				}
				ChangeClothesLogic.ChangeClothes((SexType)this.currentSex, new string[] { itemInfo.m_pic }, ref this.clothes);
				this.Load3DModelSuit(this.clothes, this.currentSex);
				this.setRightDisplay(itemInfo);
			}
			else
			{
				if ((this.actorBaseGene != null) && (this.actorBaseGene != specialCG))
				{
					this.actorBaseGene.BaseObjectInstance.SetActive(false);
				}
				// The car background reference is released only when coming from a kind other than
				// suit or pet. After that the preview kind is suit.
				if ((this.currentGiftType != ShopGiftItemMainType.TypeSuit) && (this.currentGiftType != ShopGiftItemMainType.TypePet))
				{
					UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
					this.currentGiftType = ShopGiftItemMainType.TypeSuit;
				}
				this.actorBaseGene = specialCG;
				specialCG.BaseObjectInstance.SetActive(true);
				UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, specialCG);
				Loading.ShowSimple(-1f, true, null);
				D.Log("================= " + itemInfo.m_pic);
				Action<object> OnFinish = obj =>
				{
					// After the cloth change finishes, the model's clothes are copied back into
					// clothes, so the glamour total in setRightDisplay reflects the new outfit.
					specialCG.ClothesPath.CopyTo(this.clothes, 0);
					this.setRightDisplay(itemInfo);
					AnimationPlayer animationPlayerMall = specialCG.BaseObjectInstance.GetComponent<AnimationPlayer>();
					if (animationPlayerMall != null)
					{
						ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(itemInfo.m_templateId);
						animationPlayerMall.PlayDressUpAnimationRandom((DressUpType)info.m_subItemType);
					}
					this.SetOldModelsDressUp(false, false);
					Loading.DismissSimple();
				};
				// isSelected is passed to ChangeCloth so that clicking a worn garment takes it
				// off. The selection list is then updated the same way: remove when worn,
				// otherwise drop conflicting garments and add this row.
				bool isSelected = this.selectIndexDressUp.Contains(index);
				Singleton<ResourcesManager>.Instance.ChangeCloth(itemInfo.m_pic, specialCG, OnFinish, null, false, isSelected);
				if (isSelected)
				{
					this.selectIndexDressUp.Remove(index);
				}
				else
				{
					this.UpdateSelectIndexWhenChangeClothes(itemInfo);
					this.selectIndexDressUp.Add(index);
				}
			}
			Loading.DismissSimple();
			Loading.ShowSimple(-1f, true, null);
			// Invoke calls UpDateList by name after 0.01 seconds, once the selection is updated.
			// UpDateList dismisses the overlay shown just before.
			base.Invoke("UpDateList", 0.01f);
		};
		// Switching away from another model (for example after a change of sex) hides it and
		// clears the worn selection. It resets that model to the defaults of the sex opposite
		// currentSex, and temp is handed to ResetClothes rather than run here.
		if ((actorBaseGene != null) && (actorBaseGene != specialCG))
		{
			actorBaseGene.BaseObjectInstance.SetActive(false);
			selectIndexDressUp.Clear();

			SexType sex = (currentSex == 1) ? SexType.ST_FEMALE : SexType.ST_MALE;
			string[] paths = new string[21];
			ChangeClothesLogic.SetupDefaultClothes(sex, ref paths);
			actorBaseGene.BaseObjectInstance.GetComponent<ActorView>().ResetClothes(paths, false, temp);
		}
		else
		{
			temp();
		}
	}

	/// <summary>
	/// Asks ResourcesManager to build a character wearing clothes for the given sex.
	/// loadSuitCallBack handles the result, and it casts the object argument to int as the playerCg
	/// key.
	/// </summary>
	private void Load3DModelSuit(string[] clothes, int sex)
	{
		Loading.ShowSimple(8f, true, delegate ()
		{
		});
		Singleton<ResourcesManager>.Instance.Character(clothes, new Action<CharacterGenerate ,object>(this.loadSuitCallBack), sex, false, false);
	}

	/// <summary>
	/// Finishes loading a preview character. It ensures an AnimationPlayer is attached, makes the
	/// model current, and switches the background to the player scene. The car reference is
	/// released once if another kind was shown. It plays the mall animation group plus a dress-up
	/// animation for CurIndex, hides the shop's own player model, sets the PlayerModel layer and
	/// caches the model in playerCg.
	/// </summary>
	private void loadSuitCallBack(CharacterGenerate cg ,object o)
	{
		if(cg.BaseObjectInstance.GetComponent<AnimationPlayer>()==null)
			cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
		this.actorBaseGene = cg;
		if ((cg != null) && (cg.BaseObjectInstance != null))
		{
			if ((this.currentGiftType != ShopGiftItemMainType.TypeSuit) && (this.currentGiftType != ShopGiftItemMainType.TypePet))
			{
				UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
				this.currentGiftType = ShopGiftItemMainType.TypeSuit;
			}
			UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
			AnimationPlayer animationPlayerMall = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
			if (animationPlayerMall != null)
			{
				animationPlayerMall.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene, false);
				// CurIndex is -1 after Show, so the dress-up animation plays only after a row was
				// clicked.
				if ((this.CurIndex >= 0) && (this.CurIndex <= (this._itemList.Count - 1)))
				{
					ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(this._itemList[this.CurIndex].templateId);
					animationPlayerMall.PlayDressUpAnimationRandom((DressUpType)info.m_subItemType);
				}
			}
		}
		this.SetOldModelsDressUp(false, false);
		AnimationPlayer animationPlayer = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
		GameObjectTools.SetLayer(cg.BaseObjectInstance, LayerMask.NameToLayer("PlayerModel"), true);
		if (animationPlayer == null)
		{
			animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene, false);
			animationPlayer.PlayAnimationOnce(null);
		}
		int key = (int)o;
		// If a model for currentSex is already cached, it is destroyed and replaced. Otherwise the
		// new model is added under the key from the load request.
		if (this.playerCg.ContainsKey(this.currentSex))
		{
			D.LogError("=============== should not happy");
			this.playerCg[this.currentSex].OnDestory(0f);
			this.playerCg[this.currentSex] = cg;
		}
		else
		{
			this.playerCg.Add(key, cg);
		}
		Loading.DismissSimple();
	}

	/// <summary>
	/// Shows or hides the player model owned by ShoppingMallControl, or the cached personal model
	/// fetched by callback when the control has none. isReset also puts that model back into the
	/// player background. Every call in this class passes false, false, so here it only hides that
	/// model.
	/// </summary>
	private void SetOldModelsDressUp(bool isShow, bool isReset = false)
	{
		if ((ShoppingMallControl.Instance.actorBaseGene != null) && (ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance != null))
		{
			ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance.SetActive(isShow);
			if (isReset)
			{
				UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, ShoppingMallControl.Instance.actorBaseGene);
			}
		}
		else
		{
			PersonalShowCache.Instance.GetCurPlayerModel(delegate (CharacterGenerate cg)
			{
				cg.BaseObjectInstance.SetActive(isShow);
				if (isReset)
				{
					UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
				}
			});
		}
	}

	/// <summary>
	/// Removes worn garments that occupy the slot of itemInfo before it is added. Lower and upper
	/// garments conflict with full outfits, and a full outfit conflicts with all three subtypes.
	/// For example, choosing a top removes worn tops and full outfits but keeps a worn bottom.
	/// Indices are collected first and removed in a second pass, so the list is not changed while
	/// it is scanned.
	/// </summary>
	private void UpdateSelectIndexWhenChangeClothes(ItemTemplateInfo itemInfo)
	{
		List<int> subTypes = new List<int>();
		if (itemInfo.m_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow])
		{
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow]);
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes]);
		}
		else if (itemInfo.m_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp])
		{
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp]);
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes]);
		}
		else if (itemInfo.m_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes])
		{
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow]);
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp]);
			subTypes.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes]);
		}
		else
		{
			subTypes.Add(itemInfo.m_subItemType);
		}
		List<int> indexesToRemove = new List<int>();
		for (int i = 0; i < this.selectIndexDressUp.Count; i++)
		{
			int itemIndex = this.selectIndexDressUp[i];
			// The stored indices must still refer to the current _itemList, which Show ensures by
			// clearing the selection.
			int templateId = this._itemList[itemIndex].templateId;
			ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateId);
			if ((info.m_mainItemType == 2) && subTypes.Contains(info.m_subItemType))
			{
				indexesToRemove.Add(itemIndex);
			}
		}
		for (int j = 0; j < indexesToRemove.Count; j++)
		{
			this.selectIndexDressUp.Remove(indexesToRemove[j]);
		}
	}

	/// <summary>
	/// Previews a pet beside the character. Clicking the same pet again while the pet preview is
	/// shown releases it and restores the shop's cached pet view. Any other click loads the pet if
	/// a pet config exists for the template and does nothing otherwise. A failed load only resets
	/// the pet index.
	/// </summary>
	private void OnPetClick(int index, ItemTemplateInfo itemInfo)
	{
		if ((index == this.selectIndexPet) && (this.currentGiftType == ShopGiftItemMainType.TypePet))
		{
			if (this.petView != null)
			{
				this.petView.Release();
				this.selectIndexPet = -1;
				Loading.ShowSimple(-1f, true, null);
				base.Invoke("UpDateList", 0.01f);
			}
			if (ShoppingMallControl.Instance._changeCarPetViewCache != null)
			{
				ShoppingMallControl.Instance._changeCarPetViewCache.gameObject.SetActive(true);
			}
		}
		else
		{
			// Before loading, the car background reference is released and the player background
			// shows actorBaseGene, which may be null.
			UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
			UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, this.actorBaseGene);
			int templateId = itemInfo.m_templateId;
			if (PetData.GetCfgPet(templateId) != null)
			{
				Loading.ShowSimple(8f, true, delegate ()
				{
				});
				Singleton<ResourcesManager>.Instance.Pet(templateId, PetPerformer.PerformPlace.MallScene, delegate (PetView view, object obj)
				{
					Loading.DismissSimple();
					if (view == null)
					{
						D.LogError("======= Pet load fail! ");
						this.selectIndexPet = -1;
					}
					else
					{
						if (ShoppingMallControl.Instance._changeCarPetViewCache != null)
						{
							ShoppingMallControl.Instance._changeCarPetViewCache.gameObject.SetActive(false);
						}
						// The previous pet view is released only after the new one loads, so a
						// failed load keeps the old pet on screen.
						if (this.petView != null)
						{
							this.petView.Release();
						}
						this.selectIndexPet = index;
						this.petView = view;
						Action<Transform> action = delegate (Transform tran)
						{
							// A pet shown beside a suit leaves the preview kind as suit. Otherwise
							// it becomes pet.
							if ((this.currentGiftType != ShopGiftItemMainType.TypeSuit) && (this.currentGiftType != ShopGiftItemMainType.TypePet))
							{
								this.currentGiftType = ShopGiftItemMainType.TypePet;
							}
							GameObjectTools.SetParentNode(view.transform, tran, true);
							GameObjectTools.Identity(view.transform);
							Loading.ShowSimple(-1f, true, null);
							this.setRightDisplay(itemInfo);
							base.Invoke("UpDateList", 0.01f);
						};
						Transform petParent = null;
						// The pet is parented to PetAnchor next to the character anchor when this
						// shop has its own model. Otherwise it goes under the shop control's
						// model, or under the cached personal model, which arrives by callback.
						if (this.actorBaseGene != null)
						{
							petParent = UI3DBgSubViewCtrl.Instance.CharactorAnchor.parent.Find("PetAnchor");
							action(petParent);
						}
						else if ((ShoppingMallControl.Instance.actorBaseGene != null) && (ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance != null))
						{
							petParent = ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance.transform.parent;
							action(petParent);
						}
						else
						{
							PersonalShowCache.Instance.GetCurPlayerModel(delegate (CharacterGenerate cg)
							{
								petParent = cg.BaseObjectInstance.transform.parent;
								action(petParent);
							});
						}
					}
				}, null, false);
			}
		}
	}

	/// <summary>
	/// Loads and shows a car. Clicking the car already previewed while the car view is active does
	/// nothing. The old car model is destroyed only after the new one loads, and the character
	/// background reference is released once when switching from another kind.
	/// </summary>
	private void OnCarClick(int index, ItemTemplateInfo itemInfo)
	{
		if ((index != this.selectIndexCar) || (this.currentGiftType != ShopGiftItemMainType.TypeCar))
		{
			int templateId = itemInfo.m_templateId;
			D.Log("=========== load car, id : " + templateId);
			Loading.ShowSimple(-1f, true, null);
			string path = CarGenerate.GetCarPath(templateId, true);
			Action<BaseGenerate, object> OnFinish = delegate (BaseGenerate bg, object o)
			{
				if ((bg != null) && (bg.BaseObjectInstance != null))
				{
					CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);
					if (this.car3DModel != null)
					{
						if (this.car3DModel.BaseObjectInstance != null)
						{
							this.car3DModel.BaseObjectInstance.SetActive(false);
						}
						this.car3DModel.OnDestory(0f);
						this.car3DModel = null;
					}
					this.selectIndexCar = index;
					this.car3DModel = bg;
					Loading.ShowSimple(-1f, true, null);
					this.setRightDisplay(itemInfo);
					base.Invoke("UpDateList", 0.01f);
					if (this.currentGiftType != ShopGiftItemMainType.TypeCar)
					{
						UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
						this.currentGiftType = ShopGiftItemMainType.TypeCar;
					}
					UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopCar, bg);
					Loading.DismissSimple();
				}
				else
				{
					Loading.DismissSimple();
					D.LogError("=========== load car fail! id = " + o);
				}
			};
			// The trailing templateId comes back as o in OnFinish, where it is written into the
			// failure log.
			CarGenerate.getInstance().LoadCar(templateId, true, OnFinish, false, -1, templateId);
		}
	}

	/// <summary>
	/// Types with no 3D preview only update the right-hand panels and schedule a redraw.
	/// </summary>
	private void OnOtherClick(int index, ItemTemplateInfo itemInfo)
	{
		Loading.ShowSimple(-1f, true, null);
		this.setRightDisplay(itemInfo);
		base.Invoke("UpDateList", 0.01f);
	}

	/// <summary>
	/// Chooses the right-hand panels by main item type. Garments also recompute the glamour total
	/// from clothes, with the same rule as Show. Props-tip types and pets share the props panel,
	/// and cars initialize the car info from the template id. Other types change nothing.
	/// </summary>
	private void setRightDisplay(ItemTemplateInfo itemInfo)
	{
		if (itemInfo == null)
		{
			D.LogError("setRightDisplay param curItemVo is null");
		}
		else
		{
			int mainItemType = itemInfo.m_mainItemType;
			if (mainItemType == 2)
			{
				string[] defaultPicPaths;
				if (this.currentSex == 1)
				{
					defaultPicPaths = GlobalDefines.DefaultMalePicPath;
				}
				else
				{
					defaultPicPaths = GlobalDefines.DefaultFemalePicPath;
				}
				int glamour = 0;
				for (int i = 0; i < this.clothes.Length; i++)
				{
					if (!string.IsNullOrEmpty(this.clothes[i]) && (defaultPicPaths[i] != this.clothes[i]))
					{
						int templateIdByPicPath = ShopDataManager.GetInstance().GetTemplateIdByPicPath(this.clothes[i]);
						if (templateIdByPicPath < 0)
						{
							continue;
						}
						glamour += ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateIdByPicPath).m_baseGlamour;
					}
				}
				ShoppingMallControl.Instance.SetLabelGlamour(glamour);
				this.updateDressUpRightDisplay();
			}
			else if (FLUtils.IsPropsTip(mainItemType) || (mainItemType == 7))
			{
				this.updatePropsRightDisplay();
			}
			else if (mainItemType == 1)
			{
				CarVO vo = new CarVO {
					car_id = itemInfo.m_templateId
				};
				ShoppingMallControl.Instance._carInfoViewCtrl.InitUIByShop(vo);
				this.updateCarRightDisplay();
			}
		}
	}

	private void updateDressUpRightDisplay()
	{
		ShoppingMallControl.Instance.SetCarInfoVisible(false);
		ShoppingMallControl.Instance.SetCarViewVisible(false);
		ShoppingMallControl.Instance.SetDressUpViewVisible(true);
	}

	private void updatePropsRightDisplay()
	{
		// The model anchor's rotation is reset, so a model rotated for an earlier preview faces
		// forward again.
		if (ShoppingMallControl.Instance._tranOfModelAnchor != null)
		{
			ShoppingMallControl.Instance._tranOfModelAnchor.localEulerAngles = Vector3.zero;
		}
		ShoppingMallControl.Instance.SetPetViewVisible(true);
		ShoppingMallControl.Instance.SetDressUpViewVisible(false);
		ShoppingMallControl.Instance.SetCarViewVisible(false);
		ShoppingMallControl.Instance.SetCarInfoVisible(false);
	}

	private void updateCarRightDisplay()
	{
		if (ShoppingMallControl.Instance._tranOfModelAnchor != null)
		{
			ShoppingMallControl.Instance._tranOfModelAnchor.localEulerAngles = Vector3.zero;
		}
		ShoppingMallControl.Instance.SetDressUpViewVisible(false);
		ShoppingMallControl.Instance.SetCarInfoVisible(true);
		ShoppingMallControl.Instance.SetCarViewVisible(true);
	}

	/// <summary>
	/// Releases every preview model: all cached characters, the car with its background reference,
	/// and the pet view. playerCg is emptied, so the next Show builds the character again.
	/// Selection indices are left for Show to reset.
	/// </summary>
	public void whenDisable()
	{
		using (Dictionary<int, CharacterGenerate>.Enumerator enumerator = this.playerCg.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.OnDestory(0f);
			}
		}
		this.playerCg.Clear();
		this.actorBaseGene = null;
		if (this.car3DModel != null)
		{
			if (this.car3DModel.BaseObjectInstance != null)
			{
				this.car3DModel.BaseObjectInstance.SetActive(false);
				UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
				this.car3DModel.OnDestory(0f);
			}
			this.car3DModel = null;
		}
		if (this.petView != null)
		{
			this.petView.Release();
		}
	}

	/// <summary>
	/// Only on disable does this release the pet window opened from ShowDetail.
	/// </summary>
	public void VisbaleCallBack(bool enable)
	{
		if (enable)
		{
		}
		else if (this.petWnd != null)
		{
			this.petWnd.Release();
		}
	}

	public void closeDetailNow()
	{
		if (this.objDetailNewPop)
		{
			// Once Unity finishes the destroy, the object test in ShowDetail reads false, so the
			// next open creates a new pop.
			UnityEngine.Object.Destroy(this.objDetailNewPop);
		}
	}

	/// <summary>
	/// Bound by name from OnItemChange. It plays a pop-up sound and opens the detail view for the
	/// row's item.
	/// </summary>
	private void onBtnDetail(Transform tran)
	{
		int indexOfItem = wrapTable.GetIndexOfItem(tran);
		DebrisShopItem partA = this._itemList[indexOfItem];
		ItemTemplateInfo partB = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(partA.templateId);
		MallItemVo shamMallItemVo = this.GetShamMallItemVo(partA, partB);
		Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
		this.ShowDetail(shamMallItemVo, true);
	}

	/// <summary>
	/// End of the delayed redraw. It dismisses the overlay that callers show before scheduling it,
	/// then refreshes the visible rows through WrapValue.
	/// </summary>
	public void UpDateList()
	{
		Loading.DismissSimple();
		wrapTable.WrapValue();
	}

	/// <summary>
	/// Builds a MallItemVo from a shop row and its template, for code that expects mall catalog
	/// items. Catalog fields are zero or empty, except for the row's begin and end times and its
	/// order as Catalog_isTop. Catalog_isHide is true and Catalog_isExist is false. partB must not
	/// be null.
	/// </summary>
	public MallItemVo GetShamMallItemVo(DebrisShopItem partA, ItemTemplateInfo partB)
	{
		MallItemVo vo = new MallItemVo();
		vo.ShopItemList = null;
		vo.templateId = partB.m_templateId;
		vo.shopCatalogId = 0;
		vo.Catalog_levelNeeded = 0;
		vo.Catalog_VIPLevelNeeded = 0;
		vo.CataLog_RoleLimitNum = 0;
		vo.CataLog_kinglimit = 0;
		vo.Catalog_recommendScore = 0;
		vo.Catalog_beginTime = partA.beginTime;
		vo.Catalog_endTime = partA.endTime;
		vo.Catalog_proBeginTime = 0;
		vo.Catalog_proEndTime = 0;
		vo.Catalog_Discount = 0;
		vo.Catalog_shopItemStatus = 0;
		vo.Catalog_isHide = true;
		vo.Catalog_isExist = false;
		vo.Catalog_isTop = partA.order;
		vo.Catalog_displayTab = new int[2];
		vo.Template_mainItemType = partB.m_mainItemType;
		vo.Template_subItemType = partB.m_subItemType;
		vo.Template_itemName = partB.m_itemName;
		vo.Template_itemClass = partB.m_itemClass;
		vo.Template_pic = partB.m_pic;
		vo.Template_needLevel = partB.m_needLevel;
		vo.Template_needSex = partB.m_needSex;
		vo.Template_maxNum = partB.m_maxNum;
		vo.Template_BaseGlamour = partB.m_baseGlamour;
		vo.Template_Value = partB.m_value;
		vo.Template_description = partB.m_description;
		return vo;
	}
}
