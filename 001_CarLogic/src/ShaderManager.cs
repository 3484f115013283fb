/*
 * Keeps shaders loaded from an asset bundle in a dictionary keyed by shader name, so Find can
 * return them before falling back to Shader.Find. The component is created on first Instance
 * access and survives scene loads. Its Start coroutine waits until Init supplies the bundle, reads
 * the list of asset names from the bundle's main asset and loads each one asynchronously. Until
 * that finishes, Find sees only the shaders loaded so far.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ShaderManager : MonoBehaviour
{
    protected AssetBundle                   _assetbundle;
    protected Dictionary<string, Shader>    _dicShaders = new Dictionary<string, Shader>();


    public static ShaderManager Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("ShaderManagerObj");
                _instance = go.AddComponent<ShaderManager>();
                GameObject.DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }


    public static Shader Find(string name)
    {
        if(Instance != null && Instance._dicShaders.ContainsKey(name))
        {
            return Instance._dicShaders[ name ];
        }

        // Unity Find interface is effective as normal.
        return Shader.Find( name );
    }


    /// <summary>
    /// Only stores the bundle. Start polls this field every frame and begins loading on the first
    /// frame it is set.
    /// </summary>
    public void Init(AssetBundle bundle)
    {
        _assetbundle = bundle;
    }


    IEnumerator Start()
    {
        // Also sets _instance, so a component added to a scene object rather than through Instance
        // becomes the one Find uses.
        _instance = this;

        while(_assetbundle == null)
        {
            yield return 0;
        }

        D.Log("Load Shaders Start!");
        if(_assetbundle != null)
        {
            // The main asset is read as a StringHolder whose content lists the names of the assets
            // to load, one per shader.
            StringHolder namesHolder = _assetbundle.mainAsset as StringHolder;
            int shaderCount = namesHolder.content.Length;

            for(int index = 0; index < shaderCount; index++)
            {
                string assetName = namesHolder.content[index];
                D.LogError("Load Shader : " + assetName);
                AssetBundleRequest request = _assetbundle.LoadAssetAsync(assetName, typeof(Object));
                while (request != null && !request.isDone)
                    yield return 0;
                Shader shader = request.asset as Shader;
                // Keyed by the shader's own name, not by the asset name. For a second shader with
                // the same name, the duplicate is logged and the first one is kept.
                if(!_dicShaders.ContainsKey(shader.name))
                {
                    _dicShaders.Add(shader.name, shader);
                }
                else
                {
                    D.LogError("Shader名字重复，文件 ： " + assetName);
                }
            }
            D.Log("Load Shaders Done!");
        }

        yield break;
    }
    
    [ContextMenu("Print Shaders")]
    protected void PrintShaders()
    {
        Dictionary<string, Shader>.Enumerator it = _dicShaders.GetEnumerator();

        while(it.MoveNext())
        {
           D.LogError("name : " + it.Current.Key + " instance : " + (it.Current.Value != null));
        }
    }


    protected static ShaderManager _instance = null;

}
