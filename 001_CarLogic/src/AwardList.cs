/*
 * Row adapter for the award popup's scrolling ExtraTable. Start finds the AwardContainer and
 * AwardClipPanel objects by name, builds the table with Col columns, rows 110 high and items 300
 * wide, marks itself inited, and resets the table. The table then asks TotalCount for the row
 * count and calls ShowItem to create or refill each row from awardItemList. The list is filled
 * from outside, and the table is reset after it changes. An optional extra panel, loaded once from
 * a prefab, can be fitted into a reserved gap below a row and shown or hidden by playing its
 * tweens.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwardList: AbstractView,DynamicAdapter {
	public List<AwardItemVo> awardItemList = new List<AwardItemVo>();
	public ExtraTable table;
	private Transform container;
	
	private bool inited;
	public GameObject extra;
	public string extraPath = "Custom/Annoucement/Prefabs/AnnounceExtra";
	public int  Col = 2;
	public int ShowRow;
	/// <summary>
	/// Set to false when the extra panel's tweens play; no shown code reads it back.
	/// </summary>
	private bool canOnMessage = true;
	public float leanFactor;
	private int itemRow = -1;
	private int itemIndex;
	public bool bShowExtra;
	public bool UseDragItem = true;
	public AwardList(){
	}
	public override void Awake(){
		base.Awake ();
	}
	public override void Start(){
		// Start needs objects named AwardContainer and AwardClipPanel already in the scene; the
		// table is built here rather than in Awake.
		container = GameObject.Find("AwardContainer").transform;

		DynamicParams  param;
		
		param = new DynamicParams ();
		param.view = this;
		param.panel = GameObject.Find ("AwardClipPanel").GetComponent<UIPanel> ();
		param.root = container;
		param.adapter = this;
		param.ColCount = Col;
		param.rowHeight = 110;
		param.itemWidth = 300;//宽度
		param.leanFactor = leanFactor;
		
		table = new ExtraTable (param);
		// Set before table.Reset() so that TotalCount reports the real item count during that
		// first layout.
		inited = true;
		table.Reset ();
		base.Start ();
	}
	private void onMsg(UIMessage msg){
	}
	
	private void switchState(int _index,bool _bShowExtra){
	}
	
	//1添加额外的显示区域
	private void addExtra(int index, AnnounceSingleVo vo){
		// Overwrites the public field on each call, so the prefab path set in the inspector is not
		// used here.
		extraPath = "Custom/Announcement/Prefabs/AnnounceExtra";
		if(extra == null){
			if(string.IsNullOrEmpty(extraPath))
			{
				D.Log(" Extra Path is null");
				return;
			}
			UIHandler handler = new UIHandler(true);
			extra = Singleton<ResourcesManager>.Instance.CreateBaseSyn(extraPath, true, true,false).BaseObjectInstance;
			extra.transform.parent = container;
			extra.transform.localPosition = new Vector3(0,0,0);
			extra.transform.localScale=Vector3.one;
		}
		// Turns the item index into its row, e.g. index 5 with 2 columns is row 2; the extra gap
		// is reserved under that row.
		int h = index/Col;
		D.Log("3.@@@@@@ h = " +h);
		Vector3 pos;
		// Only when the table gives a position is the panel moved there, one unit lower, switched
		// on and tweened forward.
		if(table.AddExtra(h,350, out pos)){//注意这个350,这个是额外添加的区域的大小，可能会导致获取位置不准
			extra.transform.localPosition = (pos + new Vector3(0, -1, 0));
			NGUITools.SetActive(extra, true);
			setActivityExtra(true);
		}
	}
	
	public void setActivityExtra(bool forward){
		// Plays every tween on the panel forwards to show it or backwards to hide it. The flags
		// are set inside the loop, so a panel without tweens leaves them unchanged.
		UITweener[] uIs = extra.GetComponents<UITweener>();
		foreach(UITweener tween in uIs)
		{
			tween.Play(forward);
			bShowExtra = forward;
			canOnMessage = false;
		}
	}
	public void RemoveExtraPub()
	{
		// The reserved gap is always removed, but the panel is only tweened out when it is
		// showing.
		table.RemoveExtra();
		if(extra != null && bShowExtra)
		{
			onRemoveEx();
		}
	}
	
	private void removeExtra(Transform root)
	{
		table.RemoveExtra();
		if(extra!=null&&bShowExtra)
		{
			onRemoveEx();
		}
	}
	
	private void onRemoveEx()
	{
		if(extra != null )
		{
			setActivityExtra(false);
		}
	}
	
	public void ShowItem(int index, ref ItemHolder holder){
		// A holder without a transform gets a new AwardItem prefab instance, parented to the
		// container and registered for dragging. A reused holder is only renamed for its new
		// index.
		if(holder.transform == null)
		{
			UIHandler handler = new UIHandler(true);
			GameObject go = Singleton<ResourcesManager>.Instance.CreateBaseSyn("Public/UI/Prefabs/Award/AwardItem", true, true,false).BaseObjectInstance;
			go.name = "item"+index;
			UIDragItem dragItem = go.GetComponent<UIDragItem>();
			dragItem.target = container;
			table.RegisterDragItem(dragItem);
			holder.transform = go.transform;
			holder.handler = handler;
			holder.transform.parent = container;
			holder.transform.localScale=Vector3.one;
			holder.transform.localPosition=new Vector3(0,0,0);	
		}
		else
		{
			holder.transform.gameObject.name = "item"+index;
		}
		// Stored before SetDynItemIcon, which reads the index back from UserData.
		holder.handler.UserData = index;

		// Slots past the end of the list hide their row rather than being removed.
		if(index < awardItemList.Count)
		{
			holder.transform.gameObject.SetActive(true);
			AwardItemVo item = awardItemList[index];

			holder.handler.GetWidgetByName<UILabel>("Label_Name").text=item.name;

			// Type 1 shows the car class sprite and type 2 the charm sprite. Both show the score
			// and show days divided by 24 plus a localised unit, so 72 becomes "3". Any other type
			// hides sprite and score and shows the count in the days label.
			if(item.type==1)
			{
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").spriteName = ShoppingMall_Utils.GetCarClass(item.itemClass);
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").MakePixelPerfect();
				holder.handler.GetWidgetByName<UILabel>("Label_Score").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UILabel>("Label_Score").text=item.score.ToString();
				holder.handler.GetWidgetByName<UILabel>("Label_Days").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UILabel>("Label_Days").text=(item.days/24).ToString()+Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");		// +天
			}
			else if(item.type==2)
			{
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").spriteName = ShoppingMall_Utils.GetCharmSprite();
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").MakePixelPerfect();
				holder.handler.GetWidgetByName<UILabel>("Label_Score").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UILabel>("Label_Score").text=item.score.ToString();
				holder.handler.GetWidgetByName<UILabel>("Label_Days").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UILabel>("Label_Days").text=(item.days/24).ToString()+Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");		// +天
			}
			else
			{
				holder.handler.GetWidgetByName<UISprite>("SpriteTypeOrCharm").gameObject.SetActive(false);
				holder.handler.GetWidgetByName<UILabel>("Label_Score").gameObject.SetActive(false);
				holder.handler.GetWidgetByName<UILabel>("Label_Days").gameObject.SetActive(true);
				holder.handler.GetWidgetByName<UILabel>("Label_Days").text=item.count.ToString();
			}

			this.SetDynItemIcon(holder.handler, item);
		}
		else
		{
			holder.transform.gameObject.SetActive(false);
		}
	}
    /// <summary>
    /// 站内信奖励物品的icon路径和tooltip的不一样
    /// </summary>
	public void SetDynItemIcon(UIHandler handler, AwardItemVo itemVo){
		// Depends on ShowItem having set UserData to the row index.
		int index = (int)handler.UserData;
		string icon = itemVo.icon;
		D.Log("^^^^^^^^^^^^^^^^^^^^^^^^^pic = "+icon);
		string path = Utils.GetIconPath(icon);
		D.Log("************************************************path1 = "+path);
		if(index >= awardItemList.Count)
		{
			return;
		}
		UITexture stillTexture = handler.GetWidgetByName<UITexture> ("ItemIconTexture");
		// Loads the icon texture synchronously; when no loader comes back, the texture already on
		// the widget stays.
		BaseGenerate baseLoader = Singleton<ResourcesManager>.Instance.CreateBaseSyn(path, icon, false, false,false);
		if(baseLoader != null)
			stillTexture.mainTexture = baseLoader.BaseLoadObject as Texture;
        
	}

	public int TotalCount{
		get{
			// Reports zero until Start has built the table.
			if(!inited)
				return 0;
			else
				return awardItemList.Count;
		}
	}

	public bool InitFinish{
		get{
			return true;
		}
	}

	public void Release(){
		if(table != null)
			table.Release(false);
	}

	public void Reset(){
		if(table != null)
			table.Reset();
	}

	//更新界面实际的物理长度未改变
	public void UpdateObjectList(){
		if(table != null)
			table.Reset();
	}

	public bool IsShowExtra(){
		return NGUITools.GetActive(extra);
	}

	public override void Update(){
		base.Update ();
	}

	public override void OnDestroy(){
		base.OnDestroy ();
	}

}
