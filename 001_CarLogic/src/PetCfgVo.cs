/*
 * Holds one pet configuration row and derives values from it. Setting petId fetches the item
 * template that supplies the name and group key. Assigning petSkill JSON unpacks it into
 * innerSkills. The previous phase and its advance exp come from PetData's phase list. Numeric
 * fields start at -1 and sizes at 1 until the table fills them.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

[TableFile(PK = "petId")]
public class PetCfgVo : DUniqueInfo
{
	public class PetSkillCfgInner
	{
		public int level;

		public int skillUp;

		public int skillid;
	}

	[TableColumn(Name = "petRes", Sp = "|")]
	public string[] petRes;

	public float resSize = 1f;

	public float raceResSize = 1f;

	public string initialSkin = string.Empty;

	public float interfaceSize = 1f;

	[TableColumn(Name = "skinOrModel", Sp = "|")]
	public int[] skinOrModel;

	public int petStage = -1;

	[TableColumn(Name = "advancedProp", Sp = ";")]
	public int[] advancedProp;

	[TableColumn(Name = "advancedNum", Sp = ";")]
	public int[] advancedNum;

	public int advancedExp = -1;

	public int nextId = -1;

	public int nestId = -1;

	public int initialLevel = -1;

	public int levelLimit = -1;

	public string upCurve = string.Empty;

	public int petTired = -1;

	private ItemTemplateInfo info;

	public List<PetSkillCfgInner> innerSkills = new List<PetSkillCfgInner>();

	private JsonData _petSkill;

	private int _petId = -1;

	private string _groupKey = string.Empty;

	/// <summary>
	/// Finds this pet in its phase list and returns the petId one step earlier; for example, phases
	/// 101, 102, 103 give 101 for pet 102. The first phase, or a pet absent from the list, gives
	/// -1.
	/// </summary>
	public int PrePetId
	{
		get
		{
			List<PetCfgVo> petPhases = PetData.GetPetPhases(petId);
			int prePhaseIndex = -1;
			int i = 0;
			for (int count = petPhases.Count; i < count; i++)
			{
				if (petPhases[i].petId == petId)
				{
					prePhaseIndex = i - 1;
					break;
				}
			}
			if (prePhaseIndex < 0 || prePhaseIndex >= petPhases.Count)
			{
				return -1;
			}
			return petPhases[prePhaseIndex].petId;
		}
	}

	public int petId
	{
		get
		{
			return _petId;
		}
		set
		{
			// Negative ids and the current id are ignored, so the template lookup runs once per
			// change. A template that isn't found leaves info unset and shows a debug message.
			if (value >= 0 && value != petId)
			{
				_petId = value;
				if (!ItemTemplateConfig.GetInstance().m_Defines.TryGetValue(_petId, out info))
				{
					MsgBox.ShowDebug("找不到PetId = " + _petId + "对应的模版表信息");
				}
			}
		}
	}

	public string petName
	{
		// Reads m_itemName from info, which only the petId setter fills.
		get
		{
			return info.m_itemName;
		}
	}

	public string PetStageName
	{
		get
		{
			string textValue = Singleton<UIText>.Instance.GetTextValue("ZhongDaXie" + petStage);
			return string.Format(Singleton<UIText>.Instance.GetTextValue("PetPhase_Repeat_Format"), textValue);
		}
	}

	/// <summary>
	/// Returns the previous phase's advancedExp, or 0 when PrePetId reports no previous phase.
	/// </summary>
	public int advanceBaseExp
	{
		get
		{
			int prePetId = PrePetId;
			if (prePetId <= 0)
			{
				return 0;
			}
			PetCfgVo cfgPet = PetData.GetCfgPet(prePetId);
			return cfgPet.advancedExp;
		}
	}

	public string groupKey
	{
		get
		{
			// Cached once built. While info is unset, the empty value is returned without caching,
			// so later calls try again.
			if (!string.IsNullOrEmpty(_groupKey))
			{
				return _groupKey;
			}
			if (info == null)
			{
				return _groupKey;
			}
			_groupKey = $"{info.m_mainItemType}/{info.m_subItemType}";
			return _groupKey;
		}
	}

	[TableColumn(Name = "petSkill")]
	public JsonData petSkill
	{
		get
		{
			return _petSkill;
		}
		set
		{
			_petSkill = value;
			// Each assignment rebuilds innerSkills from scratch. Each array element's "skillup"
			// key fills skillUp.
			innerSkills.Clear();
			int i = 0;
			for (int count = _petSkill.Count; i < count; i++)
			{
				JsonData jsonData = _petSkill[i];
				PetSkillCfgInner petSkillCfgInner = new PetSkillCfgInner();
				petSkillCfgInner.level = jsonData.Get<int>("level");
				petSkillCfgInner.skillid = jsonData.Get<int>("skillid");
				petSkillCfgInner.skillUp = jsonData.Get<int>("skillup");
				innerSkills.Add(petSkillCfgInner);
			}
		}
	}

	[TableCovert(Type = typeof(JsonData))]
	private static JsonData ToJsonData(string value)
	{
		return JsonData.Parse(value);
	}

	/// <summary>
	/// Converts element by element into an int array of the same length.
	/// </summary>
	public int[] ArrayStringToArrayInt(string[] str)
	{
		int[] array = new int[str.Length];
		for (int i = 0; i < str.Length; i++)
		{
			array[i] = str[i].ToInt32();
		}
		return array;
	}
}
