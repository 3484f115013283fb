/*
 * Runs the daily sign-in window. Start requests today's sign data and plays the opening tween.
 * ShowTweenFinished and loadIcon, the data callback, each set hasRefreshed, so whichever runs
 * second calls DrawUI with DailySignBuff's stored data. DrawDailySignUI caches that data, fills
 * the progress bar and sizes the wrap table, which then binds cells through onItemChange. Signing
 * in hides the button and sends a request; OnSignInResponse bumps the count, redraws the affected
 * parts and queues an item-obtained message. One selected index is shared by grid cells and
 * progress-bar nodes; nodes are stored offset by DailySignBuff.INDEX_CLICK_OFFSET.
 */
using UnityEngine;
using CarRaceGlobal;
using System;
using System.Collections.Generic;

public class UiSignInCtrlr : UIBase 
{
	private DailySignInfo _dailySignInfo;
	/// <summary>
	/// Stays at -1 until DrawDailySignUI copies the server count.
	/// </summary>
	private int _daysSigned = -1;	//已签到天数
	private bool _hasSigned;
	public UIButton _btnSignIn;
	public UISprite _btnSignInOk;
	public UILabel _lblDesc;
	public UIWrapTable _wrapTable;
	public UiProgressBarCtrlr _pbCntrlr;
	public UiSignInItem _signInItem;
	
	public UILabel Sign_sign;
	
	public UILabel Sign_description;							//底部UI 描述部分	
	public UILabel Sign_getSign;
	public UILabel Sign_SignInOk;
	public UILabel lblItemName;
	public UILabel lblItemScore;								//底部UI 得分部分
	public UILabel lblItemDescripsion;							//底部UI 描述内容部分
	public UILabel lblItemPrice;									//底部UI 价格部分
	public UILabel lblItemTimeLiness;
	public GameObject gobjBottomLayout;
	
	public Transform tsfRootTween;
	/// <summary>
	/// Gate between the opening tween and the data arrival; the second of the two events to run
	/// draws the UI.
	/// </summary>
	bool hasRefreshed = false;
	
	/// <summary>
	/// The setter swaps the sign-in button and the done sprite. IsShowGoldBorder reads the backing
	/// field directly.
	/// </summary>
	public bool HasSigned
	{
		get
		{
			return _hasSigned;
		}
		set
		{
			_hasSigned = value;
			if(_hasSigned)
			{
				_btnSignIn.gameObject.SetActive(false);
				_btnSignInOk.gameObject.SetActive(true);
			}
			else
			{
				_btnSignIn.gameObject.SetActive(true);
				_btnSignInOk.gameObject.SetActive(false);
			}
		}
    }

	public override void OnInit ()
	{
		hasRefreshed = false;
		
		// The response handler is assigned, which replaces any earlier one. The extended event is
		// unsubscribed before subscribing, so repeated OnInit calls keep a single loadIcon
		// handler.
		DailySignBuff.Instance.SignInResponse = OnSignInResponse;
		
		DailySignBuff.Instance.SignInResponseEx -= loadIcon;
		DailySignBuff.Instance.SignInResponseEx += loadIcon;
		_wrapTable.OnItemChange = onItemChange;
		
		nodelist = new List<UiProgressBarNodeCtrlr> ();
		}
	
    /// <summary>
    /// -1 means nothing is selected. Values below INDEX_CLICK_OFFSET are grid cells, and higher
    /// values are progress nodes plus the offset, as hideGoldBorder decodes.
    /// </summary>
    int indexClickLast = -1;
    int indexShowEffect = -1;   //也就是当前签到item的index，这个用来指示item的动画
    /// <summary>
    /// wrapIndex is zero-based and day is one-based. Example: _daysSigned 3 with today unsigned
    /// gives day 4 (wrapIndex 3), hasSigned false, and a border because 4 == 3 + 1.
    /// </summary>
    private void onItemChange(int wrapIndex, Transform target)
	{
        var item = target.GetComponent<UiSignInItem>();
        var listData = _dailySignInfo.list;
        
        int day = wrapIndex + 1;//当前日
        bool hasSigned = _daysSigned >= day;    //又奖励条件
        
        // When a cell is rebound, its border is restored from the selection state rather than from
        // data.
        item.ShowGoldBorder(indexClickLast == wrapIndex);
        
        // After today's sign-in, no cell gets the border from this flag.
        var isShowGoldBorder = !HasSigned && IsShowGoldBorder(day, _daysSigned, hasSigned);
        
        // Until today's cell has been seen, cells take the InitSignInItem path. The first cell
        // that needs the border becomes the effect target and the default selection, and it fills
        // the bottom panel.
        if (indexShowEffect == -1)
        {
            item.InitSignInItem(day, listData[wrapIndex], hasSigned, isShowGoldBorder, !HasSigned);
            if (isShowGoldBorder)
            {
                indexShowEffect = wrapIndex;
                indexClickLast = wrapIndex; //默认选中条件
                OnShowItemInfo(target);
            }
        }
        else
        {
            // From then on, the effect shows only on the cell recorded in indexShowEffect, and
            // only while today is unsigned.
            item.setSignInItem(day, listData[wrapIndex], hasSigned, isShowGoldBorder, !HasSigned && indexShowEffect == wrapIndex);
        }
	}
	
	void Start ()
	{
		DailySignSend.RequestDailyTodaySign();
		
		tsfRootTween.GetComponent<TweenScale> ().Play (true);
	}
	
	public void ShowTweenFinished()
	{
		if(hasRefreshed)
		{
			DrawUI();
		}
		
	    hasRefreshed = true;
	}
	
	
	public void loadIcon(bool r)
	{
		//如果动画播放完则绑定图目
		//如果动画没播放完则请求后台图标数据，动画条件满足时加载UI
		if(hasRefreshed)
		{
			DrawUI();
		}
		hasRefreshed = true;
	}

        /// <summary>
        /// 当动画和后台签到请求都发送成功后修改UI
        /// </summary>
        public void DrawUI()
        {
            DrawDailySignUI(DailySignBuff.Instance.DataDailySign);
        }

        /// <summary>
        /// Clears the buffered data and detaches both callbacks registered in OnInit.
        /// </summary>
        public override void OnRelease()
        {
            base.OnRelease();

            //动态资源清空
            DailySignBuff.Instance.cleanData();

            //清除数据监听
            DailySignBuff.Instance.SignInResponse = null;
            DailySignBuff.Instance.SignInResponseEx -= loadIcon;

            //引用置空
            _btnSignIn = null;
            _wrapTable = null;
            _pbCntrlr = null;
            _signInItem = null;

        }

        private void OnSignInResponse(DailySignResult result)
        {
            // A result of 0 is treated as success. The count is advanced locally and no new data
            // request is made.
            if (result.result == 0)
            {
                //签到状态更新
                DailySignInfo info = DailySignBuff.Instance.DataDailySign;
                info.daySigned += 1;
                info.hadSigned = true;
                _daysSigned = info.daySigned;//
                HasSigned = info.hadSigned;
                DrawTopLayoutUI();
                // _daysSigned - 1 is the zero-based list index of the day just signed: with
                // daySigned 4 it is list[3].
                ReDrawGridItem(_daysSigned, _dailySignInfo.list[_daysSigned - 1], true);

                List<ObtainItemData> itemData = new List<ObtainItemData>();
                ObtainItemData data = new ObtainItemData();
                data.nTemplateId = _dailySignInfo.list[_daysSigned - 1].itemId;
                data.nCount = _dailySignInfo.list[_daysSigned - 1].itemCount;
                // nDays receives timeLimit times 24; a limit of 3 gives 72.
                data.nDays = _dailySignInfo.list[_daysSigned - 1].timeLimit * 24;
                // The count doubles when the reward has a VIP requirement and the player's VIP
                // level meets it: vip 2, level 3 and count 5 give 10.
                if (_dailySignInfo.list[_daysSigned - 1].vip > 0 && (int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel >= _dailySignInfo.list[_daysSigned - 1].vip)
                {
                    data.nCount = data.nCount * 2;
                }
                itemData.Add(data);
                WindowPriorityMessageQueue.SendItemObtainMessage(itemData, string.Empty);
            }
        else
            {
                D.LogError("sign in error");
            }
        }

        /// <summary>
        /// 点击X号
        /// </summary>
        public void OnCloseClick()
        {
            onClose();
        }	
        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        public void onClose()
        {
            Singleton<SceneManager>.Instance.PopScene();
        }
	
	/// <summary>
	/// 点击完成签到按钮
	/// </summary>
	public void OnSignInBtnClick()
	{
		// Swaps the buttons before the response arrives. A successful response sets the same state
		// through HasSigned.
		_btnSignIn.gameObject.SetActive(false);
		_btnSignInOk.gameObject.SetActive(true);
		DailySignSend.RequestSignIn();
	}
	
    /// <summary>
    /// 点击道具图标刷新底部数据
    /// </summary>
    /// <param name="obj"></param>
    public void OnItemClick(GameObject obj)
	{
		// Clicking the selected cell again does nothing. Otherwise the panel and border update,
		// and hideGoldBorder clears the previous border and records the new index.
		UiSignInItem signInItem = obj.GetComponent<UiSignInItem>();
		int nIndex = signInItem.Index;
		if (indexClickLast == nIndex)
		{
			return;
		}
        OnShowItemInfo(obj.transform);
        signInItem.ShowGoldBorder(true);
		if (indexClickLast == -1)
		{
			indexClickLast = nIndex;
		}
		else {
			hideGoldBorder(nIndex);
		}
	}

    List<UiProgressBarNodeCtrlr> nodelist;	
    /// <summary>
    /// 点击进度条节点道具图标，刷新底部数据
    /// </summary>
    /// <param name="obj"></param>
    public void OnNodeClick(GameObject obj)
	{
		UiProgressBarNodeCtrlr nodeItem = obj.GetComponent<UiProgressBarNodeCtrlr>();
		int nIndex = nodeItem.Index;
		// Unlike OnItemClick, this shows the node border before the same-index check.
		nodeItem.ShowGoldBorder(true);
		if (indexClickLast == nIndex)
		{
			return;
		}
        OnShowItemInfo(obj.transform);
		
		
		if (indexClickLast == -1)
		{
			indexClickLast = nIndex;
		}
		else {
			hideGoldBorder(nIndex);
		}
	}
	
	    /// <summary>
	/// Hide宝箱图标上面的选中框
	/// </summary>
	/// <param name="indexClickCurrent">当前选中的index.</param>
	private void hideGoldBorder(int indexClickCurrent)
	{		
		// Below the offset, the index is used directly as a grid index. Otherwise the offset is
		// subtracted to get the position in the progress bar's node list.
		if (indexClickLast < DailySignBuff.INDEX_CLICK_OFFSET)//表示上次点击的在Grid表格内
		{
            Transform tsfItemSignin = _wrapTable.GetItemTranByIndex(indexClickLast);
            // No transform may exist for that index, in which case the old border is left alone.
            // indexClickLast is still updated.
            if (tsfItemSignin != null)
            {
                UiSignInItem item = tsfItemSignin.GetComponent<UiSignInItem>();
                item.ShowGoldBorder(false);
            }
		}
		else//表示上次点击的是进度条节点
		{
            _pbCntrlr.ListNode[indexClickLast - DailySignBuff.INDEX_CLICK_OFFSET].ShowGoldBorder(false);		
		}
		//更新索引 为当前点击
		indexClickLast = indexClickCurrent;
	}
	
    /// <summary>
    /// 跑神车物品信息
    /// </summary>
    /// <param name="carItemInfo"></param>
    /// <param name="mallItemVo"></param>
    public void setCarInfoPanel(CarItemInfo carItemInfo, MallItemVo mallItemVo)
	{
        lblItemName.text = mallItemVo.Template_itemName;
        lblItemName.gameObject.SetActive(true);
        SetSignDescriptionText(Singleton<UIText>.Instance.GetTextValue("Sign_description") + mallItemVo.Template_description);
        
        
        lblItemPrice.gameObject.SetActive(false);
        lblItemTimeLiness.gameObject.SetActive(false);
	}
	
	/// <summary>
    /// 显示道具信息
    /// </summary>
    /// <param name="mallItemVo"></param>
	public void setItemInfoPanel(MallItemVo mallItemVo)
	{
		lblItemName.text = mallItemVo.Template_itemName;
        // The price comes from the first shop entry and is -1 when there is none. The label stays
        // blank unless the price is positive: 50 shows "x50".
        int iPrice = mallItemVo.ShopItemList.Count > 0 ? mallItemVo.ShopItemList[0].m_currencyNeeded : -1;
        lblItemPrice.text = iPrice > 0 ? "x"+iPrice : string.Empty;
		lblItemPrice.gameObject.SetActive(true);	
        SetSignDescriptionText(Singleton<UIText>.Instance.GetTextValue("Sign_description") + mallItemVo.Template_description);
        lblItemTimeLiness.gameObject.SetActive(false);
	}
	
    /// <summary>
    /// 显示时装信息
    /// </summary>
    /// <param name="mallItemVo"></param>
    public void setDressInfoPanel(MallItemVo mallItemVo, int time)
    {
        lblItemName.text = mallItemVo.Template_itemName;
        int nDay = time;
        lblItemTimeLiness.text = string.Empty;
        lblItemTimeLiness.gameObject.SetActive(true);
        SetSignDescriptionText(Singleton<UIText>.Instance.GetTextValue("Sign_description") + mallItemVo.Template_description);
        lblItemPrice.gameObject.SetActive(false);

    }

    /// <summary>
    /// 清除信息显示面板
    /// </summary>
    /// <param name="mallItemVo"></param>
    public void setInfoPanelClean(MallItemVo mallItemVo)
    {
        lblItemName.text = mallItemVo.Template_itemName;
        lblItemPrice.gameObject.SetActive(false);
        SetSignDescriptionText(Singleton<UIText>.Instance.GetTextValue("Sign_description") + mallItemVo.Template_description);
        lblItemTimeLiness.gameObject.SetActive(false);
    }

    public void OnShowItemInfo(Transform tr)
    {
        // Takes either a grid cell or a progress node. Which component is present decides where
        // the item id comes from.
        var uiSignInItem = tr.gameObject.GetComponent<UiSignInItem>();
        int ItemId;
        if (uiSignInItem == null)
        {
            UiProgressBarNodeCtrlr nodeItem = tr.gameObject.GetComponent<UiProgressBarNodeCtrlr>();
            ItemId = nodeItem.mainId;
        }
        else
        {
            ItemId = uiSignInItem.ItemID;
        }
        MallItemVo mallItemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(ItemId);
        switch (mallItemVo.Template_mainItemType)
        {
            case 1://车型
                CarItemInfo carItemInfo = CarItemConfig.GetInstance().GetCarConfigInfoByCarId(ItemId);
                setCarInfoPanel(carItemInfo, mallItemVo);
                break;
            // Dresses take their duration from the cell's timeLimit; progress nodes have none and
            // pass 0.
            case 2:
                UiSignInItem uisii = tr.GetComponent<UiSignInItem>();
                int hour = 0;
                if (uisii != null)
                {
                    hour = uisii.timeLimit;
                }
                setDressInfoPanel(mallItemVo, hour);
                break;
            case 4://道具
                setItemInfoPanel(mallItemVo);
                break;
            default:
                setInfoPanelClean(mallItemVo);
                break;
        }
    }

    private void SetSignDescriptionText(string strContent)
    {
        gobjBottomLayout.SetActive(true);
        lblItemDescripsion.text = strContent;

        // The description label's parent must carry a UIScrollView. Its position and clip offset
        // are reset to fixed values for each new text.
        var uisv = lblItemDescripsion.transform.parent.GetComponent<UIScrollView>();
        uisv.DisableSpring();
        uisv.transform.localPosition = new Vector3(-128f, -32f, 0f);
        if (uisv.panel != null)
        {
            uisv.panel.clipOffset = Vector2.zero;
        }
    }
    /// <summary>
    /// 绘制整个登录签到UI，包括道具显示，进度条显示，以及按钮等
    /// </summary>
    /// <param name="signInfo">DailySignInfo实例，需要传递的数据结构</param>
    public void DrawDailySignUI(DailySignInfo signInfo)
	{
		// HasSigned is set first because DrawCenterGridUI reads _hasSigned. _dailySignInfo must be
		// cached before both draw steps read its lists.
		HasSigned = signInfo.hadSigned;
		_dailySignInfo = signInfo;
		_daysSigned = signInfo.daySigned;
			
		DrawTopLayoutUI();//绘制顶端进度条
		DrawCenterGridUI();	//绘制中间的Grid表格
	}
	
	/// <summary>
	/// 绘制进度条部分
	/// </summary>
	private void DrawTopLayoutUI()
    {
	    _pbCntrlr.SetNodeProgressBar(_dailySignInfo.list, _dailySignInfo.listSpecial);
	    _pbCntrlr.SetProgressValue(_daysSigned);
	}
	
	/// <summary>
	/// 绘制Grid表格部分
	/// </summary>
	private void DrawCenterGridUI()
	{
		// The start index follows the signed-day count. The item count equals the number of reward
		// days in the list.
		_wrapTable.startIndex = _dailySignInfo.daySigned;
		_wrapTable.ItemCount = _dailySignInfo.list.Count;
		_btnSignIn.enabled = !_hasSigned;
	}

	public void OnClick(string desc)
	{
		_lblDesc.text = desc;
	}

	private void DrawGridItemUI(int day, DailySignItem dsItem, bool hasSigned)
    {
		GameObject go = (GameObject)Instantiate(_signInItem.gameObject);
		go.SetActive(true);
		DontDestroyOnLoad(go);
		UiSignInItem si = go.GetComponent<UiSignInItem>();
        si.setSignInItem(day, dsItem, hasSigned, IsShowGoldBorder(day, _daysSigned, hasSigned), HasSigned);
		MallItemVo mallItemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(dsItem.itemId);
		Transform tsf = go.transform;
		tsf.parent = _wrapTable.transform;
		tsf.localScale = Vector3.one;
	}
	
	/// <summary>
	/// day is one-based. The cell is updated only when the wrap table returns a transform for that
	/// index.
	/// </summary>
	private void ReDrawGridItem(int day, DailySignItem dsItem, bool hasSigned)
	{
        var item = _wrapTable.GetItemTranByIndex(day - 1);
        if (item)
        {
            var si = item.GetComponent<UiSignInItem>();
            si.setSignInItem(day, dsItem, hasSigned, !HasSigned && IsShowGoldBorder(day, _daysSigned, hasSigned), !HasSigned);
        }
	}

	/// <summary>
	/// Uses the _hasSigned field, not the hasSigned argument. With daySigned 3, the border goes on
	/// day 3 once today is signed and on day 4 before that.
	/// </summary>
	private bool IsShowGoldBorder(int day, int daySigned, bool hasSigned)
	{
		bool flgIsShowGoldBorder = false;
		if(_hasSigned) {
			flgIsShowGoldBorder = day == daySigned;
		}
		else {
			flgIsShowGoldBorder = day == daySigned + 1;
		}
		
		return flgIsShowGoldBorder;
	}
}
