/*
 * Shows an animated chat emoticon. Generate clones the face prefab, scales it and asynchronously
 * loads the emoticon's atlas, after which the child sprite gets its first frame and a looping
 * frame animation. GetWidth returns a fixed width scaled by FaceScale, independent of the loaded
 * sprite.
 */
using UnityEngine;

public class Chat_MsgItem_Face : Chat_BaseMsgItem
{
	private float m_IntervalWidth = 2f;
	public float FaceScale = 1f;

	public override void Generate(Transform parent, Vector3 localPos)
	{
		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Face";
		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);
		// Assigning transform.parent keeps the world position, so the local position and scale are
		// set explicitly right after.
		m_go.transform.parent = parent;
		m_go.transform.localPosition = new Vector3(120f, 100f, 0f);

		// With FaceScale 1 the prefab is drawn at 0.3 of its size.
		float scale = FaceScale * 0.3f;
		m_go.transform.localScale = new Vector3(scale, scale, scale);

		// Strips a 6-character prefix and the closing character from the tag.
		m_MainString = m_Text.Substring(6, m_Text.Length - 6 - 1);

		ChatFaceInfos info = ChatFaceInfos.GetByStr(m_Text);
		Transform sprite_transform = m_go.transform.FindChild("Sprite");
		UISprite _sprite = sprite_transform.GetComponent<UISprite>();
		UISpriteAnimation _animation = sprite_transform.GetComponent<UISpriteAnimation>();
		if (info != null)
		{
			// The atlas arrives in a callback, so the sprite keeps the prefab's look until loading
			// finishes; when no face info matches the text, no atlas is requested.
			Singleton<ResourcesManager>.Instance.CreatBase(info.AtlasName, (atlasLoader, data1) =>
			{
				UIAtlas atlas = ((GameObject)atlasLoader.BaseLoadObject).GetComponent<UIAtlas>();

				if (_sprite != null)
				{
					_sprite.atlas = atlas;
					// Frame names are the template plus an index; "0" shows the first frame before
					// the animation cycles through names with this prefix.
					_sprite.spriteName = info.FaceSpriteTemplateName + "0";
					_sprite.MakePixelPerfect();

					_animation.framesPerSecond = info.FPS;
					_animation.namePrefix = info.FaceSpriteTemplateName;
					_animation.loop = true;
					_animation.enabled = true;
				}
			}, null, true, false, false, false, false);
		}

		// Set whether or not face info was found.
		m_DeltaHeight = 5.6f;
	}

	public override float GetWidth()
	{
		// FaceScale 1 gives 30 + 2 = 32.
		return 30f * FaceScale + m_IntervalWidth;
	}
}
