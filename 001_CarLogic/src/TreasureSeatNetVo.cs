/*
 * A per-seat record that TreasureData fills from server packets and reuses across cabinet pushes.
 * Its helpers look up the box's item template and gift contents by treasureId and format the
 * remaining time for display. BoxInfo caches its first successful lookup, while MayGotItems builds
 * a new array on each read.
 */
using System.Collections.Generic;


/// <summary>
/// 服务器发来的各个格子的宝箱信息
/// </summary>
public class TreasureSeatNetVo
{
    public int seatIndex;
    public int treasureType;
    public int treasureState;
    public int treasureId;
    public int leftTime;

    public int costId;
    public int costVal;

    public TreasureSeatNetVo()
	{

	}

    /// <summary>
    /// 得到宝箱的表信息
    /// </summary>
    /// <value>The box info.</value>
    private ItemTemplateInfo _BoxInfo;
    public ItemTemplateInfo BoxInfo
    {
        get
        {
            if (_BoxInfo != null)
            {
                return _BoxInfo;
            }
            // Cached only when found, so a miss logs a warning and is retried on the next read;
            // once cached, the value is returned even if treasureId later changes.
            _BoxInfo = ItemTemplateConfig.GetInstance().GetItemById(treasureId);
            if (_BoxInfo == null)
            {
                D.LogWarning("找不到ItemId = " + treasureId + "的模版表信息");
            }
            return _BoxInfo;
        }
    }

    /// <summary>
    /// 随机可能的物品
    /// </summary>
    /// <value>The may got items.</value>
    public ItemTemplateInfo[] MayGotItems
    {
        get
        {
            List<ItemTemplateInfo> toshow = new List<ItemTemplateInfo>();

            ShopGiftItemInfo item = Singleton<ShopGiftConfig>.Instance.GetItemById(treasureId);

            if (item == null)
            {
                D.LogWarning("找不到ItemId = " + treasureId + "的ShopGiftShow表信息");
                // A missing gift entry yields an empty array, not null.
                return toshow.ToArray();
            }

            for (int i = 0, imax = item.giftList.Count; i < imax; i++)
            {
                var itemToShow = item.giftList[i].ConvertToItemTemplate();
                toshow.Add(itemToShow);
            }
            return toshow.ToArray();
        }
    }

    public bool HasBox
    {
        get
        {
            // Only positive ids count as a box.
            return treasureId > 0;
        }
    }

    /// <summary>
    /// 剩余时间（秒）
    /// </summary>
    /// <returns>The time.</returns>
    public string TimeString
    {
        get
        {
            // Zero or negative remaining time shows nothing.
            if(leftTime <= 0)
            {
                return string.Empty;
            }

            // Example: 5430 seconds gives hour 1, restsec 1830 and minu 30, so the
            // hours-and-minutes format is used; 59 seconds gives 0 and 0, so the zero-minutes text
            // is used.
            int hour = (int)(leftTime / 3600.0);
            int restsec = leftTime % 3600;
            int minu = (int)( restsec / 60.0);
            if (hour > 0 && minu > 0)
            {
                return string.Format(Singleton<UIText>.Instance.GetTextValue("[#4]{0}小时{1}分钟[-]"), hour, minu);
            }
            else if (hour > 0 && minu <= 0)
            {
                return string.Format(Singleton<UIText>.Instance.GetTextValue("[#4]{0}小时[-]"), hour);
            }
            else if (hour <= 0 && minu > 0)
            {
                return string.Format(Singleton<UIText>.Instance.GetTextValue("[#4]{0}分钟[-]"), minu);
            }
            else if (hour <= 0 && minu <= 0)
            {
                return string.Format(Singleton<UIText>.Instance.GetTextValue("[#4]0分钟[-]"));
            }
            return string.Empty;
        }
    }

	public override string ToString()
    {
		return "index = " + this.seatIndex + "\tboxId = " + this.treasureId + "\t status = " + this.treasureState;
    }
}
