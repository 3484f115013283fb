/*
 * Works on outfit arrays indexed by ClothesIdentifier, where each slot holds a model path for one
 * body part and SuitConfig.PicPathToIdentifier reads that part from the path. IdentityClothes
 * re-slots loose path lists into this order, and the other methods expect arrays in it. Dressing
 * writes suit or template entries into slots. Taking off restores default or player clothes where
 * a slot still holds the suit piece. ChangeClothes merges new paths into a result array, and both
 * it and TakeOffClothes end with SetupDefaultClothes, which fills empty slots and keeps the
 * whole-body piece apart from the upper/lower pair. Arrays are changed in place.
 */
using System;
using System.Collections.Generic;

public static class ChangeClothesLogic
{

	#region Identity, Dress Up, Take Off
	/// <summary>
	/// Re-slots each path by the body part named in its file name, so the array ends up indexed by
	/// ClothesIdentifier. A path whose part is None is skipped, and two paths for one part
	/// leave only the later one.
	/// </summary>
	public static void IdentityClothes(ref string[] serverClothes)
	{
		// tmp starts all null, so a part that no path maps to ends up null in the result rather
		// than keeping its old value.
		string[] tmp = new string[(int)ClothesIdentifier.Len];
		// serverClothes needs at least Len entries; only the first Len are read and overwritten,
		// and any entries past that stay as they were.
		for (int i = 0; i < (int)ClothesIdentifier.Len; i++)
		{
			if (string.IsNullOrEmpty(serverClothes[i])) continue;
			ClothesIdentifier identifier = SuitConfig.PicPathToIdentifier(serverClothes[i]);
			if (identifier == ClothesIdentifier.None) continue;
			tmp[(int)identifier] = serverClothes[i];
		}
		// Copying back into the same array object, instead of swapping the reference, lets callers
		// that hold the array, such as DressUpClothes's caller, see the re-slotted order.
		Array.Copy(tmp, serverClothes, (int)ClothesIdentifier.Len);
	}

	/// <summary>
	/// Same re-slotting, but into a separate localClothes array, leaving serverClothes untouched;
	/// localClothes must have at least Len entries.
	/// </summary>
	public static void IdentityClothes(string[] serverClothes, ref string[] localClothes)
	{
		for (int i = 0, max = localClothes.Length; i < max; ++i)
		{
			// Cleared to empty strings, so unmapped parts read "" here but null in the ref
			// overload.
			localClothes[i] = string.Empty;

		}

		for (int i = 0; i < (int)ClothesIdentifier.Len; ++i)
		{
			if (string.IsNullOrEmpty(serverClothes[i])) continue;
			ClothesIdentifier identifier = SuitConfig.PicPathToIdentifier(serverClothes[i]);
			if (identifier == ClothesIdentifier.None) continue;
			localClothes[(int)identifier] = serverClothes[i];
		}
	}

	//穿上服标配装
	public static void DressUpClothes(int sex, string[] curClothes,int itemId)
	{
		// The caller's array is re-slotted in place first, so each suit entry lands on the slot of
		// the matching part.
		IdentityClothes(ref curClothes);
		// fullSuit must hold Len entries in ClothesIdentifier order; only its non-empty entries
		// overwrite, so parts the suit lacks keep what was worn.
		string[] fullSuit = Singleton<BoxConfig>.Instance.GetClothesBoxStr(itemId);

		for (int i = 0; i < (int)ClothesIdentifier.Len; i++)
		{
			if (!string.IsNullOrEmpty(fullSuit[i]))
			{
				curClothes[i] = fullSuit[i];
			}
		}
	}


	//按模板ID穿上单件服装
	public static void DressUpClothesByID(int sex, string[] curClothesID, int itemId)
	{
		// The slot is chosen from the template's picture path, but the template ID is what gets
		// stored, as text, so curClothesID holds IDs and not paths.
		string tmpClothesPath = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(itemId).m_pic;
		ClothesIdentifier clothesIdentifier = SuitConfig.PicPathToIdentifier(tmpClothesPath);
		// An identifier below zero is logged and leaves the array unchanged.
		if ((int)clothesIdentifier > -1)
		{

			curClothesID[(int)clothesIdentifier] = itemId.ToString();
		}
		else
		{
			D.LogError(string.Format("DressUpClothesByID: invalid cloth id {0}", itemId));
		}
	}


	//脱掉服标配装后，检查剩余件数，是否还能凑成套装
	public static bool IsDifferent_Suit(string[] clothes, string[] suitStr)
	{
		// Returns true on the first non-empty suit part not worn at the same slot; parts the suit
		// leaves empty never count. Example: suit hair "x", face ""; worn hair "x" gives false.
		for (int i = 0; i < (int)ClothesIdentifier.Len; ++i)
		{
			if (string.IsNullOrEmpty(suitStr[i])) continue;
			if (suitStr[i].Equals(clothes[i])) continue;

			return true;
		}
		return false;
	}

	///脱下服标配装[性别、本地衣服数组、套装数组]
	public static void TakeOffSuit(int sex, string[] clothes, string[] suitStr)
	{
		string[] defPpic = null;
		// When sex is the player's own, pieces go back to what PlayerInfo says the player wears;
		// otherwise sex 1 uses the male defaults and sex 2 the female defaults.
		if (sex == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex)
		{
			defPpic = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerClothes;
		}
		else if (sex == 1)
		{
			defPpic = GlobalDefines.DefaultMalePicPath;
		}
		else if (sex == 2)
		{
			defPpic = GlobalDefines.DefaultFemalePicPath;
		}

		// Only slots still holding exactly the suit piece are reset; a slot since changed to
		// another item keeps it. Both arrays need Len entries.
		for (int i = 0; i < (int)ClothesIdentifier.Len; ++i)
		{
			if (string.IsNullOrEmpty(suitStr[i])) continue;
			if (string.IsNullOrEmpty(clothes[i])) continue;
			//如果脱掉衣服搭配不同，这里穿上玩家原来的服装
			if (!clothes[i].Equals(suitStr[i])) continue;

			clothes[i] = defPpic[i];
		}
	}

	///脱下服标配装[性别、本地衣服数组、套装数组]
	public static void TakeOffSuitForce(int sex, string[] clothes, string[] suitStr)
	{
		// Unlike TakeOffSuit, this always restores the default look for the sex and never the
		// player's own clothes.
		string[] defPpic = null;
		if (sex == 1)
		{
			defPpic = GlobalDefines.DefaultMalePicPath;
		}
		else if (sex == 2)
		{
			defPpic = GlobalDefines.DefaultFemalePicPath;
		}

		for (int i = 0; i < (int)ClothesIdentifier.Len; ++i)
		{
			if (string.IsNullOrEmpty(suitStr[i])) continue;
			// Equals against a null or empty worn slot is false, so empty slots are skipped here
			// too.
			if (suitStr[i].Equals(clothes[i]) == false) continue;

			clothes[i] = defPpic[i];
		}
	}

	public static void TakeOffClothByID(int driverId, string[] curClothesID, int templateId)
	{
	}
	#endregion

	#region Get Info
	//获取角色当前服装 有效数据
	public static string[] GetRaceClothes(string[] pics)
	{
		// The output has the same length and indexes as pics; slots whose part is not shown stay
		// null.
		string[] raceClothes = new string[pics.Length];
		for (int i = 0; i < pics.Length; ++i)
		{
			if (IsRaceClothes(pics[i]))
			{
				raceClothes[i] = pics[i];
			}
		}
		return raceClothes;
	}
	///判断是否是该展示的衣服
	public static bool IsRaceClothes(string pic)
	{
		// Listed parts are kept. Waist, Calf, Mouth, Hold, Tail, Effect and paths with no
		// recognised part return false.
		switch (SuitConfig.PicPathToIdentifier(pic))
		{
			case ClothesIdentifier.Body:
			case ClothesIdentifier.UBody:
			case ClothesIdentifier.LBody:
			case ClothesIdentifier.Hair:
			case ClothesIdentifier.Shoes:
			case ClothesIdentifier.Face:
			case ClothesIdentifier.Back:
			case ClothesIdentifier.Float://飘条
			case ClothesIdentifier.Eyes:
			case ClothesIdentifier.Fly:
			case ClothesIdentifier.HeadWear:
			case ClothesIdentifier.Shoulder:
			case ClothesIdentifier.Arm:
			case ClothesIdentifier.Pet:
				return true;
			default:
				return false;
		}
	}
	#endregion


	//返回当前角色信息中可解析包含的所有服装ID
	public static int[] GetClothesIDs(string[] curClothes)
	{
		List<int> clothesAll = new List<int>();
		// Re-slots the caller's array in place, because suit matching compares slot by slot.
		IdentityClothes(ref curClothes);
		// Each ID is a suit whose every non-empty part is worn; no match gives an empty array.
		int[] clothesSuit = Singleton<SuitConfig>.Instance.CheckAllSuitId(curClothes);
		if (clothesSuit != null)
			clothesAll.AddRange(clothesSuit);
		return clothesAll.ToArray();
	}

	#region new functions
	public static SexType GetSexType(string[] identityPath)
	{
		SexType sex = SexType.male;
		for (int i = 0, max = identityPath.Length; i < max; ++i)
		{
			string str = identityPath[i];
			if (string.IsNullOrEmpty(str))
				continue;
			// "female" is tested before "male" because "female" contains "male". Only the text
			// before the first '_' is checked, and the first path that decides wins. For example,
			// "female_01_hair" gives female. With no deciding path the result is male.
			if (str.Split('_')[0].ToLower().Contains("female"))
			{
				sex = SexType.female;
				break;
			}
			else if (str.Split('_')[0].ToLower().Contains("male"))
			{
				sex = SexType.male;
				break;
			}
		}
		return sex;
	}

	/// <summary>
	/// Builds a key from sex and mode: female racing gives "female_racing", and male non-racing
	/// gives "male". Any sex other than female counts as male.
	/// </summary>
	public static string GetBonePath(SexType sex, bool isRacing)
	{
		string result = string.Empty;

		if (sex == SexType.female)
		{
			result += "female";
		}
		else
		{
			result += "male";
		}

		if (isRacing)
		{
			result += "_racing";
		}

		return result;
	}

	public static string[] GetDefaultClothes(SexType sex)
	{
		return sex == SexType.female ? GlobalDefines.DefaultFemalePicPath : GlobalDefines.DefaultMalePicPath;
	}

	public static void SetupDefaultClothes(SexType sex, ref string[] clothes)
	{
		// Each slot reads defList at the same index, so clothes must be no longer than the default
		// list.
		string[] defList = GetDefaultClothes(sex);

		for (int i = 0, max = clothes.Length; i < max; ++i)
		{
			if (string.IsNullOrEmpty(clothes[i]))
				clothes[i] = defList[i];
		}


		// After filling, the body slot settles the torso. With Body set, the upper and lower slots
		// are cleared, so Body wins over a worn top and bottom. With Body empty, both pieces are
		// topped up from defaults.
		int tiLang = (int)ClothesIdentifier.Body; //体服
		int shangTao = (int)ClothesIdentifier.UBody; //上套
		int xiaTao = (int)ClothesIdentifier.LBody;//下套
		if (string.IsNullOrEmpty(clothes[tiLang]))
		{
			if (string.IsNullOrEmpty(clothes[shangTao]))
			{
				clothes[shangTao] = defList[shangTao];
			}
			if (string.IsNullOrEmpty(clothes[xiaTao]))
			{
				clothes[xiaTao] = defList[xiaTao];
			}
		}
		else
		{
			clothes[shangTao] = string.Empty;
			clothes[xiaTao] = string.Empty;
		}
	}

	public static void RemoveUnnecessaryClothes(ref string[] clothesPaths)
	{
		// Maps each part to the index of the last path seen for it.
		Dictionary<ClothesIdentifier, int> helper = new Dictionary<ClothesIdentifier, int>();
		for (int i = 0, max = clothesPaths.Length; i < max; ++i)
		{
			if (string.IsNullOrEmpty(clothesPaths[i]))
				continue;
			ClothesIdentifier identifier = SuitConfig.PicPathToIdentifier(clothesPaths[i]);
			if (identifier != ClothesIdentifier.None)
			{
				// A repeated part blanks the earlier path and keeps the later one: two hair paths
				// at indexes 1 and 4 leave only index 4.
				if (helper.ContainsKey(identifier))
				{
					int idx = helper[identifier];
					clothesPaths[idx] = string.Empty;
					helper[identifier] = i;
				}
				else
				{
					helper.Add(identifier, i);
				}
			}
		}
		//上套和体服不能并存
		if (helper.ContainsKey(ClothesIdentifier.Body))
		{
			// When a whole-body piece remains, any upper or lower piece is blanked, whatever its
			// position in the array.
			if (helper.ContainsKey(ClothesIdentifier.LBody))
			{
				int idx = helper[ClothesIdentifier.LBody];
				clothesPaths[idx] = string.Empty;
				helper.Remove(ClothesIdentifier.LBody);
			}
			if (helper.ContainsKey(ClothesIdentifier.UBody))
			{
				int idx = helper[ClothesIdentifier.UBody];
				clothesPaths[idx] = string.Empty;
				helper.Remove(ClothesIdentifier.UBody);
			}
		}
	}


	///脱掉这一组衣服后再加载自带外观衣服
	public static void TakeOffClothes(SexType sex, ClothesIdentifier[] clothesId, ref string[] clothes)
	{
		// Identifiers index clothes directly. The cleared slots are refilled with defaults below,
		// so the removed parts revert to the default look.
		for (int i = 0, max = clothesId.Length; i < max; ++i)
		{
			ClothesIdentifier identifier = clothesId[i];
			clothes[(int)identifier] = string.Empty;
		}
		SetupDefaultClothes(sex, ref clothes);
	}


	///传入首套装前缀，根据新规则换装
	public static void ChangeClothes(SexType sex, string[] clothesPath, ref string[] resClothesPath)
	{

		// Null or empty input returns before SetupDefaultClothes, so resClothesPath stays exactly
		// as passed.
		if (clothesPath == null || clothesPath.Length == 0)
		{
			return;
		}
		// Working on a copy keeps RemoveUnnecessaryClothes from blanking entries in the caller's
		// clothesPath.
		string[] clothesPath_new = new string[clothesPath.Length];
		Array.Copy(clothesPath, clothesPath_new, clothesPath.Length);

		RemoveUnnecessaryClothes(ref clothesPath_new);
		for (int i = 0, max = clothesPath_new.Length; i < max; ++i)
		{
			if (string.IsNullOrEmpty(clothesPath_new[i]))
				continue;
			ClothesIdentifier identifier = SuitConfig.PicPathToIdentifier(clothesPath_new[i]);
			if (identifier == ClothesIdentifier.None)
				continue;
			resClothesPath[(int)identifier] = clothesPath_new[i];
			// Applies the torso rule against what the result already wore. Example: the result
			// wears a body and the input brings only an ubody. The body is cleared and the ubody
			// set, and the lbody slot is then filled from defaults if it is empty.
			if (identifier == ClothesIdentifier.Body)
			{
				resClothesPath[(int)ClothesIdentifier.UBody] = string.Empty;
				resClothesPath[(int)ClothesIdentifier.LBody] = string.Empty;
			}
			else if (identifier == ClothesIdentifier.LBody || identifier == ClothesIdentifier.UBody)
			{
				resClothesPath[(int)ClothesIdentifier.Body] = string.Empty;

			}

		}

		SetupDefaultClothes(sex, ref resClothesPath);
	}

	public static float GetClothesHeight(string[] clothesPath, bool isRacing)
	{
		// Racing mode adds no height. Otherwise the m_actorRaise of each template found by path is
		// summed. Paths without a template add nothing, and an empty list gives 0.
		if (isRacing) return 0;
		float addHei = 0;
		for (int k = 0, max = clothesPath.Length; k < max; ++k)
		{
			if (string.IsNullOrEmpty(clothesPath[k])) continue;
			ItemTemplateInfo tempInfo = ShopDataManager.GetInstance().GetTemplateInfoByPicPath(clothesPath[k]);
			if (tempInfo == null) continue;
			addHei += tempInfo.m_actorRaise;
		}
		return addHei;
	}
	#endregion
}
