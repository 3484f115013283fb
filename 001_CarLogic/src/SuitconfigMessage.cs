/*
 * Data holders for suits and boxes. SuitBaseInfo keeps one path per body part in a dictionary
 * built on first access, with a key for every ClothesIdentifier except None and each value null.
 * SuitInfo and SuitBoxInfo each own a separate SuitBaseInfo. Apart from SuitId, SuitAttributeName
 * values equal the third path tokens read by SuitConfig.PicPathToIdentifier. SuitDressPointName
 * values are the substrings that SuitConfig.DressPointToIdentifier searches for.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 服装基础信息（服标、服标点，对应解析时候的公共部分）
/// </summary>
public class SuitBaseInfo
{
	protected Dictionary<ClothesIdentifier, string> clothesPart;//key:衣服的种类，value:衣服的模型路径

	public Dictionary<ClothesIdentifier, string> ClothesPart
	{
		get
		{
			// Built on first read, so any real part can be indexed without a missing-key error,
			// and unset parts read as null; the capacity is only a size hint.
			if (clothesPart == null)
			{
				clothesPart = new Dictionary<ClothesIdentifier, string>(23);
				Array arr = Enum.GetValues(typeof(ClothesIdentifier));
				foreach (object v in arr)
				{
					clothesPart.Add((ClothesIdentifier)v, null);
				}
				// None is dropped so that only real parts are keys.
				clothesPart.Remove(ClothesIdentifier.None);
			}
			return clothesPart;
		}
	}
}
/// <summary>
/// 服标数据封装类
/// </summary>
public class SuitBoxInfo
{
	public SuitBaseInfo baseInfo = new SuitBaseInfo();
	/// <summary>
	/// 服标ID
	/// </summary>
	public int boxId = -1;
	/// <summary>
	/// Like boxId, these start at -1 until set.
	/// </summary>
	public int suitId1 = -1;
	public int suitId2 = -1;
	public int suitId3 = -1;
}

/// <summary>
/// 套装数据封装类
/// </summary>
public class SuitInfo
{
	/// <summary>
	/// 套装ID
	/// </summary>
	public int suitId = -1;
	public SuitBaseInfo baseInfo = new SuitBaseInfo();
}

public class SuitAttributeName
{
	public const string SuitId = "id";
	public const string Suithair = "hair";
	public const string Suitface = "face";
	public const string Suitbody = "body";
	public const string Suitlbody = "lbody";
	public const string Suitubody = "ubody";
	public const string Suiteyes = "eyes";
	public const string Suitmouth = "mouth";
	public const string Suitback = "back";
	public const string Suithold = "hold";
	public const string Suittail = "tail";
	public const string SuitHeadWear = "headwear";
	public const string SuitShoulder = "shoulder";
	public const string SuitArm = "arm";
	public const string SuitWaist = "waist";
	public const string SuitCalf = "calf";
	public const string SuitEffect = "effect";
	public const string SuitPet = "pet";
	public const string SuitFly = "fly";
	public const string SuitFloat = "float";
	public const string SuitShoes = "shoes";
}
public class SuitDressPointName
{
	public const string Pointface = "pkface";
	public const string Pointeyes = "pkeyes";
	public const string Pointback = "pkback";
	public const string Pointhold = "pkhold";
	public const string Pointtail = "pktail";
	/// <summary>
	/// Matching is by substring, so the unprefixed keys here also hit any longer name containing
	/// them.
	/// </summary>
	public const string PointHeadWear = "headwear";
	public const string PointShoulder = "pkshoulder";
	public const string PointArm = "arm";
	public const string PointWaist = "waist";
	public const string PointCalf = "calf";
	public const string PointEffect = "pkeffect";
	public const string PointFly = "fly";
	public const string PointFloat = "pkfloat";
}
