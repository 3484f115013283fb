/*
 * Global popup that lists award items and waits for close or confirm. PopShow stores the position
 * offsets, the source data and an optional callback, then shows the singleton. Once the prefab is
 * built, onBuildFinish parents it under the camera, finds the AwardList, starts listening for UI
 * messages and turns the stored data into AwardItemVo rows. These rows go to the list through
 * SetAwardListData. Either button runs the callback and then Dismiss, which clears the callback
 * and destroys the popup object.
 */
using UnityEngine;

using System.Collections.Generic;

public class AwardMain : GlobalUI<AwardMain>,IInit
{
    private System.Action callback;
	private UIHandler handler;
	public AwardList awardListView;
	/// <summary>
	/// Screen offsets used in onBuildFinish; z is added to a base depth of -50.
	/// </summary>
	public int m_x;
	public int m_y;
	public int m_z;
	private bool m_isTemplateId=false;

    private List<int> listTemp = new List<int>();
    private Dictionary<int, int> m_datas = new Dictionary<int, int>();

	public void Init(){

	}

    private static AwardMain awardMain = null;

	public void PopShow(int _z=0, List<int> listData = null, bool isTemplateId = false, System.Action action = null, Dictionary<int,int> datas=null,int _x=0,int _y=0)
	{
		awardMain = Singleton<AwardMain>.Instance;
		m_x = _x;
		m_y = _y;
		m_z = _z;
        // Stored by reference; used only when datas is null.
        listTemp = listData;
		m_isTemplateId=isTemplateId;
		m_datas=datas;
        // A null action leaves any earlier callback in place; Dismiss is what clears it.
        if (action != null)
            callback = action;
        awardMain.Show();
	}

    protected override void Show()
    {
        base.Show();
    }

    protected override string PrefabPath
    {
        get
        {
            return "Public/UI/Prefabs/Award/AwardUI";
        }
    }
	/// <summary>
	/// Hides the popup by moving it to y -9999 instead of deactivating it. The message listener is
	/// attached only while the popup is visible.
	/// </summary>
	protected override void setActive(bool active){
		if(target!=null){
			if(active){
				Vector3 pos=target.transform.localPosition;
				pos.y=0;
				target.transform.localPosition=pos;
				handler.AddListener(onMessage);
			}else{
				Vector3 pos1=target.transform.localPosition;
				pos1.y=-9999;
				target.transform.localPosition=pos1;
				handler.RemoveListener(onMessage);
			}
		}
	}

	protected override void onBuildFinish ()
	{
		base.onBuildFinish ();
        GameObject camera = GameObject.Find("Camera");
        if (camera != null)
        {
            target.transform.parent = camera.transform;
        }

		// Example: m_z 10 places the popup at depth -40.
		target.transform.localPosition=new Vector3(m_x,m_y,-50+m_z);

		// Finds the instance Unity names "AwardUI(Clone)" after instantiating the AwardUI prefab.
		awardListView = GameObject.Find("AwardUI(Clone)").GetComponentInChildren<AwardList>();
        handler = UIHandler.Current;
		handler.AddListener(onMessage);

		connectUI();
		// Runs after awardListView is found, because SetAwardListData only hands the rows over
		// when the view exists.
		initListData();
		D.Log("On Build finish");
	}
	
	private void connectUI(){

    }

	private void initListData()
	{
		List<AwardItemVo> listDataTemp = new List<AwardItemVo>();
		// The datas dictionary takes priority: keys -5 to -1 are template ids shown with the value
		// as their count. Any other key is a shop item id, resolved to a template and its mall
		// item.
		if(m_datas!=null){//(templateID,count)==>道具ID,数量
			foreach(KeyValuePair<int, int> itemData in m_datas)
			{
				//小于零视为templateId
				if(itemData.Key >= -5 && itemData.Key <= -1)
				{
					ItemTemplateInfo itemTemp = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(itemData.Key);
					//					1XX是车  2XX是头像  3XX是称号  4XX是特效	5XX是灯    xx是0 1 2 3 4 5   6XX 是金钱
					if(itemTemp!=null)
					{
						AwardItemVo awardItem = new AwardItemVo();
						awardItem.icon = itemTemp.m_pic;
						awardItem.name = itemTemp.m_itemName;
						awardItem.type = itemTemp.m_mainItemType;
						awardItem.itemClass = itemTemp.m_itemClass;
						awardItem.count = itemData.Value;
						listDataTemp.Add(awardItem);
					}
				}
				else
				{
					
					int templateId = ShopDataManager.GetInstance().GetTemplateIdByShopItemId(itemData.Key);
					MallItemVo mallItemVo= ShopDataManager.GetInstance().GetItemInfoByTemplateId(templateId);
					
					if(mallItemVo!=null)
					{
						AwardItemVo awardItem = new AwardItemVo();
						awardItem.icon = mallItemVo.Template_pic;
						awardItem.name = mallItemVo.Template_itemName;
						awardItem.type = mallItemVo.Template_mainItemType;
						awardItem.itemClass = mallItemVo.Template_itemClass;
						// Type 1 takes its score from the car score lookup and type 2 from base
						// glamour. Those two types show valid days from the shop item; other types
						// show the dictionary value as their count.
						if(awardItem.type == 1){
							awardItem.score = ShopDataManager.GetInstance().GetCarScoreByTemplateId(templateId);
						}
						if(awardItem.type == 2){
							awardItem.score = mallItemVo.Template_BaseGlamour;
						}
						
						if(awardItem.type == 1 || awardItem.type == 2){
                             awardItem.days = ShopDataManager.GetInstance().GetValidDateByShopItemId(itemData.Key);
						}else{
							awardItem.count = itemData.Value;
						}
						listDataTemp.Add(awardItem);
					}
		        }
            }
		}
		else
		{
			//是临时道具
			if(m_isTemplateId){
				for(int i=0;i<listTemp.Count;i++){//模板ID
					int templateId = listTemp[i];
					MallItemVo mallItemVo= ShopDataManager.GetInstance().GetItemInfoByTemplateId(templateId);
					
					if(mallItemVo!=null){
						AwardItemVo awardItem = new AwardItemVo();
						awardItem.icon = mallItemVo.Template_pic;
						awardItem.name = mallItemVo.Template_itemName;
						awardItem.type = mallItemVo.Template_mainItemType;
						awardItem.itemClass = mallItemVo.Template_itemClass;
						if(awardItem.type == 1){
							awardItem.score = ShopDataManager.GetInstance().GetCarScoreByTemplateId(templateId);
						}
						if(awardItem.type == 2){
							awardItem.score = mallItemVo.Template_BaseGlamour;
						}
						
						if(awardItem.type == 1 || awardItem.type == 2){
							// Template ids have no shop item of their own, so the first shop
							// entry's valid time is used.
							awardItem.days = mallItemVo.ShopItemList[0].m_validDate;
						}else{
							awardItem.count = mallItemVo.ShopItem_count;
						}
						listDataTemp.Add(awardItem);
					}
				}
			}else{
				for(int i=0;i<listTemp.Count;i++){//商城道具ID

					D.Log("--------listTemp["+i+"] = "+listTemp[i]);
					
					int templateId = ShopDataManager.GetInstance().GetTemplateIdByShopItemId(listTemp[i]);
					MallItemVo mallItemVo= ShopDataManager.GetInstance().GetItemInfoByTemplateId(templateId);
					
					if(mallItemVo!=null)
					{
						AwardItemVo awardItem = new AwardItemVo();
						awardItem.icon = mallItemVo.Template_pic;
						awardItem.name = mallItemVo.Template_itemName;
						awardItem.type = mallItemVo.Template_mainItemType;
						awardItem.itemClass = mallItemVo.Template_itemClass;
						if(awardItem.type == 1){
							awardItem.score = ShopDataManager.GetInstance().GetCarScoreByTemplateId(templateId);
						}
						if(awardItem.type == 2){
							awardItem.score = mallItemVo.Template_BaseGlamour;
						}
						
						if(awardItem.type == 1 || awardItem.type == 2){
                            awardItem.days = ShopDataManager.GetInstance().GetValidDateByShopItemId(listTemp[i]);
						}else{
							awardItem.count = mallItemVo.ShopItem_count;
						}
						listDataTemp.Add(awardItem);
					}
				}
			}
			
		}


        // Ids whose lookup returns null are skipped, so the list can be shorter than the input.
        SetAwardListData(listDataTemp);
	}

	protected override void onDestroyTarget ()
	{
		base.onDestroyTarget ();
		// The listener is removed because the popup object is going away.
		if (handler != null)
        {
			handler.RemoveListener(onMessage);
		}
	}
    /*unity对象作为引用如果单例需要置空*/
	public override void Dismiss(){
		base.Dismiss ();
        if (callback != null) {
            callback = null;
        }
        // Destroys the popup object itself.
        GameObject.Destroy(target);
    }
	
	private void onMessage(UIMessage msg)
    {
        if (msg != null)
        {
            if (msg.Type == FunctionType.BUTTON_CLICK)
            {
                // The close button sends BUTTON_CLICK and the confirm button sends COMMON_CLICK.
                // Both run the callback before Dismiss, because Dismiss clears it.
                if (msg.Script.name == "Award_Close_Button")
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    Dismiss();
				}
            }
			//为了跟书城区分开
			if (msg.Type == FunctionType.COMMON_CLICK)
			{
				if (msg.Script.name == "Award_Confirm_Button")
				{
                    if (callback != null)
                    {
                        callback();
                    }
                    Dismiss();
				}
			}
		}
	}

	public void SetAwardListData(List<AwardItemVo> listData)
	{
		if(awardListView != null)
		{
			// Replaces the view's list by reference, then resets the table so that rows and count
			// are redrawn.
			awardListView.awardItemList = listData;
			UpdateAwardList();
		}else{
			D.Log("awardListView is null");
		}
	}

	//动态item数量改变
	public void UpdateAwardList()
	{
		// Before AwardList.Start has run, the table is null and nothing redraws.
		if(awardListView.table != null)
		{
			awardListView.table.Reset();
		}
	}
}
