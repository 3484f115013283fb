/*
 * Maps quality 0, 1 and 2 to three background names; any other value logs an error and falls back
 * to Normal.
 */
using UnityEngine;

public class QualityBackGroud
{
    public const string Normal = "Common_zhuangbeidi_Background_Normal";
    public const string Rare = "Common_zhuangbeidi_Background_Normal2";
    public const string Best = "Common_zhuangbeidi_Background_Normal3";

	public static string GetBgByQuality(int quality)
	{
		if (quality < 0 || quality > 2)
		{
			D.LogError("the value of quality is not lawful");
			return Normal;
		}
		switch (quality)
		{
		case 0:
			return Normal;
		case 1:
			return Rare;
		case 2:
			return Best;
		default :
			return Normal;
		}
	}
}
