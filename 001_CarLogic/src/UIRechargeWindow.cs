/*
 * Hosts the recharge window's tabs and shows one content view at a time, chosen by the
 * RechargeType held in _currentType. OnInit registers the window with RechargeWindowLogic, applies
 * the simple style when SceneRecharge asks for it, and shows or hides each tab by global config
 * flags. Tab toggles and the public setCurrentType both lead to _setCurrentType, which stores the
 * type and calls _showView. _showView then tells every view whether it is the active one, creating
 * the first-recharge, privileges and lucky-cat views lazily and asynchronously. While the window
 * is enabled, other popups and chat are paused, and closing runs and clears the static close
 * callback.
 */
using System;
using UnityEngine;

public class UIRechargeWindow : UIBase
{
	/// <summary>
	/// Static so a caller can set it before the window exists; both close paths invoke it and then
	/// set it to null, so a callback set for one opening does not carry over to the next.
	/// </summary>
	public static Action OnWindowCloseEvent = null;

	public UIToggle toggleFirstRecharge;
	public UIToggle toggleRecharge;
	public UIToggle toggleVIP;
	public UIToggle toggleLuckyCat;
	public UIToggle toggleMembershipCard;
	public UIToggle toggleSvip;
	public UIToggle toggleQQPrivileges;
	public UILabel toggleQQPrivilegesName;
	public Transform leftContainer;
	public Transform rightContainer;
	public GameObject buttonClose;
	public Transform tweenRoot;

	public Transform viewLuckyCat;
	/// <summary>
	/// Filled only by the async load in _createLuckyCat; until the load finishes, lucky cat display
	/// updates are skipped.
	/// </summary>
	private UILuckyCat _luckyCat = null;

	public Transform ViewFirstRecharge;
	public Transform ViewQqPrivileges;

	/// <summary>
	/// Starts at None so the first _setCurrentType with a real tab counts as a change and triggers
	/// _showView.
	/// </summary>
	private RechargeType _currentType = RechargeType.None;
	/// <summary>
	/// firstRecharge and qqPrivileges are created on first demand by _showView and reused
	/// afterwards.
	/// </summary>
	private UIFirstRecharge firstRecharge;
	private QQPrivileges qqPrivileges;

	public UIRecharge _recharge;
	public UIShowVIP _showVIP;

	public UITopVipBar _topVipBar;

	public MembershipCard _topMembershipCard;

	public SvipViewControl _topSvip;

	public override void OnInit()
	{
		// init(this) runs before the CurrentWindow access below, which reads from the same
		// RechargeWindowLogic instance.
		RechargeWindowLogic.Instance.init(this);

		base.OnInit();
		if (SceneRecharge.isSimple)
		{
			RechargeWindowLogic.Instance.CurrentWindow.setSimpleStyle();
		}
		// Hidden tabs matter later: setCurrentType checks activeInHierarchy to decide between
		// turning a toggle on and setting the type directly.
		toggleRecharge.gameObject.SetActive(GlobalConfig.IsOpenRecharge);
		toggleFirstRecharge.gameObject.SetActive(SceneRecharge.CheckCanFirstRecharge());
		toggleVIP.gameObject.SetActive(GlobalConfig.IsOpenVipMain);
		_topVipBar.gameObject.SetActive(GlobalConfig.IsOpenVipMain);
		toggleSvip.gameObject.SetActive(GlobalConfig.IsOpenSvip);
		toggleLuckyCat.gameObject.SetActive(GlobalConfig.IsOpenLuckyCat);
		toggleMembershipCard.gameObject.SetActive(GlobalConfig.IsOpenMember);
		toggleQQPrivileges.gameObject.SetActive(GlobalConfig.IsOpenQQvip); //QQ会员关闭就不显示特权入口
		// The tab label is looked up from one of two localization keys, chosen by the platform
		// type that GetPf returns.
		if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
		{
			toggleQQPrivilegesName.text = Singleton<UIText>.Instance.GetTextValue("黄钻特权");
		}
		else
		{
			toggleQQPrivilegesName.text = Singleton<UIText>.Instance.GetTextValue("蓝钻特权");
		}
	}

	public override void OnRelease()
    {
        // Resetting to None after the callback makes _showView hide every view before the base
        // release.
        RechargeWindowLogic.Instance.uninit();
		if (OnWindowCloseEvent != null)
		{
			OnWindowCloseEvent();
		}
		OnWindowCloseEvent = null;
		_setCurrentType(RechargeType.None);
		base.OnRelease();
    }

    public void OnEnable()
    {
        // The same SceneId.Recharge key is passed to the matching Resume calls in OnDisable, so
        // each pause is lifted under the same name.
        SceneLovers.Pause(SceneId.Recharge.ToString());
        ChatSpeakerPool.Instance.Pause(SceneId.Recharge.ToString());
        UIInvitationAlert.Pause(SceneId.Recharge.ToString());
    }

    public void OnDisable()
    {
        SceneLovers.Resume(SceneId.Recharge.ToString());
        ChatSpeakerPool.Instance.Resume(SceneId.Recharge.ToString());
        UIInvitationAlert.Resume(SceneId.Recharge.ToString());
    }

    /// <summary>
    /// Also resets the SceneRecharge simple flag, so the next opening uses the full style unless it
    /// is set again.
    /// </summary>
    public void onClose()
	{
		if (OnWindowCloseEvent != null)
		{
			OnWindowCloseEvent();
		}
		OnWindowCloseEvent = null;
		SceneRecharge.isSimple = false;
		GameObject.Destroy(gameObject);
		RechargeDataAmbush.setRechargeReason(RechargeDataAmbush.RechargeReason.None);
	}

	#region ToggleEvent

	/// <summary>
	/// Each tab handler ignores the toggle turning off, because switching tabs can also report the
	/// previous tab going false; only the tab turning on changes the type.
	/// </summary>
	public void onToggleFirstRecharge()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
        _setCurrentType(RechargeType.FirstRecharge);

	}

	public void onToggleRecharge()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
        _setCurrentType(RechargeType.Recharge);
	}

	public void onToggleVIP()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
        _setCurrentType(RechargeType.VIP);
	}

	public void onToggleLuckyCat()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
        _setCurrentType(RechargeType.LuckyCat);
	}


	public void onToggleMembershipCard()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
		_setCurrentType(RechargeType.MembershipCard);
	}

	public void onToggleSvip()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
		_setCurrentType(RechargeType.Svip);
	}

	public void onToggleQQPrivileges()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
        _setCurrentType(RechargeType.QQPrivileges);
	}


	#endregion

	/// <summary>
	/// Reapplies display for the current type without changing it.
	/// </summary>
	public void refreshUI()
	{
		_showView();
	}

	#region 参入场景处理

	/// <summary>
	/// Hides the left tab column, centers the right content horizontally and raises it by 20 units,
	/// shows the close button, plays the scale-in tween and turns off AutoTopWidget on the UIPopZ.
	/// </summary>
	public void setSimpleStyle()
	{
		gameObject.GetComponent<UIPopZ>().AutoTopWidget = false;
		leftContainer.gameObject.SetActive(false);
		rightContainer.localPosition = new Vector3(0, rightContainer.localPosition.y + 20, rightContainer.localPosition.z);
		buttonClose.SetActive(true);
		tweenRoot.GetComponent<TweenScale>().Play(true);
	}

	#endregion

	/// <summary>
	/// Selects a tab from code. If its toggle exists and is visible and already on, _showView is
	/// called directly to refresh. If the toggle is visible but off, the toggle is turned on and
	/// the change is left to its change handling. If the toggle is missing or hidden, _currentType
	/// is set directly so the view still shows. Example: VIP with toggleVIP hidden by IsOpenVipMain
	/// goes straight to _setCurrentType(VIP).
	/// </summary>
	public void setCurrentType(RechargeType type)
	{
		switch (type)
		{
			case RechargeType.FirstRecharge:
				if (toggleFirstRecharge && toggleFirstRecharge.gameObject.activeInHierarchy)
				{
					if (toggleFirstRecharge.value)
					{
						_showView();
					}
					else
					{
						toggleFirstRecharge.value = true;
					}
				}
				else
				{
					_setCurrentType(type);
				}
				break;
			// MonthCard has no tab of its own and opens the Recharge tab. In the hidden-tab branch
			// _currentType becomes Recharge, so the recharge page is shown.
			case RechargeType.MonthCard:
			case RechargeType.Recharge:
				if (toggleRecharge && toggleRecharge.gameObject.activeInHierarchy)
				{
					if (toggleRecharge.value)
					{
						_showView();
					}
					else
					{
						toggleRecharge.value = true;
					}
				}
				else
				{
					_setCurrentType(RechargeType.Recharge);
				}
				break;
			case RechargeType.VIP:
				if (toggleVIP && toggleVIP.gameObject.activeInHierarchy)
				{
					if (toggleVIP.value)
					{
						_showView();
					}
					else
					{
						toggleVIP.value = true;
					}
				}
				else
				{
					_setCurrentType(type);
				}
				break;
			case RechargeType.LuckyCat:
				if (toggleLuckyCat && toggleLuckyCat.gameObject.activeInHierarchy)
				{
					if (toggleLuckyCat.value)
					{
						_showView();
					}
					else
					{
						toggleLuckyCat.value = true;
					}
				}
				else
				{
					_setCurrentType(type);
				}
				break;
			case RechargeType.MembershipCard:
				if (toggleMembershipCard && toggleMembershipCard.gameObject.activeInHierarchy)
				{
					if (toggleMembershipCard.value)
					{
						_showView();
					}
					else
					{
						toggleMembershipCard.value = true;
					}
				}
				else
				{
					_setCurrentType(type);
				}
				break;
			case RechargeType.Svip:
				if (toggleSvip && toggleSvip.gameObject.activeInHierarchy)
				{
					if (toggleSvip.value)
					{
						_showView();
					}
					else
					{
						toggleSvip.value = true;
					}
				}
				else
				{
					_setCurrentType(type);
				}
				break;
			case RechargeType.QQPrivileges:
				if (toggleQQPrivileges && toggleQQPrivileges.gameObject.activeInHierarchy)
				{
					if (toggleQQPrivileges.value)
					{
						_showView();
					}
					else
					{
						toggleQQPrivileges.value = true;
					}
				}
				else
				{
					_setCurrentType(type);
				}
				break;
			// None logs a warning and hides all views.
			case RechargeType.None:
				D.LogWarning("Make sure you need use None!!!");
				_setCurrentType(RechargeType.None);
				break;
			default: break;
		}
	}

	/// <summary>
	/// Selecting the same type again does nothing here, which is why setCurrentType calls _showView
	/// itself when a toggle is already on.
	/// </summary>
	private void _setCurrentType(RechargeType type)
	{
		if (type != _currentType)
		{
			_currentType = type;
			_showView();
		}
	}

    /// <summary>
    /// Passes true only to the view that matches _currentType, so only that view is shown; the
    /// other views get false.
    /// </summary>
    private void _showView()
    {
		// Loaded only when first needed. The callback re-reads _currentType because the tab may
		// have changed during the load, and it refreshes the window's UIPopZ after the new view is
		// added.
		if (firstRecharge == null && _currentType == RechargeType.FirstRecharge)
		{
			UIFirstRecharge.ShowInView(ViewFirstRecharge, delegate(UIFirstRecharge obj)
			{
				firstRecharge = obj;
				GetComponent<UIPopZ>().Reflash();
				if (firstRecharge != null)
				{
					firstRecharge.SetDisplay(_currentType == RechargeType.FirstRecharge);
				}
			});
		}
		else if (firstRecharge != null)
		{
			firstRecharge.SetDisplay(_currentType == RechargeType.FirstRecharge);
		}

		//QQ特权
		if (qqPrivileges == null && _currentType == RechargeType.QQPrivileges)
		{
			QQPrivileges.ShowInView(ViewQqPrivileges, delegate(QQPrivileges obj) 
			{
				qqPrivileges = obj;
				GetComponent<UIPopZ>().Reflash();
				if (qqPrivileges != null)
				{
					qqPrivileges.SetDisplay(_currentType == RechargeType.QQPrivileges);
				}
			});
		}
		else if (qqPrivileges != null)
		{
			qqPrivileges.SetDisplay(_currentType == RechargeType.QQPrivileges);
		}


		// These views are scene references that may be unset; each one is shown only for its own
		// type.
		if (_recharge != null)
		{
			_recharge.setDisplay(_currentType == RechargeType.Recharge);
		}
		if (_showVIP != null)
		{
			_showVIP.setDisplay(_currentType == RechargeType.VIP);
		}
		if (_luckyCat != null)
		{
			_luckyCat.setDisplay(_currentType == RechargeType.LuckyCat);
		}

		if (_topVipBar != null)
		{
			// The VIP bar receives the whole type and decides its own display.
			_topVipBar.setDisplay(_currentType);
		}
		//会员卡用
		if (_topMembershipCard != null)
		{
			// For MembershipCard the header gets UpdateInfo; for any other type it is deactivated.
			if (_currentType == RechargeType.MembershipCard)
				_topMembershipCard.UpdateInfo();
			else
				_topMembershipCard.gameObject.SetActive(false);
		}

		if (_topSvip != null)
		{
			if (_currentType == RechargeType.Svip)
			{
				_topSvip.gameObject.SetActive(true);
			}
			else
			{
				_topSvip.gameObject.SetActive(false);
			}
		}

        // Placed after the display calls because _luckyCat is still null on first selection; the
        // load callback applies display when the prefab arrives.
        if (_currentType == RechargeType.LuckyCat && _luckyCat == null)
        {
            _createLuckyCat();
        }
    }

    /// <summary>
    /// Instantiates the loaded prefab under viewLuckyCat, keeping its local transform. Display is
    /// set from _currentType at arrival time, and the nearest UIPopZ above the new object is then
    /// refreshed.
    /// </summary>
    private void _createLuckyCat()
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/HotScene/LuckyCat", (obj, data) =>
        {
            GameObject tempGo = GameObject.Instantiate(obj);
            UILuckyCat cat = tempGo.GetComponent<UILuckyCat>();
            cat.transform.SetParent(viewLuckyCat.transform, false);
            _luckyCat = cat;
            _luckyCat.setDisplay(_currentType == RechargeType.LuckyCat);
            UIPopZ ss = NGUITools.FindInParents<UIPopZ>(cat.gameObject);
            ss.Reflash();

        }, null);
    }
}
