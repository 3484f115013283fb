/*
 * Drives the VIP progress bar at the top of the recharge window. setDisplay decides visibility:
 * when open, it registers setVip as the next-diamond listener and sends a request for the current
 * VIP level, so the reply later fills the bar; when not open, it unregisters. Awake must run
 * first, because it caches the icon widgets setVip uses and makes sure VipCommon's cost table is
 * loaded.
 */
using UnityEngine;
using System;
using CarRaceGlobal;


public class UITopVipBar : MonoBehaviour {

	public UISlider sliderProgress;
	public UILabel labelCurrentVip = null;	
	public UIButton buttonRecharge = null;
	public GameObject containerTitle;
	
	public UILabel labelProgress;

	public UILabel labelNeedDiamond;
	public UILabel labelNextVip;	

	private UISprite _vipIcon = null;
	private GameObject _vipBg = null;
	private GameObject _vipEffect = null;
	private UISprite _nextVipIcon = null; 

	/// <summary>
	/// Finds the child widgets by path. It hides the bar when the VIP feature is off and hides the
	/// recharge button until setDisplay shows it.
	/// </summary>
	void Awake () {
		_vipIcon = labelCurrentVip.FindPath <UISprite>("Sprite");		
		_vipBg = this.FindPath <GameObject>("Root/Sprite");
		_vipEffect =this.FindPath <GameObject>("Root/VIPEffect");
		_nextVipIcon = labelNextVip.FindPath<UISprite>("Icon");
        gameObject.SetActive(GlobalConfig.IsOpenVipMain);
        NGUITools.SetActive(buttonRecharge.gameObject, false);
		if(VipCommon.dicVipCost == null)
			VipCommon.ParseDesConfig();
	}

    /// <summary>
    /// currentDiamond and nextDiamond form the progress; nextVipLevel also picks the icon shown for
    /// the next level.
    /// </summary>
    public void setVip(int currentDiamond, int nextDiamond, int nextVipLevel)
    {
        if (!GlobalConfig.IsOpenVipMain)
        {
            return;
        }
        int currentVipLevel = (int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel;
        // Adds the configured cost for nextVipLevel. A current value of 50 with a cost of 200
        // becomes 250. A level that is missing from the table throws KeyNotFoundException.
        if (nextVipLevel > 0)
            currentDiamond += VipCommon.dicVipCost[nextVipLevel];

        labelCurrentVip.text = currentVipLevel.ToString();
        Vip_Util.SetVipICon(_vipIcon.gameObject, labelCurrentVip, currentVipLevel);
		// Clamps the next-level icon to max_level, so at level 10 it still shows 10.
		int nextLevel = Math.Min(VipCommon.max_level, nextVipLevel + 1);
		Vip_Util.SetVipICon(_nextVipIcon.gameObject, labelNextVip, nextLevel);
		// At or above max level the slider is full and the title container is hidden. The progress
		// label still shows current over current plus needed.
		if(currentVipLevel >=VipCommon.max_level) {
			sliderProgress.value = 1f;
			labelProgress.text = VipCommon.makeHighlightText(currentDiamond) +"/"+((nextDiamond+currentDiamond));
			containerTitle.gameObject.SetActive(false);
			return;
		}
		
		// The ratio is current / (current + needed): 250 current with 750 needed gives 0.25.
		sliderProgress.value =currentDiamond*1f/(nextDiamond+currentDiamond);
		labelProgress.text = VipCommon.makeHighlightText(currentDiamond) +"/"+((nextDiamond+currentDiamond));
		labelNeedDiamond.text = (nextDiamond ) +string.Empty;
		containerTitle.SetActive(true);		
	}

	/// <summary>
	/// Only the VIP and Recharge tabs show the bar, and only when the VIP feature is on; the
	/// recharge button appears only on the VIP tab.
	/// </summary>
	public void setDisplay(RechargeType type)
	{
        bool IsOpen = GlobalConfig.IsOpenVipMain && (type == RechargeType.VIP || type == RechargeType.Recharge);
        if ( IsOpen)
        {
            Singleton<RechargeAction>.Instance.AddNextDiamondListener(setVip);
            Vip_Sender.RequestNextVip((int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel);
        }
        else
        {
            Singleton<RechargeAction>.Instance.RemoveNextDiamondListener(setVip);
        }

        buttonRecharge.gameObject.SetActive(type == RechargeType.VIP);
        gameObject.SetActive(IsOpen);
	}

    /// <summary>
    /// Switches the open recharge window to the Recharge tab and records NeedVIP as the reason. It
    /// does nothing when no window is current.
    /// </summary>
    public void onRecharge()
    {
        UIRechargeWindow window = RechargeWindowLogic.Instance.CurrentWindow;
        if (window != null)
        {
            window.setCurrentType(RechargeType.Recharge);
            RechargeDataAmbush.setRechargeReason(RechargeDataAmbush.RechargeReason.NeedVIP);
        }
    }
}
