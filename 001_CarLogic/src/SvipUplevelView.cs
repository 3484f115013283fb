/*
 * Shows the Svip level-up popup, listing the powers and gift items for the player's current level.
 * SetSvipUplevelView loads the prefab asynchronously, stores the new component as Instance, adds
 * the caller's callback to OnClose and calls init. init fills two wrap tables whose item callbacks
 * read the lists it built. close invokes OnClose(true) and destroys the popup.
 */
using UnityEngine;
using CarLogic;
using System;
using System.Collections.Generic;

public class SvipUplevelView : MonoBehaviour {
	
	public UIWrapTable MarquisPowerList;
	public UIWrapTable GifeList;
	public UILabel SvipLevel;
	private List<SvipGiftInfo> LevelList;
	private List<int> MarquisPower;
	private static SvipUplevelView instance = null;
	private static System.Action<bool> dss;
	public static SvipUplevelView Instance {
		get { return instance;}
		set { instance = value;}
	}
	
	/// <summary>
	/// Starts as an empty lambda, so the call in close works when no callback was added, and +=
	/// appends to it.
	/// </summary>
	public System.Action<bool> OnClose = c => {};
	
	void Start () {
	}

	public static void SetSvipUplevelView(System.Action<bool> isOnClose,Transform Mother=null) {
		
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/HotScene/SvipUpLevelView", (bg, oa)=>{
			GameObject GO =GameObject.Instantiate(bg) as GameObject ;
			
			if(Mother!=null){
				GO.transform.parent = Mother;
				GO.transform.localPosition = Vector3.zero;
				GO.transform.localScale = Vector3.one;
			}
			
			Instance=GO.GetComponent<SvipUplevelView>();
			Instance.OnClose += isOnClose;
			Instance.init();
		});
		
	}

	public void init()
	{
		int level = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sviplevel;
		// A level of 0 or less closes the popup at once, which still fires OnClose.
		if(level<=0)//请求回来前弹出
		{
			close();
			return ;
		}

		// Each table's callback and list are set before UpdateWrapTable, because the item
		// callbacks index the list by position.
		MarquisPowerList.OnItemChange = MarquisPowerChange;
		 MarquisPower = SvipData.Instance.GetOpenMarquisPower(level);

		MarquisPowerList.UpdateWrapTable(MarquisPower.Count);


		GifeList.OnItemChange = LevelItemListChange;
		LevelList = SvipData.Instance.GetSvipLevelGife(level);

		GifeList.UpdateWrapTable(LevelList.Count);


		SvipLevel.text = Singleton<UIText>.Instance.GetTextValue("王爵")+level;
	}

	public void MarquisPowerChange(int index , Transform Obj)
	{
		Obj.FindChild("LabelName").GetComponent<UILabel>().text = SvipData.Instance.GetDes(MarquisPower[index]);
	}

	public void LevelItemListChange(int index , Transform Obj)
	{
		Obj.GetComponent<ItemViewCtrl>().UpdateAllUI(LevelList[index].id,LevelList[index].count,LevelList[index].time,true,true,false);
	}

	public void close () {
		OnClose (true);
		GameObject.Destroy (gameObject);
	}
	
	void Update () {
	
	}
}
