/*
 * Keeps a session-wide registry of asset bundles keyed by name, and loads the shared shader bundle
 * into it. DoLoadAllShaders clears the done flag and starts an asynchronous load. When the load
 * completes, it sets the flag, registers the bundle under "AllShaders" if none is stored yet, and
 * runs the caller's callback. WaitLoadShaderFinish runs a coroutine on the global view that polls
 * the same flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StaticResourceManager : Singleton<StaticResourceManager>, IInit
{	
	/// <summary>
	/// Starts true, so waiting before any shader load has begun ends at once; only DoLoadAllShaders
	/// sets it false, until its load callback runs.
	/// </summary>
	bool _isLoadAllShaderDone = true;
	
	private Dictionary<string, AssetBundle> _staticBundles = new Dictionary<string, AssetBundle>();
	
	public void Init(){}
	
	
	public bool IsLoadAllShaderDone
	{
		get
		{
			return _isLoadAllShaderDone;
		}
	}
	
	public void AddStaticBundle(string key, AssetBundle bundle)
    {
        // A duplicate key is logged as an error, and then the newer bundle replaces the stored
        // one.
        if (_staticBundles.ContainsKey(key))
        {
            D.LogError("重复加载了{0}的Assetbundle", key);
            _staticBundles[key] = bundle;
        }
        else
        {
            _staticBundles.Add(key, bundle);
        }
    }

    public AssetBundle RemoveStaticBundle(string key)
    {
        AssetBundle bundle = GetStaticBundle(key);
        if(bundle != null)
        {
            _staticBundles.Remove(key);
        }

        return bundle;         
    }

    public AssetBundle GetStaticBundle(string key)
    {
        if (_staticBundles.ContainsKey(key))
        {
            return _staticBundles[key];
        }
        
        return null;
    }
	
	public void LoadAllShaders(System.Action finished = null)
	{
		DoLoadAllShaders( finished );
	}
	
	public void DoLoadAllShaders(System.Action finished)
	{
	   Debug.Log("=========DoLoadAllShaders=========");		
	   _isLoadAllShaderDone = false;

		D.Log("Load Shader Assetbundle Start!");
		
        AssetBundleLoader.AsyncLoad("Shader/AllShaders",
            (bundle, obj) =>
            {
                _isLoadAllShaderDone = true;
                D.Log("Load Shader Assetbundle Done!"); 
                
                string tKey = "AllShaders";
                // If a bundle is already registered, the first one is kept and the newly loaded
                // bundle is only reported with a warning.
                AssetBundle ab = GetStaticBundle(tKey);
                if(ab != null)
                {
                    D.LogWarning("重复加载AllShaders的Assetbundle");
                }
                else
                {
                    AddStaticBundle(tKey, bundle);
                }
                

                if (null != finished) finished();

                return;
            }, null, false, -1, 0u);
	}
	
	/// <summary>
	/// Reports whether the shader bundle is registered, which happens only after its load finished,
	/// not while a load is still running.
	/// </summary>
	public bool ShaderBudleAlreadyLoading()
	{
        string tKey = "AllShaders";
        AssetBundle ab = GetStaticBundle(tKey);
        if (ab != null)
        {
            return true;
        }

        return false;
	}
	
	static IEnumerator AsyncLoadFileNames(string path, System.Action<string> finished)
	{
		WWW www = new WWW( path );
	
	    if (www != null) 
	    {
	    	yield return www;
	
	    	if (www.isDone) 
	    	{
	    		string txt = System.Text.Encoding.UTF8.GetString(www.bytes);
	    		if (finished != null) 
	    		{
	    			finished(txt);
	    		}
	    	}
	    }
  		
		www.Dispose();
		www = null;
	}

	public void WaitLoadShaderFinish(System.Action finishCallback)
	{
		Singleton<GlobalDelegate>.Instance.View.StartCoroutine(waitLoadShaderFinishCorou(finishCallback));
	}
	
	IEnumerator waitLoadShaderFinishCorou(System.Action finishCallback)
	{
		// Checks once per frame; when no load is pending, the callback runs during the
		// StartCoroutine call itself, before it returns.
		while( !_isLoadAllShaderDone )
		{
			yield return 0;
		}
		
		if( null != finishCallback )
		{
			finishCallback();
		}
			
	}
	
}
