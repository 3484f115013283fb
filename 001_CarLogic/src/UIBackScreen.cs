/*
 * Shows on the attached UITexture the entry of Textures whose name equals TextureName. The texture
 * is applied in Awake and again whenever the name changes to a new non-empty value.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UIBackScreen : MonoBehaviour
{
	[SerializeField]
	[HideInInspector]
	public Texture[] Textures;

	[SerializeField]
	[HideInInspector]
	private string _TextureName = string.Empty;
	public string TextureName
	{
		get { return _TextureName; }
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			if (_TextureName == value) return;
			_TextureName = value;

			Reflash(_TextureName);
		}
	}

	private UITexture tex;

	void Awake()
	{
		Reflash(_TextureName);
	}

	private void Reflash(string key)
	{
		if (string.IsNullOrEmpty(key)) return;

		Texture newTex = null;

		// Linear search where the first non-null texture with a matching name wins; when nothing
		// matches, a warning is logged and the current texture is kept.
		for (int i = 0, cnt = Textures.Length; i < cnt; i++)
		{
			Texture t = Textures[i];
			if (t != null && t.name == key)
			{
				newTex = t;
				break;
			}
		}

		if (newTex == null)
		{
            D.LogWarning("找不到Texture = " + key);
			return;
		}

		if (tex == null)
		{
			tex = gameObject.GetComponent<UITexture>();
		}

		tex.mainTexture = newTex;
	}
}
