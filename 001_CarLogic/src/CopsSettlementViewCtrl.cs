/*
 * Shows the post-race logo screen. When logoCount is nonzero the player picks that many rows from
 * a list of logos, and when it is zero the list shows only the player's own logo. ShowView stores
 * its arguments in static fields, loads the prefab asynchronously, and then calls InitAll on the
 * spawned controller. InitAll copies the statics into the instance, fills the wrap table and
 * starts a 15-second countdown when there is something to pick. The selection is kept as row
 * indices. OK, or the countdown reaching zero, tops the selection up to logoCount and sends it to
 * the server. The CopsViewModel response then hides the view and runs the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopsSettlementViewCtrl : MonoBehaviour {
	public UIWrapTable wrapTable;
	public UILabel labelRank;
	public UILabel labelCountDown;
	public UILabel labelTitle;
	
	public int logoCount;
	public List<int> logoIds;

	private static System.Action callbackFinishSelectCarLogo;

	/// <summary>
	/// These statics hold ShowView's arguments until the asynchronously loaded instance runs Init;
	/// a second ShowView call overwrites them.
	/// </summary>
	private static int _playerCarLogoId;
	private static int _logoCount;
	private static List<int> _logoIds;
	private static List<string> _names;
	private static int _rank = 1;

	private const string str1 = "你获得[FFD955]第{0}名[-]，来挑选{1}个对手的车标吧";
	private const string str2 = "剩余时间：[FFD955]{0}秒[-]";

	private const string prefabPath = "ResUIPrefabs/Cops/CopsSettlementView";

	/// <summary>
	/// Defaults to true, so an instance not opened through ShowView keeps its inspector logoCount
	/// and logoIds and skips config lookups and server calls; ShowView sets it to false.
	/// </summary>
	public bool isTest = true;

	private List<int> indexSelected = new List<int>();

	//外部调用方法
	public static void ShowView(int count, int playerCarLogoId, List<int> ids, List<string> playerNames, int rank, System.Action callback = null)
	{
		_logoCount = count;
		_logoIds = ids;
		_names = playerNames;
		_rank = rank;
		_playerCarLogoId = playerCarLogoId;
		callbackFinishSelectCarLogo = callback;
		
		Loading.ShowSimple(8f, false);
		UtilsEx.LoadPrefabAsyn(prefabPath, null, (tran) => {
			Loading.DismissSimple();
			CopsSettlementViewCtrl ctrl = tran.GetComponent<CopsSettlementViewCtrl>();
			ctrl.isTest = false;
			ctrl.InitAll();
		});
	}
	
	public static void ShowView(int count, List<int> ids, System.Action callback = null)
	{
	}

	private void InitAll()
	{
		Init();
		wrapTable.OnItemChange = OnItemChange;
		// The row count follows logoIds, which Init has just extended with the player's own logo
		// when logoCount is zero.
		wrapTable.UpdateWrapTable(logoIds.Count, 0);
		
		// Removing before adding keeps a single subscription even if InitAll runs twice on the
		// same instance; OnDisable removes it.
		Singleton<CopsViewModel>.Instance.callbackResponseSelectCarLogos -= OnResponseSelectCarLogo;
		Singleton<CopsViewModel>.Instance.callbackResponseSelectCarLogos += OnResponseSelectCarLogo;

		if(logoCount != 0)
		{
			// The timer starts only when there is something to pick; CountDown gets the remaining
			// seconds and submits at zero.
			HourGlass.Start("CopsSettlementCountDown", 15, CountDown, null, true);
		}
	}

	private void OnDisable()
	{
		Singleton<CopsViewModel>.Instance.callbackResponseSelectCarLogos -= OnResponseSelectCarLogo;
	}

	//初始化数据
	private void Init()
	{
		if(!isTest)
		{
			logoCount = _logoCount;
			logoIds = _logoIds;
		}
		
		if(logoCount == 0)
		{
			labelTitle.text = "比赛失败";
			labelRank.text = "对手获得你的车标";
			// logoIds is the same list object ShowView received, so the caller's list gains this
			// entry too.
			logoIds.Add(_playerCarLogoId);
		}else
		{
			labelTitle.text = "胜利奖励";
			// The label shows _rank + 1, so a passed rank of 0 appears as 第1名.
			string str = string.Format(str1, _rank + 1, logoCount);
			labelRank.text = str;
			
			str = string.Format(str2, "15");
			labelCountDown.text = str;

			// Clamps the pick count to the rows available, e.g. logoCount 3 with 2 ids becomes 2,
			// so the default selection below stays inside the list.
			if(logoCount > logoIds.Count)
			{		
				D.LogError("=== logoCount is illegal, logoCount = " + logoCount);
				logoCount = logoIds.Count;
			}

			//默认选中前面的 
			for(int i = 0; i < logoCount; i ++)
			{
				// Preselects rows 0 to logoCount-1, so a player who does nothing still submits a
				// full set.
				indexSelected.Add(i);
			}
		}
	}


	private void CountDown(int time)
	{
		string str = string.Format(str2, time.ToString());
		labelCountDown.text = str;

		if(time == 0)
		{
			OnOKClick();
		}
	}

	//更新选中状态
	private void UpdateSelectedIndex(int index, bool isSelected)
	{
		if(isSelected)
		{
			// When the selection is full, the entry at position logoCount-1 is dropped before the
			// new index is added; e.g. logoCount 2 with [0,1], selecting row 4 gives [0,4].
			if(indexSelected.Count >= logoCount)
			{
				int removeIndex = indexSelected[logoCount - 1];
				indexSelected.Remove(removeIndex);
			}
			indexSelected.Add(index);
		}else
		{
			indexSelected.Remove(index);
		}
	}

	private void OnItemChange(int index, Transform tran)
	{
		int id = logoIds[index];

		// The selection marker is set before the isTest return, so test mode still shows selection
		// without config data.
		bool selected = indexSelected.Contains(index);
		tran.Find("SpriteSelect").gameObject.SetActive(selected);

		if(isTest)
			return;
		TextureTemplateViewCtrl template = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
		CarLogoItemInfo info = Singleton<CarLogoConfig>.Instance.GetItemById(id);
		if(info == null)
			return;

		template.SetTextureById(info.iconId);
		tran.Find("LabelLogo").GetComponent<UILabel>().text = info.logoName;

		UISprite spriteLevel = tran.Find("SpriteLevel").GetComponent<UISprite>();
		spriteLevel.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(Singleton<CarLogoConfig>.Instance.GetItemById(id));
		
		UISprite spriteQua = tran.Find("SpriteQua").GetComponent<UISprite>();
		// Achievement logos hide the quality background; other levels use a background sprite
		// named from the level.
		if(info.logoLevel == CarLogoLevel.Achievement)
		{
			spriteQua.gameObject.SetActive(false);
		}else
		{
			string spriteName = string.Format("Common_{0}ico_Background_Normal", LGUtils.getNameByCarLevel(info.logoLevel));
			spriteQua.spriteName = spriteName;
			spriteQua.gameObject.SetActive(true);
		}

		if(logoCount != 0)
		{
			// Names are indexed by row, so _names must line up with logoIds; when logoCount is
			// zero no name is written.
			tran.Find("LabelPlayer").GetComponent<UILabel>().text = _names[index];
		}
	}

	public void OnItemClick(Transform tran)
	{
		// With nothing to pick, clicks are ignored.
		if(logoCount == 0)
		{
			return;
		}

		int index = wrapTable.GetIndexOfItem(tran);
		int id = logoIds[index];

		bool isSelected = !indexSelected.Contains(index);
		UpdateSelectedIndex(index, isSelected);
		wrapTable.WrapValue();
	}

	public void OnOKClick()
	{
		if(logoCount != 0)
		{
			// Tops the selection up first so the request carries logoCount indices even if the
			// player deselected some.
			CheckIdSelected();

			HourGlass.Stop("CopsSettlementCountDown");
			if(!isTest)
			{
				Loading.ShowSimple(8, false);
				// The loading indicator stays up until OnResponseSelectCarLogo dismisses it.
				CopsSender.RequestSelectCarLogos(indexSelected);
			}
		}else
		{
			// With no pick to submit, the view closes and runs the callback directly, without a
			// server round trip.
			gameObject.SetActive(false);
			if(callbackFinishSelectCarLogo != null)
			{
				callbackFinishSelectCarLogo();
			}
		}		
	}

	private void CheckIdSelected()
	{
		// Each missing slot is filled with the lowest unselected index; e.g. logoCount 3 with [2]
		// selected gives [2,0,1].
		if(indexSelected.Count < logoCount)
		{
			int selecedCount = logoCount - indexSelected.Count;
			for(int i = 0; i < selecedCount; i ++)
			{
				for(int j = 0; j < logoIds.Count; j ++)
				{
					if(!indexSelected.Contains(j))
					{
						indexSelected.Add(j);
						break;
					}
				}
			}
		}
	}

	//回调
	private void OnResponseSelectCarLogo(int rtCode)
	{
		// This runs for any rtCode, so the view closes and the callback fires whatever the server
		// answered.
		Loading.DismissSimple();
		D.Log("提交成功");
		gameObject.SetActive(false);
		if(callbackFinishSelectCarLogo != null)
		{
			callbackFinishSelectCarLogo();
		}
	}
}
