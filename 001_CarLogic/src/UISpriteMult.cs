using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite of a language-dependent atlas. DictMultLang holds the multi-language atlas list and
/// ActionLoadAtlasMult loads such an atlas (atlas name, image size, sprite name, callback).
/// </summary>
public class UISpriteMult : UISprite
{
	public static Dictionary<string, string> DictMultLang = new Dictionary<string, string>();
	public static Action<string, Vector2, string, Action<UIAtlas, Vector2, string>> ActionLoadAtlasMult;

	public static void Clear()
	{
		DictMultLang.Clear();
	}
}
