/*
 * Shows one day's reward cell in the daily sign-in grid. setSignInItem fills the cell from a
 * DailySignItem: the day label, the signed check mark, the award text from BuildDescription, the
 * VIP label, the icon, and the item name looked up in shop data. Along the way it stores ItemID,
 * the zero-based Index and timeLimit, which the sign-in controller reads back when the cell is
 * clicked or selected. InitSignInItem does the same fill and also applies the gold border.
 */
using UnityEngine;

public class UiSignInItem : MonoBehaviour 
{
	public UISprite _spriteOk;
	public UISprite _SpriteGoldBorder;		//签到金色边框
	public UILabel _labelAwardDesc;
	public UILabel _labelTimes;
	public UILabel _labelVipSpecial;

	//道具名称
	public UILabel _labelName;
	public TextureTemplateViewCtrl _txtrAwardIcon;

	private string description = string.Empty;

	/// <summary>
	/// Zero-based position of the cell, set to day - 1 (day 1 gives 0). The controller compares it
	/// with its selected index.
	/// </summary>
	public int Index;
	public int ItemID;
	/// <summary>
	/// Written as a side effect of BuildDescription. The controller reads it as the duration for
	/// dress items.
	/// </summary>
	public int timeLimit;
	public GameObject ObjEffect;

	void OnDestroy()
	{
		_spriteOk = null;
		_labelAwardDesc = null;
		_labelTimes = null;
		_labelVipSpecial = null;
		_txtrAwardIcon = null;
	}

	/// <summary>
	/// 是否显示金色边框
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void ShowGoldBorder(bool isShow)
	{
		_SpriteGoldBorder.gameObject.SetActive(isShow);
	}


	/// <summary>
	/// setSignInItem never touches the border, so only this entry point applies isShowGoldBorder.
	/// </summary>
	public void InitSignInItem(int day, DailySignItem dsItem, bool hasSigned, bool isShowGoldBorder, bool isShowEff)
	{
        setSignInItem(day, dsItem, hasSigned, isShowGoldBorder, isShowEff);
		this.ShowGoldBorder(isShowGoldBorder);
	}

	public void setSignInItem(int day, DailySignItem dsItem, bool hasSigned, bool isShowGoldBorder, bool isShowEff)
	{	
		ItemID = dsItem.itemId;
		Index = day - 1;
        _labelTimes.text = string.Format(Singleton<UIText>.Instance.GetTextValue("DailySingin_Times"), day);
        _spriteOk.gameObject.SetActive(hasSigned);
        _labelAwardDesc.text = BuildDescription(dsItem.itemId, dsItem.timeLimit, dsItem.itemCount);
		// The VIP label is visible only when the global VIP switch is on and the reward has a
		// positive VIP requirement. Its text is formatted in either case.
		bool flgIsShowVipSpecial = GlobalConfig.IsOpenVipMain && dsItem.vip > 0;
        _labelVipSpecial.gameObject.SetActive(flgIsShowVipSpecial);
        _labelVipSpecial.text = string.Format(Singleton<UIText>.Instance.GetTextValue("DailySingin_VipSpecial"), dsItem.vip);
        _txtrAwardIcon.SetTextureById(dsItem.itemId, true);
        MallItemVo mallItemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(dsItem.itemId);
        _labelName.text = mallItemVo.Template_itemName;
        ShowEffect(isShowEff);
	}

	/// <summary>
	/// 创建描述
	/// </summary>
	/// <returns>The description.</returns>
	/// <param name="itemID">Item id.</param>
	/// <param name="timeLimited">Time limit.</param>
	/// <param name="itemCount">Item count.</param>
	private string BuildDescription(int itemID, int timeLimited, int itemCount)
	{
		// Stored before branching, so timeLimit holds the raw value even when it is zero or
		// negative.
		timeLimit = timeLimited;
		string buffContent = string.Empty;
        string format = string.Empty;

        // A non-positive limit means no expiry. Cars and dresses then get the unlimited text with
        // an empty argument, and other items show their count. A positive limit shows the limit
        // itself: timeLimited 3 formats "DailySingin_TimeLimit" with "3".
        if (timeLimited <= 0)
        {
            int itemType = ShopDataManager.GetInstance().GetMainItemTypeByTemplateId(itemID);
            if (itemType == (int)UiShopPackageCtrlr.eItemType.CAR || itemType == (int)UiShopPackageCtrlr.eItemType.DRESS)
            {
                buffContent = string.Empty;
                format = Singleton<UIText>.Instance.GetTextValue("CAR_TIME_UNLIMIT") + "{0}";
            }
            else
            {
                buffContent = string.Format("{0}", itemCount);
                format = Singleton<UIText>.Instance.GetTextValue("DailySingin_ItemCount");
            }
        }
        else
        {
            buffContent = string.Format("{0}", timeLimited);
            format = Singleton<UIText>.Instance.GetTextValue("DailySingin_TimeLimit");
        }
        return string.Format(format, buffContent);
	}
	
	public void ShowEffect(bool isShow)
	{
	}

}
