/*
 * Keeps the suit table loaded from XML in a static dictionary keyed by suit ID, and turns path
 * names or dress-point names into ClothesIdentifier values. Init must run before the instance
 * methods, since each of them reads suitConfig. Matching compares each suit's non-empty parts
 * against an outfit array in ClothesIdentifier order, the order that
 * ChangeClothesLogic.IdentityClothes produces.
 */
using System.Collections.Generic;


public class SuitConfig : Singleton<SuitConfig>, IInit
{
	/// <summary>
	/// Static, so all users of the singleton share one table; Init replaces it as a whole.
	/// </summary>
	public static Dictionary<int, SuitInfo> suitConfig;
	private static Dictionary<string, int> dsm;
	public void Init()
	{
		// The old dictionary is emptied before the reference is replaced, so anything still
		// holding it sees it empty.
		if (suitConfig != null)
		{
			suitConfig.Clear();
		}
		suitConfig = XmlOperation.Instance.LoadXMLSuit();
	}


	public bool IsSuit(int templateId)
	{
		return suitConfig.ContainsKey(templateId);
	}

	/// <summary>
	/// A suit matches when each of its non-empty parts equals the worn path at the same slot. Parts
	/// it leaves empty are ignored, so a suit with no parts matches any outfit. Example: a suit
	/// with only hair "h" matches any clothes whose hair slot is "h". All matches are returned, or
	/// an empty array if there are none.
	/// </summary>
	public int[] CheckAllSuitId(string[] clothes)
	{
		List<int> suitIds = new List<int>();
		foreach (var v in suitConfig.Values)
		{
			bool isSuit = true;
			for (int i = 0; i < (int)ClothesIdentifier.Len; i++)
			{
				if (string.IsNullOrEmpty(v.baseInfo.ClothesPart[(ClothesIdentifier)i]))
				{
					continue;
				}
				if (v.baseInfo.ClothesPart[(ClothesIdentifier)i].Equals(clothes[i]))
				{
					continue;
				}
				else
				{
					isSuit = false;
					break;
				}
			}
			if (isSuit)
			{
				suitIds.Add(v.suitId);
			}
		}

		return suitIds.ToArray();
	}

	/// <summary>
	/// Same test, but it returns the first match in dictionary enumeration order, and 0 when
	/// nothing matches.
	/// </summary>
	public int CheckSuitStr(string[] clothes)
	{
		foreach (var v in suitConfig.Values)
		{
			bool isSuit = true;
			for (int i = 0; i < (int)ClothesIdentifier.Len; i++)
			{
				if (string.IsNullOrEmpty(v.baseInfo.ClothesPart[(ClothesIdentifier)i]))
				{
					continue;
				}
				if (v.baseInfo.ClothesPart[(ClothesIdentifier)i].Equals(clothes[i]))
				{
					continue;
				}
				else
				{
					isSuit = false;
					break;
				}
			}
			if (isSuit == true)
			{
				return v.suitId;
			}
		}
		return 0;
	}

	/// <summary>
	/// Builds a new array in ClothesIdentifier order, or returns null for an unknown ID. Parts the
	/// suit never set stay null, as SuitBaseInfo starts them.
	/// </summary>
	public string[] GetSuitStr(int templateId)
	{
		if (!suitConfig.ContainsKey(templateId))
		{
			return null;
		}
		string[] o_suitstr = new string[(int)ClothesIdentifier.Len];
		for (int i = 0; i < (int)ClothesIdentifier.Len; i++)
		{
			o_suitstr[i] = suitConfig[templateId].baseInfo.ClothesPart[(ClothesIdentifier)i];
		}
		return o_suitstr;
	}
	public SuitInfo GetSuitInfo(int templateId)
	{
		return suitConfig.ContainsKey(templateId) ? suitConfig[templateId] : null;
	}


	/// <summary>
	/// Substring tests in a fixed order where the first hit wins, so a name containing several keys
	/// maps to the earliest one in this chain. Null, empty and unmatched names give None.
	/// </summary>
	public static ClothesIdentifier DressPointToIdentifier(string dressPoint)
	{
		if (string.IsNullOrEmpty(dressPoint)) return ClothesIdentifier.None;
		if (dressPoint.Contains(SuitDressPointName.Pointface))
		{
			return ClothesIdentifier.Face;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointArm))
		{
			return ClothesIdentifier.Arm;
		}
		else if (dressPoint.Contains(SuitDressPointName.Pointback))
		{
			return ClothesIdentifier.Back;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointCalf))
		{
			return ClothesIdentifier.Calf;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointEffect))
		{
			return ClothesIdentifier.Effect;
		}
		else if (dressPoint.Contains(SuitDressPointName.Pointeyes))
		{
			return ClothesIdentifier.Eyes;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointFloat))
		{
			return ClothesIdentifier.Float;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointFly))
		{
			return ClothesIdentifier.Fly;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointHeadWear))
		{
			return ClothesIdentifier.HeadWear;
		}
		else if (dressPoint.Contains(SuitDressPointName.Pointhold))
		{
			return ClothesIdentifier.Hold;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointShoulder))
		{
			return ClothesIdentifier.Shoulder;
		}
		else if (dressPoint.Contains(SuitDressPointName.Pointtail))
		{
			return ClothesIdentifier.Tail;
		}
		else if (dressPoint.Contains(SuitDressPointName.PointWaist))
		{
			return ClothesIdentifier.Waist;
		}
		else
		{
			return ClothesIdentifier.None;
		}
	}
	public static ClothesIdentifier PicPathToIdentifier(string picPath)
	{
		if (string.IsNullOrEmpty(picPath)) return ClothesIdentifier.None;
		// Only the third '_'-separated token decides, and it is compared exactly and
		// case-sensitively. "male_01_hair" gives Hair, while "male_01_Hair" and "male_hair" give
		// None. Tokens after the third are ignored.
		string[] pics = picPath.Split('_');
		if (pics.Length >= 3)
		{
			switch (pics[2])
			{
				case "hair":
					{
						return ClothesIdentifier.Hair;
					}
				case "face":
					{
						return ClothesIdentifier.Face;
					}
				case "body":
					{
						return ClothesIdentifier.Body;
					}
				case "lbody":
					{
						return ClothesIdentifier.LBody;
					}
				case "ubody":
					{
						return ClothesIdentifier.UBody;
					}
				case "headwear":
					{
						return ClothesIdentifier.HeadWear;
					}
				case "shoulder":
					{
						return ClothesIdentifier.Shoulder;
					}
				case "arm":
					{
						return ClothesIdentifier.Arm;
					}
				case "waist":
					{
						return ClothesIdentifier.Waist;
					}
				case "calf":
					{
						return ClothesIdentifier.Calf;
					}
				case "eyes":
					{
						return ClothesIdentifier.Eyes;
					}
				case "mouth":
					{
						return ClothesIdentifier.Mouth;
					}
				case "back":
					{
						return ClothesIdentifier.Back;
					}
				case "hold":
					{
						return ClothesIdentifier.Hold;
					}
				case "tail":
					{
						return ClothesIdentifier.Tail;
					}
				case "effect":
					{
						return ClothesIdentifier.Effect;
					}
				case "pet":
					{
						return ClothesIdentifier.Pet;
					}
				case "fly":
					{
						return ClothesIdentifier.Fly;
					}
				case "float":
					{
						return ClothesIdentifier.Float;
					}
				case "shoes":
					{
						return ClothesIdentifier.Shoes;
					}
				default:
					{
						return ClothesIdentifier.None;
					}
			}
		}
		else
		{
			return ClothesIdentifier.None;
		}
	}
}
