/*
 * Shows one chip slot of a car in the garage: the chip's icon, name, level, unlock or upgrade
 * price and skill text. It also turns clicks into unlock or upgrade requests. InitParams must run
 * first, because every refresh reads the chip through the stored car and index. The lock state is
 * worked out again on each read of ChipState, and it chooses which child panel is visible. Clicks
 * raise OnChipUnlock or OnClickIcon. The owner then calls UpdateUIWhenChipUnlockOrUpgrade, which
 * plays an effect and locks out repeat unlocks until a delayed refresh runs.
 */
using System;
using CarRaceGlobal;
using UnityEngine;

public class ChipIconLargeCtrl : MonoBehaviour
{
	public GameObject _gObjSimleMaskLayer;

	public UITexture _textureIcon;

	public GameObject _gObjPerLockState;

	public GameObject _gObjPerUnLockOrLevelUpState;

	public GameObject _gObjPerMaxLevelState;

	public UILabel _labelAction;

	public GameObject _gObjSkillDes;

	public GameObject _gObjEffectLevelUp;

	public GameObject _gObjEffectUnLock;

	private CarVO carVo;

	private int index = -1;

	private bool isUnlocking;

	public Action<int, int> OnChipUnlock;

	public Action<int, int> OnClickIcon;

	private Tip tipTech;

	/// <summary>
	/// Resolves the chip from the car on every read, so it always shows current data. It gives null
	/// until InitParams has stored a valid index.
	/// </summary>
	private ChipVo CurrChipVo
	{
		get
		{
			if (index == -1)
			{
				D.LogError("芯片Index没有设置");
				return null;
			}
			return carVo.GetChipVoByIndex(index);
		}
	}

	/// <summary>
	/// A level of 0 or less means the chip is not owned yet. It can be unlocked only when its
	/// required car class is the zero value of CarLevelClass; otherwise it is Lock. Any positive
	/// level is UnLock.
	/// </summary>
	public ChipState ChipState
	{
		get
		{
			CarLevelClass chipUnlockClass = carVo.GetChipUnlockClass(CurrChipVo.ChipId);
			if (CurrChipVo.Level <= 0)
			{
				if (chipUnlockClass != 0)
				{
					return ChipState.Lock;
				}
				return ChipState.CanUnLock;
			}
			return ChipState.UnLock;
		}
	}

	private void Awake()
	{
		UIEventListener.Get(base.gameObject).onClick = OnIconClick;
		// A press shows the skill description and a release hides it, so the text is visible only
		// while the icon is held down.
		UIEventListener.Get(base.gameObject).onPress = delegate(GameObject go, bool state)
		{
			if (state)
			{
				OnShowSkillDes();
			}
			else
			{
				OnHideSkillDes();
			}
		};
		tipTech = Singleton<TipManager>.Instance.GetTip(FocusId.TechNologyFocus);
	}

	public void InitParams(CarVO vCarVo, int vIndex, bool simpleModel = false)
	{
		tipTech = Singleton<TipManager>.Instance.GetTip(FocusId.TechNologyFocus);
		carVo = vCarVo;
		// An index past the car's chip count hides this slot and keeps the index at -1, so no
		// refresh is attempted.
		if (vIndex < vCarVo.GetChipIds().Length)
		{
			index = vIndex;
			UpdateUI();
		}
		else
		{
			index = -1;
			base.gameObject.SetActive(false);
		}
	}

	private void UpdateUI()
	{
		// Panel visibility must be set before the labels are filled, which is why the style runs
		// first.
		UpdateProfessionalStyle();
		UpdateIcon();
		UpdateSkillDes();
	}

	private void UpdateProfessionalStyle()
	{
		UpdateStyleByChipState();
		GameObject priceIcon = _gObjPerUnLockOrLevelUpState.Find<GameObject>("MaskLayer/SpritePriceIcon");
		UILabel priceLabel = _gObjPerUnLockOrLevelUpState.Find<UILabel>("MaskLayer/LabelPriceValue");
		UILabel unlockedLevelLabel = _gObjPerUnLockOrLevelUpState.Find<UILabel>("Des/LabelLV");
		UILabel lockedLevelLabel = _gObjPerLockState.Find<UILabel>("Des/LabelLV");
		// Each branch reads ChipState, and that runs the whole state calculation again each time.
		if (ChipState == ChipState.Lock)
		{
			UILabel lockedNameLabel = _gObjPerLockState.Find<UILabel>("Des/LabelName");
			lockedNameLabel.text = CurrChipVo.Info.ChipName;
			CarLevelClass chipUnlockClass = carVo.GetChipUnlockClass(CurrChipVo.ChipId);
			UISprite carLevelIcon = _gObjPerLockState.Find<UISprite>("Des/SpriteCarLevelIcon");
			carLevelIcon.spriteName = GarageViewModel.Instance.GetCarLevelIconName(chipUnlockClass);
			lockedLevelLabel.text = 1.ToString();
		}
		else if (ChipState == ChipState.CanUnLock)
		{
			UILabel canUnlockNameLabel = _gObjPerUnLockOrLevelUpState.Find<UILabel>("Des/LabelName");
			int chipUnlockPrice = carVo.GetChipUnlockPrice(CurrChipVo.ChipId);
			priceLabel.text = chipUnlockPrice.ToString();
			// A price of 0 hides both the price icon and the value, so a free unlock shows no
			// cost.
			priceIcon.SetActive(chipUnlockPrice > 0);
			priceLabel.gameObject.SetActive(chipUnlockPrice > 0);
			unlockedLevelLabel.text = 1.ToString();
			canUnlockNameLabel.text = CurrChipVo.Info.ChipName;
		}
		else if (ChipState == ChipState.UnLock)
		{
			UILabel unlockedNameLabel = _gObjPerUnLockOrLevelUpState.Find<UILabel>("Des/LabelName");
			unlockedNameLabel.text = CurrChipVo.Info.ChipName;
			SkillLevelInfo levelInfo = CurrChipVo.LevelInfo;
			// For an owned chip, the Diamond value of the current level info is used as the
			// upgrade price.
			priceLabel.text = levelInfo.Diamond.ToString();
			priceIcon.SetActive(levelInfo.Diamond > 0);
			priceLabel.gameObject.SetActive(levelInfo.Diamond > 0);
			unlockedLevelLabel.gameObject.SetActive(value: true);
			unlockedLevelLabel.text = CurrChipVo.Level.ToString();
		}
		else
		{
			D.LogError("===== what the fuck !");
		}
	}

	private void UpdateSkillDes()
	{
		// A chip that is not unlocked has level 0. It is clamped to 1, so the level-1 description
		// is shown; level 3 shows level 3.
		int level = Math.Max(1, CurrChipVo.Level);
		SkillLevelInfo skillLevelInfo = CurrChipVo.Info.GetSkillLevelInfo(level);
		_gObjSkillDes.transform.Find("LabelSkillName").GetComponent<UILabel>().text = CurrChipVo.Info.ChipName;
		_gObjSkillDes.transform.Find("LabelSkillDes").GetComponent<UILabel>().text = skillLevelInfo.CurrDescript;
	}

	private void UpdateIcon()
	{
		// The texture loads asynchronously. If the control is destroyed before the load finishes,
		// Unity's overloaded null check is true and the loaded resource is released instead of
		// assigned.
		Singleton<ResourcesManager>.Instance.CreatBase("Icon/skill_" + CurrChipVo.ChipId, delegate(BaseGenerate bg, object extra)
		{
			if (this == null || base.gameObject == null)
			{
				bg.OnDestory();
			}
			else if (_textureIcon != null)
			{
				_textureIcon.mainTexture = bg.BaseLoadObject as Texture;
			}
		}, null);
	}

	private void UpdateStyleByChipState()
	{
		// These widgets are reset on every refresh, so a state change never leaves a panel from
		// the earlier state showing.
		_gObjPerMaxLevelState.SetActive(false);
		_gObjPerLockState.Find<GameObject>("Des/LabelLV").SetActive(false);
		_gObjPerLockState.Find<GameObject>("Des/SpriteLVIcon").SetActive(false);
		switch (ChipState)
		{
		case ChipState.Lock:
			_gObjPerLockState.SetActive(true);
			_gObjPerUnLockOrLevelUpState.SetActive(false);
			break;
		case ChipState.CanUnLock:
			_labelAction.text = Singleton<UIText>.Instance.GetTextValue("GarageScene_ChipPrefab_Unlock");
			_gObjPerLockState.SetActive(false);
			_gObjPerUnLockOrLevelUpState.SetActive(true);
			_gObjPerUnLockOrLevelUpState.transform.FindPath<GameObject>("MaskLayer").SetActive(true);
			break;
		case ChipState.UnLock:
			_labelAction.text = Singleton<UIText>.Instance.GetTextValue("GarageScene_ChipPrefab_Upgrade");
			_gObjPerLockState.SetActive(false);
			_gObjPerUnLockOrLevelUpState.SetActive(true);
			_gObjPerUnLockOrLevelUpState.transform.FindPath<GameObject>("MaskLayer").SetActive(false);
			break;
		}
	}

	public void OnShowSkillDes()
	{
		_gObjSkillDes.SetActive(value: true);
	}

	public void OnHideSkillDes()
	{
		_gObjSkillDes.SetActive(value: false);
	}

	private void OnIconClick(GameObject go)
	{
		// The diamond balance is cast to int before it is compared with the unlock price.
		int diamond = (int)Singleton<GlobalData>.Instance.PlayerInfo.GetMoney(MoneyType.DIAMOND);
		if (ChipState == ChipState.CanUnLock)
		{
			// While the guided tech tutorial waits on the unlock step, the unlock is sent without
			// checking the price.
			if (TipManager.CanTechNologyFocus() && tipTech.CurStep == FocusStep.TechNologyFocus_State_CarChiplock_OnClickChipUnlock)
			{
				UnLock();
				D.LogError("强制流程无条件请求解锁");
			}
			else
			{
				int chipUnlockPrice = carVo.GetChipUnlockPrice(CurrChipVo.ChipId);
				// Price 50 with 30 diamonds shows a toast. Price 30 with 30 diamonds goes ahead,
				// since only a strictly higher price blocks it.
				if (chipUnlockPrice > diamond)
				{
					Toast.MakeKeyText("GarageScene_ChipPrefab_DiamondNotEnough");
				}
				else
				{
					UnLock();
				}
			}
		}
		else if (ChipState == ChipState.Lock)
		{
			D.Log("芯片没有解锁, 所以点击图标没有反应~");
		}
		else
		{
			// For an owned chip, when the new-feature flag is on but the tutorial does not allow
			// this step, the player is sent to the main scene instead of raising OnClickIcon.
			if (GlobalConfig.IsOpenNewFeature && !TipManager.CanTechNologyFocus())
			{
				Toast.Debug("如果你被强制回到主界面, 那是因为强制流程不让点击芯片", 2);
				Singleton<SceneManager>.Instance.SetScene(SceneId.Main);
			}
			else if (OnClickIcon != null)
			{
				OnClickIcon(carVo.car_id, CurrChipVo.Slot);
			}
		}
	}

	private void UnLock()
	{
		// isUnlocking is true while an unlock or level-up effect plays, so requests made during
		// that delay are dropped.
		if (OnChipUnlock != null && !isUnlocking)
		{
			OnChipUnlock(carVo.car_id, CurrChipVo.Slot);
		}
	}

	public void UpdateUIWhenChipUnlockOrUpgrade(int chipLevel)
	{
		// Reports tutorial step 4, and also marks it done when the tutorial is active and its
		// actual step is at most 5.
		tipTech.Click(4, true);
		if (TipManager.CanTechNologyFocus() && tipTech.ActualStep <= 5)
		{
			tipTech.SendDone(4);
		}
		// A level of exactly 1 after the server update means the chip was just unlocked, so the
		// unlock effect plays; any higher level plays the level-up effect.
		if (CurrChipVo.Level == 1)
		{
			Loading.ShowTransparent();
			isUnlocking = true;
			_gObjEffectUnLock.SetActive(value: true);
			// After 1 second the overlay and effect are cleared and the UI is refreshed to the new
			// state. Tutorial step 5 is then reported.
			Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
			{
				Loading.DismissTransparent();
				isUnlocking = false;
				_gObjEffectUnLock.SetActive(value: false);
				UpdateUI();
				tipTech.Click(5, true);
			}, 1f);
		}
		else
		{
			Loading.ShowTransparent();
			isUnlocking = true;
			_gObjEffectLevelUp.SetActive(value: true);
			// Level-ups use a 1.3 second delay. During it the transparent loading overlay blocks
			// input, and isUnlocking blocks repeat requests.
			Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
			{
				Loading.DismissTransparent();
				isUnlocking = false;
				_gObjEffectLevelUp.SetActive(value: false);
				UpdateUI();
			}, 1.3f);
		}
	}
}
