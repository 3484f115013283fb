/*
 * Runs a guild shop screen that loads the player's guild info, then pages shop items from the
 * server into a recycling table. Each row is rebound with its item and buy handlers as it scrolls.
 * A purchase either shows a single confirmation or opens a batch dialog, then sends a buy request
 * whose reply updates points and the row in place. TblGuildShop holds the loaded page data, the
 * points, the discount and the refresh time that later requests reuse. It is cleared on disable so
 * that the next enable loads from the first page instead of appending.
 */
using CarRaceGlobal;
using System.Collections.Generic;
using UnityEngine;

public class UIGuildShop : MonoBehaviour
{
	[HideInInspector]
	public System.Action onCloseCallback;

	public UILabel LblGuildName;

	public UILabel LblGuildPoint;

	public UILabel LblUpdateTime;

	public UILabel LblPriceRefresh;

	public UILabel LblDiscountAll;

	public UIButton BtnUpdate;

	public UIButton BtnClose;

	public UIWrapTable WrapTable;

	public UIButton BtnHelp;

	public GameObject OthersDetail;

	public GameObject CarItemDetail;

	public GameObject DetailBg;

	public GameObject Help;

	public UIGuildBatchBuy BatchBuy;

	/// <summary>
	/// Loaded shop state. It is null until the first list reply and again after disable or after
	/// error 57; RespGuildShopList appends to it whenever it already has items.
	/// </summary>
	private GuildShop.GuildShopTable TblGuildShop;

	/// <summary>
	/// Characters indexed by NumberCN, where index 10 returns the final character.
	/// </summary>
	private const string CN_NUMBER = "0123456789十";

	/// <summary>
	/// Loads the prefab asynchronously and hands the instance to the caller before activating it,
	/// so the caller can parent it first. The close callback is set after SetActive, which means
	/// OnEnable runs before the callback exists.
	/// </summary>
	public static void Show(System.Action<GameObject> onLoadFinished, System.Action onClose = null)
	{
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/SocialityScene/GuildPrefabs/GuildShop", delegate(GameObject objInt, object data)
		{
			GameObject shopObject = UnityEngine.Object.Instantiate(objInt);
			onLoadFinished(shopObject);
			shopObject.SetActive(true);
			shopObject.GetComponent<UIGuildShop>().onCloseCallback = onClose;
		}, null);
	}

	private void Awake()
	{
		// Called each time the wrap table shows a row at an index. Because the click handlers are
		// assigned with '=' rather than added, a recycled row drops its old item's handlers.
		WrapTable.OnItemChange = delegate(int index, Transform trans)
		{
			UIGuildShopItem itemView = trans.GetComponent<UIGuildShopItem>();
			GuildShop.Item shopItem = TblGuildShop.ListItems[index];
			itemView.UIContent(TblGuildShop.Discount, shopItem);
			int priceReal = GuildDefine.GetShopRealPrice(shopItem.Worth, shopItem.Discount, TblGuildShop.Discount);
			itemView.BtnTxtIcon.onClick = delegate
			{
				OnShowAwardDetailView(shopItem);
			};
			// Checks run in order: guild level lock, sold out, too few points, then single versus
			// batch buy. Each rejection redraws the row so its lock and sold-out overlays match
			// the current state.
			itemView.BtnBuy.onClick = delegate
			{
				if (shopItem.LevelUnlock > Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_level)
				{
					itemView.UIContent(TblGuildShop.Discount, shopItem);
					Toast.MakeText(UIText.Str("Guild_Need_Condition_Unlock", shopItem.LevelUnlock), 2f, ToastMark.correct);
				}
				else if (shopItem.GetBuyLimit() > 0 && shopItem.BoughtTimes >= shopItem.GetBuyLimit())
				{
					Toast.MakeKeyText("Guild_Shop_Has_Out_Sell");
					itemView.UIContent(TblGuildShop.Discount, shopItem);
				}
				else if (TblGuildShop.GuildPoint < priceReal)
				{
					Toast.MakeKeyText("Guild_ErrorCode_29");
					itemView.UIContent(TblGuildShop.Discount, shopItem);
				}
				else if (shopItem.GetBuyLimit() == 1)
				{
					string buyNotice = UIText.Str("Guild_Shop_Buy_Notice_Format", 1, shopItem.Name, (shopItem.Count > 1) ? ("x" + shopItem.Count) : string.Empty, priceReal);
					MsgBox.Show(buyNotice, MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
					{
						if (e == MsgBoxEvent.OK)
						{
							RequestBuy(shopItem, 1, index);
							// Shown after the request is sent; the reply handler in RequestBuy
							// dismisses it.
							Loading.ShowSimple();
						}
					});
				}
				else
				{
					// The batch maximum is the smaller of the remaining limit and what the points
					// can afford, e.g. limit 5, bought 2, 700 points at price 200 gives min(3, 3)
					// = 3. With an unlimited (non-positive) limit only the points bound
					// applies.
					BatchBuy.Show(TblGuildShop.Discount, shopItem, shopItem.Increment, Mathf.Min((shopItem.GetBuyLimit() > 0) ? (shopItem.GetBuyLimit() - shopItem.BoughtTimes) : int.MaxValue, TblGuildShop.GuildPoint / GuildDefine.GetShopRealPrice(shopItem.Worth, shopItem.Discount, TblGuildShop.Discount)), delegate(int id, int count, int amount, System.Action onBuyFinish)
					{
						string buyNotice = UIText.Str("Guild_Shop_Buy_Notice_Format", count, shopItem.Name, (shopItem.Count > 1) ? ("x" + shopItem.Count) : string.Empty, amount);
						MsgBox.Show(buyNotice, MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
						{
							if (e == MsgBoxEvent.OK)
							{
								RequestBuy(shopItem, count, index);
								onBuyFinish();
								Loading.ShowSimple();
							}
						});
					});
				}
			};
		};
		WrapTable.OnWrapTableEdge = OnWrapTableEdge;
		BtnClose.onClick.Add(new EventDelegate(delegate
		{
			if (onCloseCallback != null)
			{
				onCloseCallback();
			}
		}));
		BtnHelp.onClick.Add(new EventDelegate(delegate
		{
			OnClickHelp();
		}));
	}

	/// <summary>
	/// Sends the purchase together with the current refresh time. On success it stores the
	/// remaining points, replaces the row's item at index with the server's copy, and redraws both
	/// the rows and the header.
	/// </summary>
	private void RequestBuy(GuildShop.Item shopItem, int count, int index)
	{
		GuildSendData.BuyGuildShopItem(shopItem.ItemId, count, TblGuildShop.RefreshTime, delegate(int result, int leftPoint, GuildShop.Item item, GuildShop.ResolveItem resolveItem)
		{
			Loading.DismissSimple();
			if (result == 0)
			{
				// A non-zero resolved ID means the purchase came back as a different item; the
				// toast names it and adds its time and count when these are present.
				if (resolveItem.ID != 0)
				{
					ItemTemplateInfo templateItemInfoByTemplateId = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(resolveItem.ID);
					string resolvedItemText = templateItemInfoByTemplateId.m_itemName + ((resolveItem.Time > 0) ? GuildDefine.TimeLeftFormat(resolveItem.Time) : string.Empty) + ((resolveItem.Count > 1) ? ("x" + resolveItem.Count) : string.Empty);
					string toastText = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopBuySuccess") + "," + string.Format(Singleton<UIText>.Instance.GetTextValue("{0}分解成了{1}"), shopItem.Name, resolvedItemText);
					Toast.MakeText(toastText, 2f, ToastMark.correct);
				}
				else
				{
					Toast.MakeKeyText("BuyItemSuccess");
				}
				requestGuildMemberInfo();
				TblGuildShop.GuildPoint = leftPoint;
				TblGuildShop.ListItems[index] = item;
				WrapTable.WrapValue();
				UIContent();
			}
			else
			{
				GuildErrorKey.HandleErrorKey(result);
				// For result 57 the table is dropped and the list is reloaded from the first page
				// with refresh time 0. Clearing the table first makes the reply replace the list
				// instead of appending to it.
				if (result == 57)
				{
					TblGuildShop = null;
					GuildSendData.GetGuildShopList(1, 20, 0, RespGuildShopList);
				}
			}
		});
	}

	/// <summary>
	/// Reaching the UP edge requests the next page of 20 items. For example, with 40 loaded it asks
	/// from position 41, passing the current refresh time.
	/// </summary>
	private void OnWrapTableEdge(UIWrapContent.WrapEdge edge)
	{
		if (edge == UIWrapContent.WrapEdge.UP)
		{
			GuildSendData.GetGuildShopList(TblGuildShop.ListItems.Count + 1, 20, TblGuildShop.RefreshTime, RespGuildShopList);
			Loading.ShowSimple();
		}
	}

	/// <summary>
	/// Guild info is fetched before the shop list so that the guild level read by the lock checks
	/// is current when the rows bind.
	/// </summary>
	private void OnEnable()
	{
		int guildID = Singleton<GlobalData>.Instance.PlayerInfo.GuildID;
		GuildSendData.GetGuildInfoById(guildID, UpdateGuildInfo);
		Loading.ShowSimple();
	}

	private void OnDisable()
	{
		TblGuildShop = null;
	}

	/// <summary>
	/// On success it stores the guild data and only then requests the first page; a failure stops
	/// the chain and no list is loaded.
	/// </summary>
	private void UpdateGuildInfo(int result, GuildVO vo)
	{
		Loading.DismissSimple();
		if (result == 0)
		{
			Singleton<GlobalData>.Instance.PlayerInfo.guildData = vo;
			GuildSendData.GetGuildShopList(1, 20, 0, RespGuildShopList);
			Loading.ShowSimple();
		}
		else
		{
			GuildErrorKey.HandleErrorKey(result);
		}
	}

	private void requestGuildMemberInfo()
	{
	}

	/// <summary>
	/// A reply with result 0 and count above zero either appends or replaces. When items already
	/// exist, the old list is kept and extended, while the points, discount and refresh fields come
	/// from the new table; otherwise the new table is used as it is. Replies with zero items change
	/// nothing, and result -1 shows a toast.
	/// </summary>
	private void RespGuildShopList(int result, int count, GuildShop.GuildShopTable guildShopTable)
	{
		Loading.DismissSimple();
		if (result == 0 && count > 0)
		{
			if (TblGuildShop != null && TblGuildShop.ListItems.Count > 0)
			{
				List<GuildShop.Item> listItems = TblGuildShop.ListItems;
				TblGuildShop = guildShopTable;
				listItems.AddRange(guildShopTable.ListItems);
				TblGuildShop.ListItems = listItems;
				WrapTable.AddItems(count, true);
			}
			else
			{
				TblGuildShop = guildShopTable;
				WrapTable.UpdateWrapTable(TblGuildShop.ListItems.Count);
			}
			UIContent();
		}
		else if (result == -1)
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Guild_ErrorCode_29"), 2f, ToastMark.correct);
		}
	}

	/// <summary>
	/// Maps 0 to 10 onto one character from CN_NUMBER and throws for anything outside that range.
	/// </summary>
	private char NumberCN(int number)
	{
		if (number < 0 || number > 10)
		{
			throw new System.Exception("数字只支持从0到10");
		}
		return CN_NUMBER[number];
	}

	/// <summary>
	/// Redraws the header from TblGuildShop, so the table must already be loaded.
	/// </summary>
	private void UIContent()
	{
		LblGuildPoint.text = TblGuildShop.GuildPoint.ToString();
		LblUpdateTime.text = GuildDefine.SecondsToDateString(TblGuildShop.RefreshSecondsRemain);
		LblPriceRefresh.text = TblGuildShop.RefreshPrice.ToString();
		// Discount is read in tenths, e.g. 85 gives whole 8 and tenth 5, joined by the separator
		// text; 80 drops the tenth part. At 100 the whole part is 10 and the label is hidden,
		// while values of 110 or more make NumberCN throw.
		int discountWhole = TblGuildShop.Discount / 10;
		int discountTenth = TblGuildShop.Discount % 10;
		string discountText = NumberCN(discountWhole) + ((discountTenth > 0) ? (UIText.Str("点") + NumberCN(discountTenth)) : string.Empty);
		LblDiscountAll.text = UIText.Str("全场商品{0}折优惠", discountText);
		LblDiscountAll.gameObject.SetActive(discountWhole != 10);
	}

	/// <summary>
	/// Opens one of two detail panels. Cars get the name, rank icon, stars, description and
	/// performance; other items get the name, description, a count or time line and an icon. The
	/// background is shown in both cases.
	/// </summary>
	private void OnShowAwardDetailView(GuildShop.Item guildShopItemVo)
	{
		int templateId = guildShopItemVo.TemplateId;
		ItemTemplateInfo templateItemInfoByTemplateId = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateId);
		UISprite rankIcon = CarItemDetail.Find<UISprite>("SpriteCarrRankIcon");
		rankIcon.gameObject.SetActive(templateItemInfoByTemplateId.IsCar);
		if (templateItemInfoByTemplateId.IsCar)
		{
			CarItemDetail.SetActive(true);
			CarVO carVo = new CarVO
			{
				car_id = templateId
			};
			UILabel carNameLabel = CarItemDetail.Find<UILabel>("LabelCarName");
			carNameLabel.text = carVo.CarName;
			rankIcon.spriteName = GarageViewModel.Instance.GetCarRankIconName(carVo);
			UIStars stars = CarItemDetail.Find<UIStars>("Stars");
			stars.Count = carVo.starLevel;
			string carDescription = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateId).m_description;
			UILabel carDescLabel = CarItemDetail.Find<UILabel>("ConDes/LabelCarDes");
			carDescLabel.text = carDescription;
			CarPerformanceViewCtrl carPerformanceViewCtrl = CarItemDetail.Find<CarPerformanceViewCtrl>("CarDevicePerformances");
			carPerformanceViewCtrl.UpdateAllBasicUI(carVo);
		}
		else
		{
			OthersDetail.gameObject.SetActive(true);
			UILabel nameLabel = OthersDetail.Find<UILabel>("LabelName");
			nameLabel.text = templateItemInfoByTemplateId.m_itemName;
			UILabel descLabel = OthersDetail.Find<UILabel>("LabelDes");
			descLabel.text = templateItemInfoByTemplateId.m_description;
			UILabel countOrTimeLabel = OthersDetail.Find<UILabel>("LabelCountOrTime");
			// Time left takes precedence over count; when neither is positive the line is left
			// blank.
			if (guildShopItemVo.TimeLeft > 0)
			{
				countOrTimeLabel.text = GuildDefine.TimeLeftFormat(guildShopItemVo.TimeLeft);
			}
			else if (guildShopItemVo.Count > 0)
			{
				countOrTimeLabel.text = UIText.Str("数量：{0}", guildShopItemVo.Count);
			}
			else
			{
				countOrTimeLabel.text = string.Empty;
			}
			TextureTemplateViewCtrl textureTemplateViewCtrl = OthersDetail.Find<TextureTemplateViewCtrl>("TextureTemplate");
			string iconPath = Utils.GetIconPath(templateItemInfoByTemplateId.m_pic);
			textureTemplateViewCtrl.SetTextureByPath(iconPath);
		}
		DetailBg.SetActive(true);
	}

	/// <summary>
	/// Hides both panels and the background, so it works whichever panel was opened.
	/// </summary>
	public void OnHideAwardDetailView()
	{
		OthersDetail.gameObject.SetActive(false);
		CarItemDetail.gameObject.SetActive(false);
		DetailBg.SetActive(false);
	}

	/// <summary>
	/// Activates the help panel first so the ping-pong tween on its RootTween child runs on an
	/// active object.
	/// </summary>
	public void OnClickHelp()
	{
		Help.SetActive(true);
		Transform rootTween = Help.Find<Transform>("RootTween");
		UIHelper.PingPongShow(rootTween, delegate
		{
		});
	}

	public void OnClickHelperClose()
	{
		Help.SetActive(false);
	}
}
