/*
 * Shows a guild emblem from its logo id. GuildDefine supplies the background and foreground sprite
 * names for the SpriteBg and SpriteFg children, each sprite is snapped to native size, and then
 * both are scaled.
 */
using UnityEngine;

public class UIGuildLogo : MonoBehaviour
{
	public void SetUI(int logoId, float scale = 1f)
	{
		GuildLogoVO vo = GuildDefine.GetLogoByID(logoId);
		UISprite sprBg = transform.FindChild("SpriteBg").GetComponent<UISprite>();
		UISprite sprFg = transform.FindChild("SpriteFg").GetComponent<UISprite>();
		
		sprBg.spriteName = vo.bgName;
		sprFg.spriteName = vo.phName;
		sprBg.MakePixelPerfect();
		sprFg.MakePixelPerfect();

		scaleSprite(sprBg, scale);
		scaleSprite(sprFg, scale);
	}

	private void scaleSprite(UISprite sprite, float scale)
	{
		// The cast truncates, so a 101-pixel width at scale 0.5 becomes 50.
		float width = sprite.width * scale;
		sprite.width = (int)width;
		float height = sprite.height * scale;
		sprite.height = (int)height;
	}
}
