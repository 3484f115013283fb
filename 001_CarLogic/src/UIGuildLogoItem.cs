/*
 * Two small components that each bind one child sprite, SpriteBg or SpriteFg, and set its name
 * through a property. On first use the setter looks the sprite up, which it detects by the stored
 * name still being null or empty. It then assigns the name and snaps the sprite to native size.
 */
using UnityEngine;

public class UIGuildLogoItemBg : MonoBehaviour
{
	private const string _pathSpriteBackground = "SpriteBg";

	private UISprite _sprItemBackground;
	private string _nameSprBackground;
	public int BgId = -1;

	public string _NameSprBackground
	{
		get { return _nameSprBackground; }
		set
		{
			D.Log("Sprite name of background is " + value);
			// Because the check uses the stored name, setting an empty name makes the next set
			// look up the child again.
			if (string.IsNullOrEmpty(_nameSprBackground))
				OnInit();

			_nameSprBackground = value;
			_sprItemBackground.spriteName = value;
			_sprItemBackground.MakePixelPerfect();
		}
	}

	private void OnInit()
	{
		_sprItemBackground = transform.FindChild(_pathSpriteBackground).GetComponent<UISprite>();
	}

	private void Start()
	{
	}
}


public class UIGuildLogoItemFg : MonoBehaviour
{
	private const string _pathSpriteForeground = "SpriteFg";

	private UISprite _sprItemForeground;
	private string _nameSprForeground;
	public int _FgId = -1;

	public string _NameSprForeground
	{
		get { return _nameSprForeground; }
		set
		{
			D.Log("Sprite name of foreground is " + value);
			if (string.IsNullOrEmpty(_nameSprForeground))
				OnInit();

			_nameSprForeground = value;
			_sprItemForeground.spriteName = value;
			_sprItemForeground.MakePixelPerfect();
		}
	}

	private void OnInit()
	{
		_sprItemForeground = transform.FindChild(_pathSpriteForeground).GetComponent<UISprite>();
	}

	private void Start()
	{
	}
}
