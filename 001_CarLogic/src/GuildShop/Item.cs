/*
 * Holds guild shop data: what resolving an item yields and how long it takes, each shop item's
 * price, currency and purchase limits, and the shop's refresh info and item list. An item's
 * display name is looked up from template config by TemplateId. Its limit text uses the first
 * positive limit, checked in the order day, week, then per-person. Most numeric fields start at
 * -1.
 */
using System.Collections.Generic;
using UnityEngine;


namespace GuildShop {
	public class ResolveItem {
		public int ID;				// item id
		public int Count;			// item数目
		public int Time;			// 分解所需要的时间
	}

	/// <summary>
	/// 商品类.
	/// </summary>
	public class Item {
		public int Discount;		// 商品折扣
		public int TimeLeft;		// 商品剩余时间
		public int Currency;		// 0:公会币；1：公会贡献
		public int ItemId = -1;
		public int Count = -1;
		public int TemplateId = -1;
		public int BuyLimitDay = -1;//购买次数上限(天)
		public int BuyLimitWeek = -1;//购买次数上限(周)
		public int BuyLimitPerson = -1;//购买次数上限(个人)
		public int Increment = -1;
		public int BuyLimitBatch = -1;//购买次数，道具表filed_max_num决定
		public int BoughtTimes = -1;
		public int Worth = -1;
		public int LevelUnlock = -1;	// 解锁公会等级。当公会被降级后，可能有问题

		/// <summary>
		/// 名称.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get{
				// TemplateId must be a key in m_Defines; the default is -1.
				return ItemTemplateConfig.GetInstance().m_Defines[TemplateId].m_itemName;
			}
		}

		/// <summary>
		/// 购买限制的值.
		/// </summary>
		/// <returns>The buy limit.</returns>
		public int GetBuyLimit(){
			// Returns the largest of the three limits. Values of 0, 0 and -1 give 0, so
			// BuyLimitBatch is returned instead. If all three are -1, the result is -1 and
			// BuyLimitBatch is not used.
			int largestLimit = Mathf.Max (BuyLimitDay, BuyLimitWeek, BuyLimitPerson);

			//避免三个值都为0的情况
			return largestLimit == 0 ? BuyLimitBatch : largestLimit;
		}

		public string GetLimitStr()
		{
			string timePrefix = string.Empty;
			// Remaining count is the limit minus BoughtTimes; for example, a daily limit of 5 with
			// 2 bought shows 3. With no positive limit, an empty string is returned.
			if(BuyLimitDay > 0)
			{
				timePrefix = UIText.Str("今日");
				return UIText.Str("{0}可购买{1}次", timePrefix, BuyLimitDay - BoughtTimes);
			}

			if(BuyLimitWeek > 0)
			{
				timePrefix = UIText.Str("本周");
				return UIText.Str("{0}可购买{1}次", timePrefix, BuyLimitWeek - BoughtTimes);
			}

			if(BuyLimitPerson > 0)
			{
				timePrefix = string.Empty;
				return UIText.Str("{0}可购买{1}次", timePrefix, BuyLimitPerson - BoughtTimes);
			}

			return string.Empty;
		}

	}

	/// <summary>
	/// Guild商店表的类.
	/// </summary>
	public class GuildShopTable {
		public bool isRefresh;
		public int GuildPoint = -1;				// 公会币
		public int RefreshPrice = -1;			// 刷新所需的价格
		public int RefreshSecondsRemain = -1;	// 刷新冷却时间，秒为单位
		public int RefreshTime = -1;			// 刷新时间
		public int Discount;					// 商店折扣

		public List<Item> ListItems = new List<Item> ();

		public GuildShopTable(){}
	}
}
