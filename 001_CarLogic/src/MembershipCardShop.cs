/*
 * Backs the membership shop window with a table row type, a parsed price record and the
 * MonoBehaviour that fills two wrap tables. LoadScene reads the table into VIPShop and requests
 * the shop list. The reply, handled by MembershipCardReceiver, calls SetBigList and SetSmallList
 * with table IDs and bought flags. The wrap tables then call the item-change methods, which draw
 * each row from VIPShop and the item template config. A row button opens the purchase window, and
 * a successful buy reply calls SetEnable to grey that row out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetModule;

/// <summary>
/// One table row, keyed by ID, whose array columns are split on ';'.
/// </summary>
[TableFile(PK = "ID")]
public class XmlVIPGuestShopInfo : DUniqueInfo
{
	/// <summary>
	/// 唯一键
	/// </summary>
	public int ID;
	/// <summary>
	/// 物品编号，多个编号用;分割，取配表要根据商品是否已经购买了符合要求的编号
	/// </summary>
	[TableColumn(Sp = ";")]
    public string[] item_id;
	/// <summary>
	/// 0:依次增长；1：永久；2：限时
	/// </summary>
	public int model;
	/// <summary>
	/// 金钱类型（可多个）
	/// </summary>
	[TableColumn(Sp = ";")]
    public string[] currency_id;
	/// <summary>
	/// 金额（可多个，与金钱类型id配对出现）
	/// </summary>
	[TableColumn(Sp = ";")]
    public string[] currency_number;
	/// <summary>
	/// 均为小于1的浮点数；打折
	/// </summary>
	public float discount_price;
}

/// <summary>
/// Parsed form of a row for the current player: a single item id chosen by sex, with currency ids
/// paired by index with their amounts.
/// </summary>
public class VIPGuestShop
{
	public int item_id;
	public int model;
	public float discount_price;
	public List<int> currency_id = new List<int>();
	public List<int> currency_number = new List<int>();
}

public class MembershipCardShop : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so until the window has started MembershipCardReceiver drops the list replies.
	/// </summary>
	private static MembershipCardShop instance=null;
	
	public UIWrapTable SmallList;
	public UIWrapTable BigList;
	
	
	/// <summary>
	/// Table IDs in display order; each EnableData list holds a flag per row at the same index,
	/// where 1 means bought.
	/// </summary>
	private List<int> SmallListData;
	/// <summary>
	/// Keyed by table ID and filled by LoadXMLVIPGuestPrice.
	/// </summary>
	public Dictionary<int, VIPGuestShop> VIPShop = new Dictionary<int, VIPGuestShop>();
	private List<int> BigListData;
	private List<int> SmallListEnableData;
	private List<int> BigListEnableData;

	/// <summary>
	/// Filled from the shop replies; curTypes and curValues keep their old values when a reply
	/// leaves them out, and nextTimes starts at 1.
	/// </summary>
	public List<int> curTypes;
	public List<int> curValues;
	public int nextTimes = 1;
	public bool hasDiscount;
	
	public static MembershipCardShop Instance
	{
		
		get{
			return instance;
		}
	}
	
	private void Start()
	{
		// Both wrap tables call back here to draw each row they show.
		SmallList.OnItemChange += new Action<int, Transform>(SmallListOnItemChange);
		BigList.OnItemChange += new Action<int, Transform>(BigListOnItemChange);
		instance =this;
	}

	/// <summary>
	/// 读取道具配表
	/// </summary>
	public void LoadXMLVIPGuestPrice()
	{
		// With two or more item ids, Sex 1 takes the first and any other value the second, while a
		// single id serves both. Every id and amount goes through int.Parse, which throws on
		// non-numeric text. VIPShop.Add throws on an ID already present, including on a second
		// call on the same instance.
		List<XmlVIPGuestShopInfo> list = TableReader.GetInfos<XmlVIPGuestShopInfo>();
		foreach (XmlVIPGuestShopInfo i in list)
		{
			VIPGuestShop tempInfo = new VIPGuestShop();
			
			int temptemplateid = i.ID;
			
			string[] tempitem_id = i.item_id;
			//区分性别
			if(tempitem_id.Length>1)
			{
				if(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex == 1)
				{
					tempInfo.item_id = int.Parse(tempitem_id[0]);
				}
				else 
				{
					tempInfo.item_id = int.Parse(tempitem_id[1]);
				}
			}
			else
			{
				tempInfo.item_id = int.Parse(tempitem_id[0]);
			}
			
			string[] tempcurrency_id = i.currency_id;
			for(int j = 0; j < tempcurrency_id.Length; j++)
			{
				tempInfo.currency_id.Add(int.Parse(tempcurrency_id[j]));
			}
			
			string[] tempcurrency_number = i.currency_number;
			for(int j = 0; j < tempcurrency_number.Length; j++)
			{
				tempInfo.currency_number.Add(int.Parse(tempcurrency_number[j]));
			}
			
			tempInfo.model = i.model;
			tempInfo.discount_price = i.discount_price;
			
			
			VIPShop.Add(temptemplateid, tempInfo);
		}
	}
	
	public void LoadScene(int subId)
	{
		// Shows the loading overlay, which the shop-list reply dismisses, loads the table and then
		// sends an empty list request.
		Loading.ShowSimple(-1, true);
		LoadXMLVIPGuestPrice();
		//读取商城列表数据
		NetManager.Instance.GSend(new NetModule.NetPacket(), Protocol.MAIN_Membership, Protocol.MS_RequestShopList);
	}
	
	public void OnDestroy()
	{
	}
	
	/// <summary>
	/// 刷新商品
	/// </summary>
	public void RequestNew()
	{
		MemberShopRequestNew.createWindow(this.transform, 0);
	}
	
	public void SetSmallList(List<int> SmallListData, List<int> SmallListEnableData)
	{
		// Stores the reply's lists as given and sets ItemCount to the row count; rows read the id
		// list and the flag list by the same index.
		this.SmallListData = SmallListData;
		this.SmallListEnableData = SmallListEnableData;
		SmallList.ItemCount = SmallListData.Count;
	}
	
	public void SetBigList(List<int> BigListData, List<int> BigListEnableData)
	{
		this.BigListData = BigListData;
		this.BigListEnableData = BigListEnableData;
		BigList.ItemCount = BigListData.Count;
		
	}
	
	/// <summary>
	/// 设置购买是否启用
	/// </summary>
	public void SetEnable(int id, int enable)
	{
		// Searches the small list first and then the big one, ignoring an id found in neither. The
		// matching flag is set, and ItemCount is reassigned its own value, which is how this
		// method gets the row redrawn with the new flag.
		int index = SmallListData.IndexOf(id);

		if(index == -1)
		{
			index = BigListData.IndexOf(id);

			if(index == -1)
			{
				return;
			}
			
			BigListEnableData[index] = enable;
			BigList.ItemCount = BigList.ItemCount;
			return;
		}

		SmallListEnableData[index] = enable;
		SmallList.ItemCount = SmallList.ItemCount;
		
	}
	
	public void SmallListOnItemChange(int index, Transform temp)
	{
		// Row objects are reused for other indexes, so old click handlers are cleared before
		// onBuyButton is bound with the template id and table ID. EventDelegate finds the method
		// by its name, so renaming onBuyButton breaks the binding.
		temp.FindChild("ConMoneyType").GetComponent<UIButton>().onClick.Clear();
		int templateid = VIPShop[SmallListData[index]].item_id;
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[templateid];
		EventDelegate eventButton = new EventDelegate(this, "onBuyButton");
		eventButton.parameters[0] = new EventDelegate.Parameter(templateid);
		eventButton.parameters[1] = new EventDelegate.Parameter(SmallListData[index]);
		
		temp.FindChild("ConMoneyType").GetComponent<UIButton>().onClick.Add(eventButton);
		
		//如果已经购买
		if(SmallListEnableData[index] == 1)
		{
			temp.FindChild("ConMoneyType").GetComponent<UIButton>().enabled = false;
			// Bought rows get a disabled button and a tint of 128/255, about half grey, on the
			// button background and the icon.
			temp.FindChild("ConMoneyType/bg").GetComponent<UISprite>().color = new Color(128.0f/255, 128.0f/255, 128.0f/255);
			temp.FindChild("TextureIcon").GetComponent<UITexture>().color = new Color(128.0f/255, 128.0f/255, 128.0f/255);
		}
		//没有购买
		else
		{
			temp.FindChild("ConMoneyType").GetComponent<UIButton>().enabled = true;
			temp.FindChild("ConMoneyType/bg").GetComponent<UISprite>().color = new Color(1, 1, 1);
			temp.FindChild("TextureIcon").GetComponent<UITexture>().color = new Color(1, 1, 1);
		}
		
		temp.FindChild("labelItemName").GetComponent<UILabel>().text = info.m_itemName;//从道具配表

		((TextureTemplateViewCtrl) temp.GetComponent<TextureTemplateViewCtrl>()).SetTextureById(templateid);
		
		// A single currency uses the one group; any other count uses the two group and reads the
		// first two entries. With a discount, each amount is multiplied by discount_price and
		// truncated, so 99 × 0.85 = 84.15 shows 84, and the flag shows discount_price × 10, so 0.8
		// shows 8.
		if(VIPShop[SmallListData[index]].currency_number.Count == 1)
		{
			temp.FindChild("ConMoneyType/two").gameObject.SetActive(false);
			temp.FindChild("ConMoneyType/one").gameObject.SetActive(true);
			if(!hasDiscount)
			{
				temp.FindChild("ConMoneyType/one/labelItemPrice").GetComponent<UILabel>().text = (VIPShop[SmallListData[index]].currency_number[0]).ToString();
				temp.FindChild("ItemTypeFlag").gameObject.SetActive(false);
			}
			else
			{
				temp.FindChild("ConMoneyType/one/labelItemPrice").GetComponent<UILabel>().text = ((int)(VIPShop[SmallListData[index]].currency_number[0] * VIPShop[SmallListData[index]].discount_price)).ToString();
				temp.FindChild("ItemTypeFlag").gameObject.SetActive(true);
				temp.FindChild("ItemTypeFlag/labelType").GetComponent<UILabel>().text = ((VIPShop[SmallListData[index]].discount_price * 10)).ToString() + Singleton<UIText>.Instance.GetTextValue("折");
			}
			
			temp.FindChild("ConMoneyType/one/SpriteMoneyType").GetComponent<UISprite>().spriteName = ShoppingMall_Utils.GetMoneyType(VIPShop[SmallListData[index]].currency_id[0]);
		}
		else
		{
			temp.FindChild("ConMoneyType/one").gameObject.SetActive(false);
			temp.FindChild("ConMoneyType/two").gameObject.SetActive(true);
			if(!hasDiscount)
			{
				temp.FindChild("ConMoneyType/two/labelItemPrice2").GetComponent<UILabel>().text = (VIPShop[SmallListData[index]].currency_number[1]).ToString();
				temp.FindChild("ConMoneyType/two/labelItemPrice1").GetComponent<UILabel>().text = (VIPShop[SmallListData[index]].currency_number[0]).ToString();
				temp.FindChild("ItemTypeFlag").gameObject.SetActive(false);
			}
			else
			{
				temp.FindChild("ConMoneyType/two/labelItemPrice1").GetComponent<UILabel>().text = ((int)(VIPShop[SmallListData[index]].currency_number[0] * VIPShop[SmallListData[index]].discount_price)).ToString();
				temp.FindChild("ItemTypeFlag").gameObject.SetActive(true);
				temp.FindChild("ConMoneyType/two/labelItemPrice2").GetComponent<UILabel>().text = ((int)(VIPShop[SmallListData[index]].currency_number[1] * VIPShop[SmallListData[index]].discount_price)).ToString();
			}
			
			temp.FindChild("ConMoneyType/two/SpriteMoneyType1").GetComponent<UISprite>().spriteName = ShoppingMall_Utils.GetMoneyType(VIPShop[SmallListData[index]].currency_id[0]);
			temp.FindChild("ConMoneyType/two/SpriteMoneyType2").GetComponent<UISprite>().spriteName = ShoppingMall_Utils.GetMoneyType(VIPShop[SmallListData[index]].currency_id[1]);
		}
	}
	
	public void BigListOnItemChange(int index, Transform temp)
	{
		temp.FindChild("ConMoneyType").GetComponent<UIButton>().onClick.Clear();
		int templateid = VIPShop[BigListData[index]].item_id;
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[templateid];
		EventDelegate eventButton = new EventDelegate(this, "onBuyButton");
		eventButton.parameters[0] = new EventDelegate.Parameter(templateid);
		eventButton.parameters[1] = new EventDelegate.Parameter(BigListData[index]);
		
		temp.FindChild("ConMoneyType").GetComponent<UIButton>().onClick.Add(eventButton);
		
		//如果已经购买
		if(BigListEnableData[index] == 1)
		{
			temp.FindChild("ConMoneyType").GetComponent<UIButton>().enabled = false;
			temp.FindChild("ConMoneyType/bg").GetComponent<UISprite>().color = new Color(128.0f/255, 128.0f/255, 128.0f/255);
			temp.FindChild("TextureIcon").GetComponent<UITexture>().color = new Color(128.0f/255, 128.0f/255, 128.0f/255);
		}
		//没有购买
		else
		{
			temp.FindChild("ConMoneyType").GetComponent<UIButton>().enabled = true;
			temp.FindChild("ConMoneyType/bg").GetComponent<UISprite>().color = new Color(1, 1, 1);
			temp.FindChild("TextureIcon").GetComponent<UITexture>().color = new Color(1, 1, 1);
		}
		
		temp.FindChild("labelItemName").GetComponent<UILabel>().text = info.m_itemName;//从道具配表
		
		((TextureTemplateViewCtrl) temp.GetComponent<TextureTemplateViewCtrl>()).SetTextureById(templateid);
		
		// Big rows show only the first currency. Without a discount the original-price label is
		// cleared; with one, it shows the full amount while the current price shows the truncated
		// discounted amount.
		if(!hasDiscount)
		{
			temp.FindChild("labelOrig").GetComponent<UILabel>().text = null;
			temp.FindChild("labelItemPrice").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("现价") + (VIPShop[BigListData[index]].currency_number[0]).ToString();
		}
		else
		{
			temp.FindChild("labelOrig").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("原价") + VIPShop[BigListData[index]].currency_number[0].ToString();
			temp.FindChild("labelItemPrice").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("现价") + (int)(VIPShop[BigListData[index]].currency_number[0] * VIPShop[BigListData[index]].discount_price);
		}
	}
	
	/// <summary>
	/// 单个购买
	/// </summary>
	public void onBuyButton(int Templateid, int ID)
	{
		// Target of the row buttons' EventDelegate; it wraps the template id and table ID in
		// one-element lists and opens the purchase window under this shop.
		List<int> templateidList = new List<int>();
		templateidList.Add(Templateid);
		List<int> idList = new List<int>();
		idList.Add(ID);
		MembershipCardShopBuy.createPurchaseCarAndDressWindow(templateidList, idList, this.transform, false);
	}
}
