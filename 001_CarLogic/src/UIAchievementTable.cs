/*
 * Shows the achievement list as a wrap table with one row per achievement type. Each row shows the
 * first tier (star 1 to 3) that is still active or claimable, or the third tier once it has been
 * rewarded. RequestAchiveDataList asks the server for data, onReceiveAchiveList builds and sorts
 * tabelItems, and the wrap table then calls OnTaskItemChange to bind each visible row object to
 * its entry. Claiming goes OnButtonRewardClick, RequestNewWhenReceiveAchiveAward, then a redraw;
 * equipping a title goes OnButonUseTitleClick, a tween, then UpdateUserNameValue. Server replies
 * come through Achive_Action callbacks installed before each request, and lblCurrentTitle.text is
 * the shared marker of which title is equipped.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;

public class UIAchievementTable : MonoBehaviour
{
    public UIWrapTable TaskTableList;
    public UIToggle toggleAchievement;
    public UILabel lblAchievementEmpty;
    public UILabel lblProgressValue;
    public UISlider sliderRootBar;
    public UILabel lblCurrentTitle;

	private List<AchievementTableItem> tabelItems = new List<AchievementTableItem>();
    /// <summary>
    /// Holds the equipped title's achievement id, copied from Achive_Data when the list loads and
    /// overwritten when a new title is equipped.
    /// </summary>
    private int titleId = -1;
	
	/// <summary>
	/// Row currently marked as the equipped title, or the row just clicked while a title change is
	/// pending.
	/// </summary>
	private AchievementTableItem _currentVo = null;
    private GameObject _copy = null;
	
    /// <summary>
    /// Pairs one achievement entry with the widgets of whichever reused row object is showing it
    /// now; the widget fields are refreshed whenever uiCollections changes.
    /// </summary>
    class AchievementTableItem
    {
	    public UILabel lblAchievementTitle;
	    public UILabel lblAchievementTitleCopy;
	    public UILabel lblAchievementDesc;
	    public UISprite[] spriteStar = new UISprite[3];
	    public UISprite spriteCup;
	    public UILabel lblProgressValue;
	    public UISlider sliderProgressValue;
        public GameObject lblItemTexture;
	    public UILabel lblItemCount;
	    public GameObject btnReward;
	    public GameObject btnUseTitle;
        public GameObject lblCurrentTitle;

        public UIEventCollections uiCollections;
        public Achive_ItemVo dataVo;
    }

	public void OnInit()
    {
    }

    private void OnTaskItemChange(int index, Transform target)
    {
        // index is the wrap table position, so tabelItems must already be filled and sorted before
        // the table asks for rows.
        AchievementTableItem item = tabelItems[index];
        // Widget lookups run again only when the entry is shown on a different row object; other
        // calls only refresh text and state.
        UIEventCollections collections = target.GetComponent<UIEventCollections>();
        if (item.uiCollections != collections)
        {
            item.uiCollections = collections;
            item.lblAchievementTitle = item.uiCollections["LabelAchievementTitle"].GetComponent<UILabel>();
            item.lblAchievementTitleCopy = item.uiCollections["LabelAchievementTitleCopy"].GetComponent<UILabel>();
            item.lblAchievementDesc = item.uiCollections["LabelAchievementDesc"].GetComponent<UILabel>();
            for (int i = 1; i <= 3; i++)
            {
                item.spriteStar[i - 1] = item.uiCollections["SpriteFrontground" + i].GetComponent<UISprite>();
            }
            item.spriteCup = item.uiCollections["SpriteCup"].GetComponent<UISprite>();
            item.lblProgressValue = item.uiCollections["LableProgressValue"].GetComponent<UILabel>();
			item.sliderProgressValue = item.uiCollections["RootBar"].GetComponent<UISlider>();
            item.lblItemTexture = item.uiCollections["ItemTexture"].gameObject;
            item.lblItemCount = item.uiCollections["ItemCount"].GetComponent<UILabel>();
            item.btnReward = item.uiCollections["ButtonReward"];
			item.btnUseTitle = item.uiCollections["ButtonUseTitle"];
            item.lblCurrentTitle = item.uiCollections["SpriteCurrentTitle"];
        }

        item.lblAchievementTitle.text = item.dataVo.achiveItem_Name;
        item.lblAchievementTitleCopy.text = item.dataVo.title;
        item.lblAchievementDesc.text = item.dataVo.achiveItem_Desc;

        // Lights the stars below the current tier: for star 3, i=0 and i=1 pass (1<3, 2<3) and i=2
        // fails (3<3), while star 1 lights none.
        for (int i = 0; i <3 ; i++)
        {
            item.spriteStar[i].alpha = i+1 < item.dataVo.achiveItem_Star ? 1 : 0;
        }
	    // The third star overrides the loop and depends only on the rewarded status, so a fully
	    // claimed top tier shows all three stars.
	    item.spriteStar[2].alpha = (item.dataVo.achiveItem_Status == (int)AChieveItemStatus.REWARD) ? 1 : 0 ;
        
        switch(item.dataVo.achiveItem_Star)
        {
	    case 1:
            item.spriteCup.spriteName = "TaskWindow_tongchengjiu_Background_Normal";
		    break;
	    case 2:
		    item.spriteCup.spriteName = "TaskWindow_yinchengjiu_Background_Normal";
		    break;
            case 3:
            item.spriteCup.spriteName = "TaskWindow_jinchengjiu_Background_Normal";
		    break;
        }
        // The bracketed code is inline colour markup wrapping only the current progress, giving
        // for example "[B7E733]4[-]/10".
        item.lblProgressValue.text = "[B7E733]" + item.dataVo.achiveItem_Prog + "[-]" + "/" + item.dataVo.achiveItem_ProgLen;
        item.sliderProgressValue.value = (float)item.dataVo.achiveItem_Prog/ (float)item.dataVo.achiveItem_ProgLen;
        item.lblItemTexture.GetComponent<TextureTemplateViewCtrl>().SetTextureById(item.dataVo.rId, true);
		item.lblItemCount.text = "x" + item.dataVo.rValue.ToString();

		// Row objects are reused for different entries, so all three state widgets are hidden
		// first and only the one that applies is shown again.
		item.lblCurrentTitle.SetActive (false);
		item.btnUseTitle.SetActive (false);
        item.btnReward.SetActive(false);
        // A claimable entry shows only the reward button, whose parameter is the data entry that
        // OnButtonRewardClick reads back.
        if (item.dataVo.achiveItem_Status == (int)AChieveItemStatus.COMPLETE)
        {
            UIEventListener.Get(item.btnReward).onClick = OnButtonRewardClick;
            UIEventListener.Get(item.btnReward).parameter = item.dataVo;
            item.btnReward.SetActive(true);
        }
        else
        {
            // An entry counts as equipped when its title text equals the header label, and it
            // becomes _currentVo for the next title switch.
            if (item.dataVo.title == lblCurrentTitle.text)
			{
				item.lblCurrentTitle.SetActive(true);
				item.lblAchievementTitle.color = lblCurrentTitle.color;
				_currentVo = item;
                          
			}
			else
			{
				item.lblAchievementTitle.color = new Color(1.0f,1.0f,1.0f);
				// The use-title button appears only on a rewarded top-prize tier with a title; its
				// parameter is the whole row item, not the data entry, because
				// OnButonUseTitleClick needs the row's widgets.
				if (item.dataVo.achiveItem_Star == (int)AChievePrizeType.DIAMOND && 
					item.dataVo.achiveItem_Status == (int)AChieveItemStatus.REWARD&&item.dataVo.title != null)
				{
					UIEventListener.Get(item.btnUseTitle).onClick = OnButonUseTitleClick;
					UIEventListener.Get(item.btnUseTitle).parameter = item;
					
					D.Log(item.lblAchievementTitle.text);
					item.btnUseTitle.SetActive(true);
				}
				else
				{
					UIEventListener.Get(item.btnUseTitle).parameter = null;
				}
			}
        }
    }

    private void OnButtonRewardClick(GameObject go)
    {
        // Reads back the data entry that OnTaskItemChange attached to the reward button.
        Achive_ItemVo vo = UIEventListener.Get(go).parameter as Achive_ItemVo;
        Loading.ShowSimple(-1, true);
        // The award handler is installed before the request is sent and resets itself to a no-op
        // on its first call, so a later reply does not rerun this claim.
        Achive_Action.Instance.onReceiveAchiveAward = (int id) =>
        {
            Achive_Action.Instance.onReceiveAchiveAward = (i) => { };
            if (vo != null)
            {
                var obtainItems = new List<ObtainItemData>();
                // Builds a single reward item from the entry's reward id and count for the obtain
                // popup.
                var old = new ObtainItemData();
                old.nCount = vo.rValue;
                old.nTemplateId = vo.rId;
                obtainItems.Add(old);
                WindowPriorityMessageQueue.SendItemObtainMessage(obtainItems, string.Empty);

                // The status refresh is deferred until the obtain popup finishes.
                Action finishCallback = ()=>
                {
                    RequestNewWhenReceiveAchiveAward(vo);
                };

                MsgBoxObtainCommon.OnFinishCallBack = finishCallback;
                Singleton<SoundUtily>.Instance.PlayAchiveAward();
            }

        };
        Achive_Sender.RequestAchivementAward(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId, vo.achiveItem_Id);
    }

    private void RequestNewWhenReceiveAchiveAward(Achive_ItemVo vo)
    {
        // One-shot status handler; it ends the loading overlay shown by OnButtonRewardClick.
        Achive_Action.Instance.onReceiveAchiveStatus = () =>
        {
            Achive_Action.Instance.onReceiveAchiveStatus = () => { };
            // The claimed star is counted locally with a pre-increment, so a display of 4/30
            // becomes 5/30 before the bar is updated.
            lblProgressValue.text = (++Achive_Data.StarNumber) + "/" + Achive_Data.TotalAchiveNumber;
            sliderRootBar.value = (float)Achive_Data.StarNumber / Achive_Data.TotalAchiveNumber;
            // Rebuilds the tiers of the claimed achievement's type, indexed by star minus one, so
            // star values must lie in 1 to 3.
            Achive_ItemVo[] achies = new Achive_ItemVo[3];
            foreach (var old in Achive_Data.AchiveItemList)
            {
                if (old.achiveItem_AchiType == vo.achiveItem_AchiType)
                {
                    achies[old.achiveItem_Star - 1] = old;
                }
            }
            AchievementTableItem cur = null;
            for (int i = 0; i < tabelItems.Count; i++)
            {
                if (tabelItems[i].dataVo.achiveItem_Id == vo.achiveItem_Id)
                {
                    cur = tabelItems[i];
                    break;
                }
            }
            // Uses the same tier rule as onReceiveAchiveList: with tier 1 rewarded and tier 2
            // active, the row moves to tier 2; the loop stops at the first empty slot.
            for (int i = 0; i < 3 && achies[i] != null; i++)
            {
                if (achies[i].achiveItem_Status == (int)AChieveItemStatus.ACTIVE ||
                    achies[i].achiveItem_Status == (int)AChieveItemStatus.COMPLETE ||
                    (achies[i].achiveItem_Status == (int)AChieveItemStatus.REWARD&&i == 2))
                {
                    cur.dataVo = achies[i];
                    break;
                }
            }

            string tip = vo.title;
            switch (vo.achiveItem_Star)
            {
                // Only a claimed top-prize tier shows the new title in a message box.
                case (int)AChievePrizeType.DIAMOND:
                    tip = Singleton<UIText>.Instance.GetTextValue("Obtain_Title") + "[ff8c00]" + tip + "[-]";
                    MsgBox.Show(tip, MsgBoxType.OK_ONLY);
                    break;
                default:
                    break;
            }

            // WrapValue redraws the visible rows from the updated tabelItems without changing the
            // row count.
            TaskTableList.OnItemChange = OnTaskItemChange;
            TaskTableList.WrapValue();
            Loading.DismissSimple();
        };

        Achive_Sender.RequestAchivementStatus(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
    }

	/// <summary>
	/// Runs when the title tween finishes; it stores the new title in the player info and
	/// Achive_Data, updates the header, redraws, and re-enables the other use-title buttons.
	/// </summary>
	public void UpdateUserNameValue()
	{
        Singleton<GlobalData>.Instance.PlayerInfo.TitleId = _currentVo.dataVo.achiveItem_Id;
		Singleton<GlobalData>.Instance.PlayerInfo.Title = _currentVo.dataVo.title;
        titleId = _currentVo.dataVo.achiveItem_Id;
        Achive_Data.titleId = _currentVo.dataVo.achiveItem_Id;
        lblCurrentTitle.text = _currentVo.dataVo.title;
		// Hides the flying copy label at the end of its tween.
		_currentVo.lblAchievementTitleCopy.gameObject.SetActive(false);

        TaskTableList.OnItemChange = OnTaskItemChange;
        TaskTableList.WrapValue();

		OtherAchievementCanUse(true);
        // Ends the loading overlay started in OnButonUseTitleClick.
        Loading.DismissSimple();
	}
		
	private void OnButonUseTitleClick(GameObject go)
	{
		if (go == null)
		{
            return;
		}
		// The previously equipped row gets back its white title, its use-title button and its
		// handler, and loses the current marker.
		if (_currentVo != null && _currentVo.lblAchievementTitle.text == lblCurrentTitle.text && _currentVo.btnUseTitle != null)
		{
			_currentVo.lblAchievementTitle.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			UIEventListener.Get(_currentVo.btnUseTitle).onClick = OnButonUseTitleClick;
			UIEventListener.Get(_currentVo.btnUseTitle).parameter = _currentVo;
            _currentVo.btnUseTitle.SetActive(true);
            _currentVo.lblCurrentTitle.SetActive(false);
		}
        // Switches _currentVo to the clicked row before the request, because the reply handler
        // reads it.
        _currentVo = UIEventListener.Get(go).parameter as AchievementTableItem;
        ///////////修改称谓
        Achive_Action.Instance.onUpdateTittle = () =>
        {
            // The copy label is moved under the window's parent with its world position kept, then
            // tweened for half a second from the row title to the header label.
            _currentVo.lblAchievementTitleCopy.gameObject.SetActive(true);
            var originalPosition = _currentVo.lblAchievementTitleCopy.transform.position;
            _currentVo.lblAchievementTitleCopy.transform.parent = transform.parent;
            _currentVo.lblAchievementTitleCopy.transform.position = originalPosition;
            TweenPosition_World pos = UITweener.Begin<TweenPosition_World>(_currentVo.lblAchievementTitleCopy.gameObject,0.5f);
            _currentVo.lblAchievementTitleCopy.transform.position = _currentVo.lblAchievementTitle.transform.position;
            pos.from = _currentVo.lblAchievementTitleCopy.transform.position;
            pos.to = lblCurrentTitle.gameObject.transform.position;
            pos.ResetToBeginning();
            // When the tween finishes, UpdateUserNameValue commits the change.
            EventDelegate.Add(pos.onFinished,UpdateUserNameValue);
            pos.Play(true);
            _currentVo.lblAchievementTitle.color = new Color(1.0f, 0.7058824f, 0.0f);
            _currentVo.btnUseTitle.SetActive(false);
            _currentVo.lblCurrentTitle.SetActive(true);
            // Other use-title buttons are blocked while the animation runs.
            OtherAchievementCanUse(false);
        };

        Loading.ShowSimple(-1, true);
        Achive_Sender.UpdateTitle(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId, _currentVo.dataVo.achiveItem_Id);
	}

	/// <summary>
	/// Only use-title buttons that are visible have their collider toggled; hidden ones are left as
	/// they are.
	/// </summary>
	private void OtherAchievementCanUse(bool bCanUse)
	{
		int Count = tabelItems.Count;
		for (int i = 0; i < Count; i++)
		{
			AchievementTableItem vo = tabelItems[i];
			if (GameObjectTools.GetActive(vo.btnUseTitle) == true)
			{
				vo.btnUseTitle.transform.GetComponent<BoxCollider>().enabled = bCanUse;
			}
		}
	}
	
    public void RequestAchiveDataList()
    {
        // Does nothing unless the achievement tab toggle is on.
        if (!toggleAchievement.value)
        {
            return;
        }
        Loading.ShowSimple(-1, true);
        int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
        // Cached achievement data belongs to one player, so it is cleared when a different player
        // is logged in.
        if (Achive_Data.CachePlayerId != playerId)
        {
            Achive_Data.CleanData();
            Achive_Data.CachePlayerId = playerId;
        }
        // Removing before adding keeps the handler subscribed exactly once, even after repeated
        // calls.
        Achive_Action.Instance.onReceiveAchiveList -= onReceiveAchiveList;
        Achive_Action.Instance.onReceiveAchiveList += onReceiveAchiveList;
        // The full list is requested only when no types are cached; otherwise only the status is
        // refreshed.
        if (Achive_Data.AchiveTypeList.Count == 0)
        {
            Achive_Sender.RequestAchivementList(playerId);
        }
        else
        {
            Achive_Sender.RequestAchivementStatus(playerId);
        }
    }

    private void onReceiveAchiveList()
    {
        // Unsubscribes itself, so each RequestAchiveDataList call is handled once.
        Achive_Action.Instance.onReceiveAchiveList -= onReceiveAchiveList;
        tabelItems.Clear();
        foreach (var type in Achive_Data.AchiveTypeList)
        {
            Achive_ItemVo[] achies = new Achive_ItemVo[3];
            foreach (var item in Achive_Data.AchiveItemList)
            {
                if (item.achiveItem_AchiType == type)
                {
                    achies[item.achiveItem_Star - 1] = item;
                }
            }
            // Picks the first active or claimable tier, or tier 3 if it is rewarded; a type whose
            // tier 1 is missing, or whose lower tiers are all rewarded with no qualifying tier 3,
            // gets no row.
            for (int i = 0; i < 3 && achies[i] != null; i++)
            {
                if (achies[i].achiveItem_Status == (int)AChieveItemStatus.ACTIVE ||
                    achies[i].achiveItem_Status == (int)AChieveItemStatus.COMPLETE ||
                    (achies[i].achiveItem_Status == (int)AChieveItemStatus.REWARD&&i==2))
                {
                    D.Log(achies[i].achiveItem_AchiType + ":" + achies[i].achiveItem_AchiType);
                    tabelItems.Add(new AchievementTableItem() { dataVo = achies[i] });
                    break;
                }
            }
        }    
        sliderRootBar.value = (float)Achive_Data.StarNumber / Achive_Data.TotalAchiveNumber;
        lblProgressValue.text = Achive_Data.StarNumber + "/" + Achive_Data.TotalAchiveNumber;
        titleId = Achive_Data.titleId;
        // Finds the header title by matching the equipped achievement id against every item.
        foreach (var o in Achive_Data.AchiveItemList)
        {
            if (o.achiveItem_Id == titleId)
            {
                lblCurrentTitle.text = o.title;             
            }
        }
        tabelItems.Sort(SortTaskCompare);
        TaskTableList.OnItemChange = OnTaskItemChange;
        // Resets the wrap table to the new row count, starting at position zero.
        TaskTableList.UpdateWrapTable(tabelItems.Count, 0);
        Loading.DismissSimple();
    }
	
    /// <summary>
    /// Entries with the same status sort by higher star first, then by ascending id.
    /// </summary>
    static int SortTaskCompare(AchievementTableItem lhs, AchievementTableItem rhs)
    {

        if (lhs.dataVo.achiveItem_Status == rhs.dataVo.achiveItem_Status)
        {
            if (lhs.dataVo.achiveItem_Star == rhs.dataVo.achiveItem_Star)
            {
                return lhs.dataVo.achiveItem_Id - rhs.dataVo.achiveItem_Id;
            }
            else
            {
                return -lhs.dataVo.achiveItem_Star + rhs.dataVo.achiveItem_Star;
            }
        }
        else if (lhs.dataVo.achiveItem_Status == (int)AChieveItemStatus.REWARD && 
                 rhs.dataVo.achiveItem_Status == (int)AChieveItemStatus.COMPLETE ||
                 lhs.dataVo.achiveItem_Status == (int)AChieveItemStatus.COMPLETE && 
                 rhs.dataVo.achiveItem_Status == (int)AChieveItemStatus.REWARD)
        {
            return lhs.dataVo.achiveItem_Status - rhs.dataVo.achiveItem_Status;
        }
        else
        {
            return -lhs.dataVo.achiveItem_Status + rhs.dataVo.achiveItem_Status;
        }
    }
}
