/*
 * Lazily created singleton that loads a head icon chosen by sex, or an error icon, through
 * ResourcesManager and applies it to a UITexture. Each request hides the target first, and only
 * the load callback shows it again once a texture has been assigned. If the target is gone by the
 * time the load finishes, the callback releases the loaded resource instead.
 */
using UnityEngine;

public class PlayerHeadMaker
{
    private static PlayerHeadMaker m_Instance;

	public static PlayerHeadMaker GetInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = new PlayerHeadMaker();
		}
		
		return m_Instance;
	}


	public void setHeadTexture(UITexture texHead, SexType sexType)
	{
		string headPath = string.Empty;
		if(sexType == SexType.male)
		{
			headPath = "nantouxiang";
		}
		else if(sexType == SexType.female) 
		{
			headPath = "nvtouxiang";
		}


		// Hidden before loading. For a sex other than male or female no load starts, so the
		// texture stays hidden.
		texHead.gameObject.SetActive(false);
		if(headPath != string.Empty)
		{
			string fileName = "Icon/" + headPath;

			Singleton<ResourcesManager>.Instance.CreatBase(fileName, LoadTextureCallBack, texHead);
		}
	}

    public void setHeadErrorTexture(UITexture texHead)
    {
        string headPath = "PhotoLibryError";
        
        
        texHead.gameObject.SetActive(false);
        if (headPath != string.Empty)
        {
            string fileName = "Icon/" + headPath;

            Singleton<ResourcesManager>.Instance.CreatBase(fileName, LoadTextureCallBack, texHead);
        }
    }


	private void LoadTextureCallBack(BaseGenerate bg, object texHead)
	{
		if(null == bg || null == bg.BaseLoadObject)
		{
			D.LogError("icon加载失败，不知为何");
			return;
		}

		// Unity overloads ==, so a destroyed UITexture compares equal to null even though the
		// reference is still set.
		if(this == null || texHead == null || texHead is UITexture && (texHead as UITexture) == null)
		{
			try
			{
				// Errors while releasing the resource are logged and not rethrown.
				bg.OnDestory();
			}
			catch(System.Exception e)
			{
				D.LogError(e);
			}
			
			return;
		}
		
		Texture texture = bg.BaseLoadObject as Texture;
        if (texture == null)
        {
            D.LogError("texture is null !!!!");
        }
        else
        {
            (texHead as UITexture).mainTexture = texture;

            (texHead as UITexture).gameObject.SetActive(true);
        }
	}
}
