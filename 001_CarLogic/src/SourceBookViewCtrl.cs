/*
 * Drives a browse-only catalogue of dress-up items. It lists the items of the selected clothing
 * type and sex in a recycled grid sorted by glamour, and previews a chosen item on a 3D model the
 * user can rotate. Item lists are built lazily from the item template config and cached under a
 * type-and-sex key. The first Update after each enable resyncs sex and clothes with the player.
 * Disabling destroys the cached models and fires actionClose.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SourceBookViewCtrl : MonoBehaviour {

	public GameObject _gObjSex;
	public UIGrid _gridOfCenter;
	public UIScrollView _scrollOfCenter;
	public UIWrapTable _wrapTable;
	public GameObject _itemTemplate;
	public UIToggle _toggleOfClothes;

	public GameObject _gObjItemView;
	public UILabel _labelOfItemTiltle;
	public UILabel _labelOfItemGlamour;
	public UILabel _labelOfItemDes;
	public Transform _tranOfModelAnchor;
	public float rotateFactor = 1f;
	public UITexture _renderTexture;
	public GetPathViewCtrl getPathTable;

	public System.Action actionClose;

	DressUpType currentDressUpType;
	/// <summary>
	/// Holds 21 outfit slots; GetClothesBySex copies exactly 21 entries, so every source array
	/// needs at least that many.
	/// </summary>
	string[] clothes = new string[21];
	int currentSubType;
	/// <summary>
	/// Read once at construction; Update overwrites it with the player's sex on every reset.
	/// </summary>
	int currentSex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
	/// <summary>
	/// Keys join the DressUpType name with the sex digit, so the same type gets separate lists for
	/// sex 1 and sex 2.
	/// </summary>
	Dictionary<string, List<ItemTemplateInfo> > dataSources = new Dictionary<string, List<ItemTemplateInfo>>();
	List<ItemTemplateInfo> currentDataSourceList = new List<ItemTemplateInfo>();
	List<int> ignoreDressUp = new List<int> {4006, 5005, 6529, 1937, 2119, 
		4520, 5520, 6020, 1741, 2319
	};

	CharacterGenerate actorBaseGene= null;
	/// <summary>
	/// Saved in Awake and restored on each enable, so a rotation from dragging does not carry over
	/// to the next opening.
	/// </summary>
	Vector3 vecOriAngels;

	void Awake() {
		this.vecOriAngels = this._tranOfModelAnchor.localEulerAngles;
		UIEventListener.Get (this._renderTexture.gameObject).onDrag = this.OnDrag3DRect;
	}

	void Start () {
		this._wrapTable.OnItemChange = OnItemChange;
	}

	void OnEnable () {
		this._tranOfModelAnchor.localEulerAngles = this.vecOriAngels;
	}

	/// <summary>
	/// Starts true and is set again by OnDisable, so the first Update after every enable resyncs
	/// the view.
	/// </summary>
	bool ShouldReset = true;

	/// <summary>
	/// Holds one loaded character per sex value, reused on later picks and destroyed in OnDisable.
	/// </summary>
	Dictionary<int, CharacterGenerate> playerCg = new Dictionary<int, CharacterGenerate>();

	void Update() {
		if( ShouldReset ) {
			ShouldReset = false;
			currentSex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
			this.UpdateSexUI (currentSex);
			GetClothesBySex (currentSex);
			// If the clothes toggle is already on, the grid is refreshed here directly. Otherwise
			// only the toggle is switched on, and nothing in this method rebuilds the grid.
			if (this._toggleOfClothes.value) {
				UpdateCenterGrid();
			} else {
				_toggleOfClothes.value = true;
			}
		}
	}


	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable() {
		// Destroys every cached model with zero delay and empties the dictionary, so the next pick
		// after reopening loads a fresh character.
		ShouldReset = true;
		actorBaseGene = null;
		foreach (KeyValuePair<int, CharacterGenerate> item in playerCg) {
			item.Value.OnDestory(0f);
		}
		playerCg.Clear();
		if (actionClose != null) {
			actionClose ();
		}
		OnHideDressUpItemView ();
	}

	void OnDestroy() {

	}

	#region ==================== data control ====================

	string GetDataDicKey( DressUpType type ) {
		string key = null;
		key = type.ToString () + currentSex.ToString();
		return key;
	}

	/// <summary>
	/// Builds the list on the first request for this type and sex. Later calls return the same
	/// cached list object, so any change to it is shared.
	/// </summary>
	List<ItemTemplateInfo> GetDataByType( DressUpType type ) {
		string key = GetDataDicKey (type);

		if (!dataSources.ContainsKey (key)) {
			int subType = UtilsEx.dressUpTypeToSubType [type];
			AddDataSourceBySubType (subType);
		}
		return dataSources [key];
	}

	/// <summary>
	/// Keeps items whose main type is 2, whose sub type matches, whose sex is the current one or 0,
	/// and whose m_value is not -1. The list is stored under the key for currentDressUpType and the
	/// current sex, so that field must already name the type matching subType.
	/// </summary>
	void AddDataSourceBySubType( int subType ) {
		List<ItemTemplateInfo> list = new List<ItemTemplateInfo>();
		foreach (KeyValuePair<int, ItemTemplateInfo> item in ItemTemplateConfig.GetInstance().m_Defines) {
			if (item.Value.m_mainItemType == 2 && item.Value.m_subItemType == subType) {
				if (item.Value.m_needSex == currentSex || item.Value.m_needSex == 0 ) {
					if (item.Value.m_value != -1) {
						list.Add (item.Value);
					}
				}
			}
		}

		list.Sort (SortCompareByGlamour);
		dataSources.Add (GetDataDicKey (currentDressUpType), list);
	}

	/// <summary>
	/// Puts higher glamour first and breaks ties by lower template id. For example, (glamour 50, id
	/// 7), (50, 3) and (80, 9) sort as ids 9, 3, 7.
	/// </summary>
	static int SortCompareByGlamour( ItemTemplateInfo item1, ItemTemplateInfo item2 ) {
		int nRet = 0;
		if (item1.m_baseGlamour > item2.m_baseGlamour) {
			nRet = -1;
		} else if (item1.m_baseGlamour < item2.m_baseGlamour) {
			nRet = 1;
		} else if (item1.m_templateId < item2.m_templateId) {
			nRet = -1;
		} else if (item1.m_templateId > item2.m_templateId) {
			nRet = 1;
		} else {
			nRet = 0;
		}
		return nRet;
	}

	public void OnSelectMale() {
		OnChangeSex (1);
	}

	public void OnSelectFemale() {
		OnChangeSex (2);
	}

	/// <summary>
	/// Picking the sex already shown does nothing. Otherwise the selector, base clothes and grid
	/// are all rebuilt for the new sex.
	/// </summary>
	public void OnChangeSex(int sex) {
		if (currentSex == sex) {
			return;
		}
		currentSex = sex;
		UpdateSexUI (sex);
		GetClothesBySex (sex);
		UpdateCenterGrid ();
	}


	/// <summary>
	/// Acts only when a toggle turns on, so the toggle turning off in the same group is ignored.
	/// </summary>
	public void OnSelectDressTypeLeft( DressUpType type, UIToggle toggle ) {
		if (toggle.value) {
			OnChangeDressUpType (type);
		}
	}

	public void OnChangeDressUpType( DressUpType type ) {
		// None leaves the current type and grid unchanged.
		if (type == DressUpType.None) {
			return;
		}
		currentDressUpType = type;
		currentSubType = UtilsEx.dressUpTypeToSubType[type];
		UpdateCenterGrid ();
	}

	public void OnHideSourceBookView() {
		this.gameObject.SetActive (false);
	}

	public void OnHideDressUpItemView() {
		this._gObjItemView.SetActive (false);
	}
	#endregion

	#region =================== UI function ====================

	void UpdateSexUI( int sex ) {
		// Sex 1 highlights male; any other value highlights female.
		if (sex == 1) {
			_gObjSex.transform.Find ("Male/SpriteSelect").gameObject.SetActive (true);
			_gObjSex.transform.Find ("Female/SpriteSelect").gameObject.SetActive (false);
		} else {
			_gObjSex.transform.Find ("Male/SpriteSelect").gameObject.SetActive (false);
			_gObjSex.transform.Find ("Female/SpriteSelect").gameObject.SetActive (true);
		}
	}

	void UpdateCenterGrid() {
		currentDataSourceList = GetDataByType (currentDressUpType);
		ResetCenterGrid ();
	}

	void ResetCenterGrid () {
		// Setting the count lets the wrap table recycle rows, which it fills through OnItemChange.
		_wrapTable.ItemCount = currentDataSourceList.Count;
	}

	Transform CreateItemChild (ItemTemplateInfo itemInfo ) {
		Transform item = GameObject.Instantiate (this._itemTemplate).transform;
		item.Find ("Glamour/LabelGlamour").GetComponent<UILabel> ().text = itemInfo.m_baseGlamour.ToString();
		item.Find ("LabelName").GetComponent<UILabel> ().text = itemInfo.m_itemName;
		UITexture textureIcon = item.Find ("TextureIcon").GetComponent<UITexture> ();
		SetTextureById (textureIcon, itemInfo.m_templateId);

		EventDelegate eventDelegate = new EventDelegate (this, "OnChooseDressUpItem");
		eventDelegate.parameters[0] = new EventDelegate.Parameter(itemInfo);
		item.GetComponent<UIButton> ().onClick.Add (eventDelegate );
		item.gameObject.SetActive (true);
		return item;
	}

	/// <summary>
	/// Called when the wrap table reuses a row for an index. The old click handlers are cleared
	/// first, so a recycled row never also opens the item it showed before.
	/// </summary>
	void OnItemChange( int index, Transform tran ) {
		
		ItemTemplateInfo itemInfo = currentDataSourceList [index];

		tran.Find ("Glamour/LabelGlamour").GetComponent<UILabel> ().text = itemInfo.m_baseGlamour.ToString();
		tran.Find ("LabelName").GetComponent<UILabel> ().text = itemInfo.m_itemName;
		tran.Find ("TextureTemplate").GetComponent<TextureTemplateViewCtrl> ().SetTextureById (itemInfo.m_templateId, true);

		EventDelegate eventDelegate = new EventDelegate (this, "OnChooseDressUpItem");
		eventDelegate.parameters[0] = new EventDelegate.Parameter(itemInfo);
		tran.GetComponent<UIButton> ().onClick.Clear();
		tran.GetComponent<UIButton> ().onClick.Add (eventDelegate );

	}

	/// <summary>
	/// Returns quietly when the shop has no entry for the id. Otherwise the icon loads
	/// asynchronously, and the callback applies it only if the target texture still exists.
	/// </summary>
	void SetTextureById( UITexture texture, int id, bool isMakePerfect=false ) {
		
		MallItemVo info = ShopDataManager.GetInstance().GetItemInfoByTemplateId(id);
		if( info == null)
		{
			return;
		}
		string pic = info.Template_pic;
		string iconPath = Utils.GetIconPath(pic);

		// 加载资源
		Singleton<ResourcesManager>.Instance.CreatBase(iconPath, 
			delegate(BaseGenerate bg, object o) {
				Texture tex = null;

				// 加载失败
				if (bg == null || bg.BaseLoadObject == null) { 
					LogHelper.LogError("找不到icon id = " + id);

				} else {
					// 创建Texture
					tex = bg.BaseLoadObject as Texture;
					if (texture == null) { // 这里当截图导致模型丢失则texture为null
						bg.OnDestory();
						return;
					}
					texture.mainTexture = tex;
					if (isMakePerfect) {
						texture.MakePixelPerfect();
					}
				}
			}
		, null);
	}
		
	#endregion

	#region =============================== on choose dress up =========================
	void ResetScrollViewPosition() {
		this._scrollOfCenter.DisableSpring ();
		this._scrollOfCenter.transform.localPosition = new Vector3 (192f, 40f, 0f);
		this._scrollOfCenter.panel.clipOffset = Vector2.zero;
	}

	void OnChooseDressUpItem( ItemTemplateInfo itemInfo ) {
		this._labelOfItemTiltle.text = itemInfo.m_itemName;
		this._labelOfItemGlamour.text = itemInfo.m_baseGlamour.ToString ();
		this._labelOfItemDes.text = itemInfo.m_description;

		this.getPathTable.SetTemplateId ( itemInfo.m_templateId);


		CharacterGenerate cg = null;
		if( this.playerCg.ContainsKey( currentSex ) ) {
			cg = this.playerCg[currentSex];
		}
		// Hides the model currently on display when it is not the one cached for this sex.
		if (actorBaseGene != null && actorBaseGene != cg) {
			actorBaseGene.BaseObjectInstance.SetActive (false);
		}
		// No model is cached for this sex, so a new one is loaded from a fresh empty 21-slot array
		// with only the chosen item applied, not from the player's outfit. loadSuitCallBack then
		// caches the result.
		if (cg == null) {
			if (actorBaseGene != null) {
				actorBaseGene.BaseObjectInstance.SetActive( false );
			}
			clothes = new string[21];
			ChangeClothesLogic.ChangeClothes ((SexType)currentSex, new string[]{ itemInfo.m_pic }, ref clothes);
			Load3DModel (clothes, currentSex);
		} else {
			if (actorBaseGene != null && actorBaseGene != cg) {
				actorBaseGene.BaseObjectInstance.SetActive (false);
			}
			actorBaseGene = cg;
			cg.BaseObjectInstance.SetActive (true);

			// The loading indicator stays up until ChangeCloth runs the callback that dismisses
			// it.
			Loading.ShowSimple();
			LogHelper.Log( "================= " + itemInfo.m_pic );
			Action<object> afterChangeClothAction = delegate(object obj) {
				Loading.DismissSimple();
			};
			Singleton<ResourcesManager>.Instance.ChangeCloth( itemInfo.m_pic, cg, afterChangeClothAction);
		}
		this._gObjItemView.SetActive (true);
	}


	void Load3DModel(string[] clothes, int sex) {
		// The sex passed here comes back as the object argument of loadSuitCallBack.
		Loading.ShowSimple (5f, true, delegate() { });
		Singleton<ResourcesManager>.Instance.Character (clothes, loadSuitCallBack , sex, false);
	}

	/// <summary>
	/// Attaches an AnimationPlayer if one is missing and places the model under the anchor at scale
	/// 360. It then moves the model to the PlayerModel layer and plays a dress-up animation for the
	/// current type.
	/// </summary>
	void loadSuitCallBack( CharacterGenerate cg , object o) {
		if (cg.BaseObjectInstance.GetComponent<AnimationPlayer> () == null) {
			cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
		}
		actorBaseGene = cg;
		if ( cg != null && cg.BaseObjectInstance != null ) {
			AnimationPlayer ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
			if( ap != null) {
				ap.SetCurAnimGroup (AnimationPlayer.AnimationGroup.MallScene);
			}
			cg.BaseObjectInstance.transform.parent = _tranOfModelAnchor;
			cg.BaseObjectInstance.transform.localPosition = Vector3.zero;
			cg.BaseObjectInstance.transform.localRotation = Quaternion.identity;
			cg.BaseObjectInstance.transform.localScale = new Vector3 (360f, 360f, 360f );
		}
		
		AnimationPlayer player = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();

		GameObjectTools.SetLayer(cg.BaseObjectInstance, LayerMask.NameToLayer("PlayerModel"), true);
		if (player != null) {
			player.SetCurAnimGroup (AnimationPlayer.AnimationGroup.MallScene, false);
			player.PlayAnimationOnce();
			player.PlayDressUpAnimationRandom(this.currentDressUpType);
		}

		// Unboxes the sex that Load3DModel passed to the loader.
		int sex = (int)o;

		// If the current sex already has a model, it is replaced; otherwise the new one is added
		// under the requested sex.
		if (this.playerCg.ContainsKey (this.currentSex)) {
			LogHelper.LogError ("=============== should not happy");
			this.playerCg[this.currentSex] = cg;
		} else {
			this.playerCg.Add (sex, cg);
		}

		Loading.DismissImmediate (LoadingKey.Global);
	}

	/// <summary>
	/// For the player's own sex, copies the player's current outfit. For sex 1 otherwise, it copies
	/// the default male outfit; for any other sex, the default female one.
	/// </summary>
	void GetClothesBySex( int nSex ) {
		if (nSex == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex) {
			Array.Copy(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerClothes, clothes, 21);
		}else {
			string[] defaultClothes = null;
			if (nSex == 1) {
				defaultClothes = GlobalDefines.DefaultMalePicPath;
			} else {
				defaultClothes = GlobalDefines.DefaultFemalePicPath;
			}
			Array.Copy(defaultClothes, clothes, 21);
		}
	}
	#endregion

	#region =================== touch events ======================

	/// <summary>
	/// Spins the model around Y with horizontal drags only. For example, delta.x 10 with
	/// rotateFactor 1 lowers the Y angle by 10 degrees.
	/// </summary>
	void OnDrag3DRect ( GameObject go, Vector2 delta) {
		LogHelper.Log( "=================== delta = " + delta );
		Vector3 euler = this._tranOfModelAnchor.localEulerAngles;
		euler.y = euler.y - delta.x * rotateFactor;
		this._tranOfModelAnchor.localEulerAngles = euler;

	}

	#endregion
}
