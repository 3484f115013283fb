/*
 * Loads an icon texture asynchronously and shows it on a UITexture, optionally in gray by swapping
 * the shader. SetTextureById turns an item template's picture name into an icon path and passes it
 * to SetTextureByPath. SetTextureByPath records the path in iconPath and asks ResourcesManager to
 * load it. LoadTextureCallBack drops results that arrive after this object was destroyed or after
 * a newer path was requested. Otherwise SetTexture assigns the texture and re-applies the gray
 * state held in isGray.
 */
using UnityEngine;

public class TextureTemplateViewCtrl : MonoBehaviour
{
	private string iconPath = string.Empty;

	public bool isMakePerfect = false;

	private UITexture texture;

	public UITexture OwnTexture
	{
		get
		{
			if (texture == null)
			{
				// Prefers the Texture field if one is assigned, else uses the child "TextureIcon";
				// the result is cached after the first lookup.
				texture = Texture ?? transform.Find("TextureIcon").GetComponent<UITexture>();
			}
			return texture;
		}
	}

	private bool isGray;

	public bool SetGray
	{
		set
		{
			isGray = value;
			updateGray();
		}
	}

	public UITexture Texture;
	
	/// <summary>
	/// If Shader.Find returns null for the chosen name, the current shader is left unchanged.
	/// </summary>
	private void updateGray()
	{
		string shaderName;
		if(isGray)
		{
			shaderName = "Unlit/Transparent Gray";
		}
		else
		{
			shaderName = "Unlit/Transparent Colored";
		}
		
		Shader s = Shader.Find(shaderName);
		if(s == null)
		{
			return;
		}
		OwnTexture.shader = s;
	}

	public System.Action loadFinishCallback = ()=>{};
	
	private void SetTexture(Texture texture)
	{
		if(texture == null)
		{
			D.LogError("texture is null !!!!");
			return;
		}

		OwnTexture.mainTexture = texture;
		if(isMakePerfect)
		{
			OwnTexture.MakePixelPerfect();
		}

		// Needed because SetTextureWithSetGray only stores isGray, so this is where the gray state
		// takes effect.
		updateGray();
	}

	public void SetTextureWithSetGray(string iconStr, bool isGray = false, bool isToLow = false)
	{
		this.isGray = isGray;
		SetTextureByPath(iconStr, isToLow);
	}

	public void SetTextureById(int id, bool isToLow = true)
	{
		if (!ItemTemplateConfig.GetInstance().m_Defines.ContainsKey(id))
		{
			D.LogError("找不到TemplateId = " + id);
			return;
		}
		ItemTemplateInfo vo = ItemTemplateConfig.GetInstance().m_Defines[id];
		// Lowercasing happens here by default, and SetTextureByPath is then called without its own
		// lowercasing step.
		string pic = isToLow ? vo.m_pic.ToLower() : vo.m_pic;
		string icon = Utils.GetIconPath(pic);
		SetTextureByPath(icon);
	}


	public void SetTextureByPath(string path, bool isToLow =false)
	{
		if (string.IsNullOrEmpty(path))
		{
			D.LogError("====== SetTextureByPath path is null or empty!!!");
			return;
		}

		// Lowercases the path and replaces its first character with "I", so "Abc/Def" becomes
		// "Ibc/def"; Remove cannot fail because empty paths were rejected above.
		if (isToLow)
		{
			path = path.ToLower();
			path = path.Remove(0, 1);
			path = path.Insert(0, "I");
		}
		
		// The path is also passed as the callback's user data, so the callback can compare it with
		// the latest request.
		iconPath = path;
		Singleton<ResourcesManager>.Instance.CreatBase(path, LoadTextureCallBack, iconPath,false,false,false,false,false);
	}
	
	private void LoadTextureCallBack(BaseGenerate bg, object o)
	{
		if(bg == null || bg.BaseLoadObject == null)
		{
			D.LogError("icon加载失败，不知为何");
			return;
		}
		// Unity's overloaded null check is true for a destroyed component; the loaded resource is
		// released because nothing will show it.
		if(this == null || gameObject == null)
		{
			bg.OnDestory(0);
			D.LogError("奈何太慢！未加载完icon UI已被销毁. iconPath = " + o);
			return;
		}
		string path = o as string;
		// A stale result from an earlier request is ignored so it cannot overwrite the newer icon.
		if(path != iconPath)
		{
			D.LogError("异步加载太慢，上一个texture加到现在的UITexture里");
			return;
		}

		Texture texture = bg.BaseLoadObject as Texture;
		if (texture != null)
		{
			SetTexture(texture);
		}
		else
		{
			D.Log("-------------");
		}
	}
}
