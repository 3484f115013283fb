/*
 * Shows a compact, display-only view of one car chip: its icon, a "LV" level tag or a locked mask,
 * and its skill description. InitParams stores the car and slot index, then refreshes everything
 * by resolving the chip from that index.
 */
using System;
using CarRaceGlobal;
using UnityEngine;

public class ChipIconSmallCtrl : MonoBehaviour
{
	public GameObject _gObjSimpleModel;

	public GameObject _gObjSimleMaskLayer;

	public UITexture _textureIcon;

	public GameObject _gObjSkillDes;

	public UILabel _labelChipLevelInSimpleModel;

	private CarVO carVo;

	private int index = -1;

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

	private void Awake()
	{
	}

	public void InitParams(CarVO vCarVo, int vIndex, bool simpleModel)
	{
		carVo = vCarVo;
		// An index past the car's chip count hides the slot and leaves the index at -1.
		if (vIndex < vCarVo.GetChipIds().Length)
		{
			index = vIndex;
			UpdateUI();
		}
		else
		{
			index = -1;
			base.gameObject.SetActive(value: false);
		}
	}

	private void UpdateUI()
	{
		UpdateSimpleStyle();
		UpdateIcon();
		UpdateSkillDes();
	}

	private void UpdateSimpleStyle()
	{
		// An owned chip hides the mask and shows its level, for example "LV3" for level 3. Level 0
		// shows the mask and hides the tag.
		if (CurrChipVo.Level > 0)
		{
			_gObjSimleMaskLayer.SetActive(value: false);
			_labelChipLevelInSimpleModel.gameObject.SetActive(value: true);
			_labelChipLevelInSimpleModel.text = "LV" + CurrChipVo.Level;
		}
		else
		{
			_gObjSimleMaskLayer.SetActive(value: true);
			_labelChipLevelInSimpleModel.gameObject.SetActive(value: false);
		}
	}

	private void UpdateSkillDes()
	{
		// Level 0 is clamped to 1, so chips that are not unlocked still show their first-level
		// description.
		int level = Math.Max(1, CurrChipVo.Level);
		SkillLevelInfo skillLevelInfo = CurrChipVo.Info.GetSkillLevelInfo(level);
		_gObjSkillDes.transform.Find("LabelSkillName").GetComponent<UILabel>().text = CurrChipVo.Info.ChipName;
		_gObjSkillDes.transform.Find("LabelSkillDes").GetComponent<UILabel>().text = skillLevelInfo.CurrDescript;
	}

	private void UpdateIcon()
	{
		Singleton<ResourcesManager>.Instance.CreatBase("Icon/skill_" + CurrChipVo.ChipId, delegate(BaseGenerate bg, object extra)
		{
			// Unity's null check catches a control destroyed before the asynchronous load
			// finishes; the loaded resource is then released.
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

	public void OnShowSkillDes()
	{
		_gObjSkillDes.SetActive(value: true);
	}

	public void OnHideSkillDes()
	{
		_gObjSkillDes.SetActive(value: false);
	}
}
