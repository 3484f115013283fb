/*
 * Popup shown after a race awards a treasure: it shows the treasure icon, tapping the icon opens
 * the preview window in race-reward mode, and confirming jumps to the treasure scene and closes.
 * It also closes itself on any scene change, through a subscription made in Init and removed in
 * Release.
 */
using UnityEngine;

public class UITreasureRaceGotWindow : UIWindow
{
	#region 界面元素
	protected UIItem item;														    // “item”
	protected UIMButton buttonItem;                                                // “item”按钮
	protected UIMButton buttonConfirm;                                               // “确认”按钮
	#endregion 界面元素

	private TreasureData _TheTreasureData = null;
	private TreasureData TheTreasureData {
		get {
			if(_TheTreasureData == null) {
				_TheTreasureData = TreasureData.Data;
			}
			return _TheTreasureData;
		}
	}
	
	private TreasureSeatNetVo _Treasure = null;
	public TreasureSeatNetVo Treasure {
		get {
			return _Treasure;
		}
		set {
			_Treasure = value;
			// A treasureId of 0 is treated like no award, so the popup closes instead of drawing
			// an empty icon.
			if(_Treasure == null || _Treasure.treasureId == 0) {
				Release();
				return;
			}
			UpdateUI();
		}
	}

	#region 界面初始化
	public override void Init ()
	{
		base.Init ();
			item = transform.Find("Window_anim_1/RootContent/AnchorCenter/_Item").gameObject.GetComponent<UIItem>();
			buttonItem = transform.Find("Window_anim_1/RootContent/AnchorCenter/_Item").gameObject.GetComponent<UIMButton>();
			buttonConfirm = transform.Find("Window_anim_1/RootContent/AnchorBottom/_ButtonConfirm").gameObject.GetComponent<UIMButton>();

			NGUIEvent.AddClick(buttonItem, OnItemButtonClick);
			NGUIEvent.AddClick(buttonConfirm, OnConfirmButtonClick);

			// Remove-then-add keeps a single handler even if Init runs again.
			SceneManager.OnChangeToScene -= OnChangeToScene;
			SceneManager.OnChangeToScene += OnChangeToScene;
	}

	public override void Release ()
	{
		base.Release ();
		SceneManager.OnChangeToScene -= OnChangeToScene;
	}

	void OnChangeToScene (SceneGame to)
	{
		Release();
	}
	#endregion 界面初始化

	#region 按键回调
	private void UpdateUI ()
	{
		item.TemplateId = Treasure.treasureId;
		item.TemplateIcon = null;
	}
	
	private void OnItemButtonClick()
	{
		// 打开秘宝窗口
		TheTreasureData.TheGameObjects.GetGameObject<UITreasurePreViewWindow>(wnd=>{
			// The flag is set first because assigning Treasure immediately builds the preview
			// layout.
			wnd.fromRaceGotWindow = true;
			wnd.Treasure = Treasure;
		});
	}
	
	private void OnConfirmButtonClick()
	{
		// The scene switch is requested before closing, so the popup's own release happens last.
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Treasure, 0, false);
		Release();
	}

	#endregion
	protected override void OnWindowClose ()
	{
		Release();
	}
}
