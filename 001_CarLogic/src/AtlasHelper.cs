/*
 * Unloads every loaded texture whose name appears in a list read from AtlasNames.txt in the
 * streaming assets folder. The first FreeAllAtalas call with no list yet starts a coroutine on the
 * GlobalDelegate view to read the file. When the read succeeds, the callback calls
 * FreeAllAtalas(false), which finds the list set and unloads the matching textures. Later calls
 * use the cached list directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 这个可用来监测某些工程里有没有因为某些原因而导致没有卸载的图集。
/// 目前场景内卸载完可在场景内用这个来扫描
/// </summary>
class AtlasHelper
{
    /// <summary>
    /// 所有图集的名称。可以从UnityEditor 里编译的时候拷贝出来。
    /// 这样就避免了在真机上预编译
    /// </summary>
    static private List<string> _atlasNames = null;


    /// <summary>
    /// 读取图集名称列表，并隔一段时间后卸载一次图集
    /// </summary>
    static private void ReadNamesAndFreeAtlas()
    {
        // Each platform needs its own URL prefix for WWW to reach the streaming assets folder;
        // WebGL gets a path with no scheme.
        string fileHeader = null;
        //平台判断
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            fileHeader = "file://" + Application.dataPath + "/Raw/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            fileHeader = "jar:file://" + Application.dataPath + "!/assets/";
        }
		else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
			fileHeader = Application.dataPath + "/StreamingAssets/";
		}
        else
        {
			fileHeader = "file:///" + Application.dataPath + "/StreamingAssets/";
		}
        Action finishCallback = () =>
        {
            FreeAllAtalas(false);
        };
        // With no GlobalDelegate view, nothing is read and nothing is freed.
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(LoadFile(fileHeader, finishCallback));
        }
    }
    private static System.Collections.IEnumerator LoadFile(String localPath, Action finishCallback)
    {
        WWW www = new WWW(localPath + "AtlasNames.txt");
        D.Log("read file: " + localPath + "AtlasNames.txt");

        // Wait for download to complete
        yield return www;
        if (www.error.IsNullOrEmpty() == false)
        {

            D.LogError("Read AtalasNames.txt fail: " + www.error);
        }
        else
        {
            D.Log("Read AtalasNames.txt success: " + www.text);
            string tempStr = www.text;
            // Entries are separated by ';'. For example, "a;\nb" splits into "a" and "\nb", and
            // the loop below turns the second into "b".
            _atlasNames = new List<string>(tempStr.Split(';'));
            for (int i = 0; i < _atlasNames.Count; i++)
                _atlasNames[i] = _atlasNames[i].Replace("\n", String.Empty);
            // On a failed read the callback is skipped and _atlasNames stays null, so a later call
            // with tryRead true reads the file again.
            if (finishCallback != null)
                finishCallback();
        }
        www.Dispose();
    }

    /// <summary>
    /// With tryRead false and no list loaded yet, the call does nothing.
    /// </summary>
    static public void FreeAllAtalas(bool tryRead = true)
    {
        if (tryRead && _atlasNames == null)
        {
            //读取图集名称,并 卸载图集。特殊情况
            ReadNamesAndFreeAtlas();
        }
        else if (_atlasNames != null)//这里是一般情况
        {
            for (int i = 0; i < _atlasNames.Count; i++)
            {
                // FindObjectsOfTypeAll also returns textures that are loaded but not in the scene.
                // A texture is unloaded when its name exactly matches any entry in the list.
                UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
                for (int j=0;j<textures.Length;j++)
                {
                    

                    Texture texture = textures[j] as Texture;
                    if (_atlasNames.Contains(texture.name))
                    {
                        D.Log(string.Format("Free Atalas {0}", texture.name));
                        Resources.UnloadAsset(texture);
                    }
                }
            }
        }
    }
}
