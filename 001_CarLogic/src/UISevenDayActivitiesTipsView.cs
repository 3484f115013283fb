/*
 * A popup that lists one row per day in a wrap table and lets the player claim each day's rewards.
 * Init stores the titles and day entries and sizes the table, and OnItemChange then fills each
 * reused row from its entry's type. Types 1, 0 and 2 show the claim button, the in-progress or
 * go-to button, and the already-claimed mark. A claim click records the row and the entry index,
 * sets a pending flag and sends the request. When the view model raises TakeRewark, ShowReward
 * shows the obtained items, marks the entry claimed and refreshes the owning window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISevenDayActivitiesTipsView : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start only when the close child exists, so it stays null otherwise.
    /// </summary>
    protected UIButton btnClose;

    public UIWrapTable wrapTable;

    private string[] names;

    /// <summary>
    /// Row count comes from names.Length, but rows read this list, so it needs at least that many
    /// entries.
    /// </summary>
    private List<SevenDayActivitiesViewModel.EachDayViewInfo> itemLists;

    public Transform tranAwardDetail;

    public Transform tanWindow;

    /// <summary>
    /// Row transform of the most recent claim click; ShowReward switches its buttons.
    /// </summary>
    private Transform tran;
    /// <summary>
    /// Entry index of the most recent claim, found by matching the row title.
    /// </summary>
    private int index_;
    /// <summary>
    /// Only a claim click from this view sets this, so ShowReward ignores reward events it did not
    /// request.
    /// </summary>
    private bool isGetPrize = false;

    private void Awake()
    {
        wrapTable.OnItemChange = OnItemChange;
        //添加领取奖励的监听
        Singleton<SevenDayActivitiesViewModel>.Instance.TakeRewark -= ShowReward;
        // Removing before adding keeps this handler registered at most once on the shared view
        // model.
        Singleton<SevenDayActivitiesViewModel>.Instance.TakeRewark += ShowReward;
    }
    //按钮事件监听
    private void Start()
    {
        // Without a close child no close handler is attached.
        if (transform.Find("SpriteBg/closeBtn"))
        {
            btnClose = transform.Find("SpriteBg/closeBtn").gameObject.GetComponent<UIButton>();
            NGUIEvent.AddClick(btnClose, () =>
            {
                OnCloseButtonClick();
            });
        }
    }

	//初始化
	public void Init(string[] _names, List<SevenDayActivitiesViewModel.EachDayViewInfo> _itemLists)
    {
		//赋值
        names = _names;
        // Must run before rows are drawn, because OnItemChange indexes this list.
        itemLists = _itemLists;
		//调用wrtaptable控件的初始化函数
        wrapTable.UpdateWrapTable(names.Length);
    }
	//初始化wrapTable控件
    private void OnItemChange(int index, Transform tran)
    {
		//获取每天的标题
        tran.Find("Title/LabelTitle").GetComponent<UILabel>().text = itemLists[index].name;
        //领取状态
        if (itemLists[index].type == 1 && tran.Find("WrapTable/GetPrizeBtn"))
        {
			//获取领取奖励按钮
            GameObject go = tran.Find("WrapTable/GetPrizeBtn").gameObject;
            go.SetActive(true);
			//添加按钮事件监听
            UIButton btnGetPrize = go.GetComponent<UIButton>();
            // The closure captures this row's transform, which ShowReward later uses to update
            // that same row.
            NGUIEvent.AddClick(btnGetPrize, () =>
            { 
                this.tran = tran;
                isGetPrize = true;
                // The entry is found by title text rather than by the row index, and the first
                // equal name wins. If none match, index_ keeps its previous value.
                for (int i = 0; i < itemLists.Count; i++)
                {
                    if (itemLists[i].name.Equals(tran.Find("Title/LabelTitle").GetComponent<UILabel>().text))
                    {
                        index_ = i;
                        break;
                    }
                }
                //向服务器发送领取奖励的请求
                SevenDayActivitiesSender.RequestTakeRewark(itemLists[index_].id);
            });
				
            //设置已领取奖励按钮不可见
            tran.Find("WrapTable/GetPrizeAlready").gameObject.SetActive(false);
            tran.Find("WrapTable/GoToTaskViewBtn").gameObject.SetActive(false);
            NGUIExtension.Find<GameObject>(tran, "WrapTable/GoingOnBtn").gameObject.SetActive(false);
            
            //根据进度设置显示的数据
            tran.Find("LabelProgress").GetComponent<UILabel>().text = itemLists[index].progress;
        }
        //进行中的状态
        else if (itemLists[index].type == 0 && tran.Find("WrapTable/GetPrizeBtn"))
        {
            //设置领取奖励按钮不可见
            tran.Find("WrapTable/GetPrizeBtn").gameObject.SetActive(false);
            tran.Find("WrapTable/GetPrizeAlready").gameObject.SetActive(false);
            //根据前往类型，决定是否显示‘进行中’
            if (itemLists[index].jumpType == -1)
            {
                GameObject go = NGUIExtension.Find<GameObject>(tran, "WrapTable/GoingOnBtn").gameObject;
                go.SetActive(true);
                GameObject btnJump = NGUIExtension.Find<GameObject>(tran, "WrapTable/GoToTaskViewBtn").gameObject;
                btnJump.SetActive(false);
            }
            else
            {
                GameObject btnJump = NGUIExtension.Find<GameObject>(tran, "WrapTable/GoToTaskViewBtn").gameObject;
                btnJump.SetActive(true);
                NGUIExtension.Find<GameObject>(tran, "WrapTable/GoingOnBtn").gameObject.SetActive(false);
                UIButton btnGo = btnJump.GetComponent<UIButton>();
                NGUIEvent.AddClick(btnGo, () =>
                {
                    // The captured row index selects the jump path and type at click time.
                    OnButtonGoToClick(index);
                });
            }
         
			//根据进度设置显示的数据
            tran.Find("LabelProgress").GetComponent<UILabel>().text = itemLists[index].progress;
        }
        //已完成状态
        else if (itemLists[index].type == 2 && tran.Find("WrapTable/GetPrizeBtn"))
        {
            //设置领取奖励按钮不可见
            tran.Find("WrapTable/GetPrizeBtn").gameObject.SetActive(false);
            //设置已领取奖励按钮可见
            tran.Find("WrapTable/GetPrizeAlready").gameObject.SetActive(true);
            //设置按钮不可见
            tran.Find("WrapTable/GoToTaskViewBtn").gameObject.SetActive(false);
            NGUIExtension.Find<GameObject>(tran, "WrapTable/GoingOnBtn").gameObject.SetActive(false);
            //根据进度显示数据
            tran.Find("LabelProgress").GetComponent<UILabel>().text = itemLists[index].progress;
        }
        //初始化奖励道具
        tran.GetComponent<SevenDayActivitiesEachDayItemViewCtrl>().Init(itemLists[index].itemInfos);
    }
    //关闭窗口
    private void OnCloseButtonClick()
    {
        // Destroying the object triggers OnDestroy, which unsubscribes from the reward event.
        Destroy(gameObject);
    }
    public void ShowReward()
    {
        if (isGetPrize)
        {
            // Cleared first, so a repeated event for the same request does nothing.
            isGetPrize = false;
            List<ObtainItemData> list = new List<ObtainItemData>();
            // Each reward becomes one obtain entry: num gives the count, id the template id and
            // time the days.
            for (int i = 0; i < itemLists[index_].itemInfos.Count; i++)
            {
                ObtainItemData obtainItemData = new ObtainItemData();
                obtainItemData.nCount = itemLists[index_].itemInfos[i].num;
                obtainItemData.nTemplateId = itemLists[index_].itemInfos[i].id;
                obtainItemData.nDays = itemLists[index_].itemInfos[i].time;
                list.Add(obtainItemData);

            }
            WindowPriorityMessageQueue.SendItemObtainMessage(list, string.Empty);

            //修改按钮状态
            itemLists[index_].type = 2;
            //修改ICON状态
            Singleton<SevenDayActivitiesViewModel>.Instance.activityMissionData.missionStates[itemLists[index_].index] = 2;
            tran.Find("WrapTable/GetPrizeBtn").gameObject.SetActive(false);
            //设置已领取奖励按钮可见
            tran.Find("WrapTable/GetPrizeAlready").gameObject.SetActive(true);
            //刷新ICON状态
            tanWindow.GetComponent<UISevenDayActivitiesWindow>().OnUpdateEachDayInfo(Singleton<SevenDayActivitiesViewModel>.Instance.activityMissionData);
        }
    }
    //前往按钮事件
    public void OnButtonGoToClick(int index)
    {
        //根据item信息，获取具体类型
        string path = itemLists[index].jumpStr;
        int type = itemLists[index].jumpType;
        JumpReal(path, type);
    }
    private void JumpReal(string path, int type)//道具使用途径跳转
    {
        string tip = string.Empty;
        // The call may return a message through tip, which is then shown as a toast for 2 seconds.
        UtilsEx.GlobalJumpOrBuy(path, out tip, null, type);
        if (!string.IsNullOrEmpty(tip))
        {
            Toast.MakeText(tip, 2f, ToastMark.correct);
        }
    }
    private void Update()
    {
    }
    //选中领取奖励的道具显示
    public void OnShowAwardDetailView(int id, int num, int day)
    {
        tranAwardDetail.gameObject.SetActive(true);
        //获取物品信息
        ItemTemplateInfo itemInfoTemplate =
            ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(id);
        //显示icon
        tranAwardDetail.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().
            SetTextureById(id, true);
        //显示名称
        tranAwardDetail.Find("LabelName").GetComponent<UILabel>().text = itemInfoTemplate.m_itemName;
        //显示描述
        tranAwardDetail.Find("LabelDes").GetComponent<UILabel>().text = itemInfoTemplate.m_description;
        //显示数量
        UILabel uiLabel = tranAwardDetail.Find("LabelCountOrTime").GetComponent<UILabel>();
        //物品类型
        int type = itemInfoTemplate.m_mainItemType;
        // For item types 1, 2 and 7 the label shows a duration. For example, day 0 shows the
        // permanent text, day 5 shows 5 followed by the hours text, and a negative day leaves the
        // label unchanged. Other types show the count.
        if (type == 1 || type == 2 || type == 7)
        {
            if (day == 0)
            {
                uiLabel.text = UIText.Str("永久");
            }
            else if (day > 0)
            {
                uiLabel.text = day + UIText.Str("小时");
            }
        }
        else
        {
            uiLabel.text = UIText.Str("数量：") + num;
        }
    }
    private void OnDisable()
    {
        // A reward event that arrives after the view is disabled will not show items or change
        // rows.
        isGetPrize = false; 
    }
    private void OnDestroy()
    {
        // Unsubscribing stops the singleton from calling back into a destroyed view.
        Singleton<SevenDayActivitiesViewModel>.Instance.TakeRewark -= ShowReward;
    }
}
