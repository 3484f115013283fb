/*
 * A base loader that fetches an asset either synchronously from Resources or asynchronously from
 * an asset bundle or a UI prefab with dependencies. Callers poll IsDone, or pass a callback to
 * IsDoneEx. The result lands in BaseLoadObject, and a non-null value there means the load is
 * complete. OnRelease unloads or destroys the asset depending on its kind.
 */
using System;
using System.IO;
using UnityEngine;
//异步
public abstract class BaseLoad
{	
	/// <summary>
	/// While true, IsDone does not start a second async request.
	/// </summary>
	protected bool _isLoading;
	//这种是Resources 下的异步加载。
	protected bool _isLocalLoad;  
	
	protected bool _isMultLangLoad;
	protected bool _isDependence;
	
	protected string _name;
	
	protected string _localPath;

    protected string _prefabName;
	
	protected string _loadName;
	
	public UnityEngine.Object BaseLoadObject = null;
	
	public BaseLoad(string name, bool isLocalLoad, bool isMultLangLoad, bool isDependence = false)
	{
		_name = name;
		_isLocalLoad = isLocalLoad;
		_isMultLangLoad = isMultLangLoad;
		_isDependence = isDependence;
		
		// Names use '-' as a path separator. For example, "Prefab-car-model-70008" gives the local
		// path "Prefab/car/model/70008" and the load name "70008".
		_localPath = _name.Replace('-', '/');
		_loadName = Path.GetFileNameWithoutExtension(_localPath);
	}

    public BaseLoad(string name,string prefabName ,bool isLocalLoad, bool isMultLangLoad, bool isDependence = false)
    {
        _name = name;
        _isLocalLoad = isLocalLoad;
        _isMultLangLoad = isMultLangLoad;
        _isDependence = isDependence;

        _localPath = _name.Replace('-', '/');
        _loadName = Path.GetFileNameWithoutExtension(_localPath);
        _prefabName = prefabName;
    }
	
	public string Name
	{
		get { return _name; }
	}
	
	public string LocalPath
	{
		get { return _localPath; }
	}
	
	protected virtual void loadFromAssetBundle(AssetBundle bundle)
	{
		if (bundle == null)
			return;
		
		BaseLoadObject = bundle.mainAsset;

        if (BaseLoadObject == null)
        {
            // When the bundle has no main asset, this falls back to an asset named after the last
            // path segment.
            BaseLoadObject = bundle.LoadAsset(_loadName, typeof(UnityEngine.Object));
        }

		if (AssetBundleLoader.UseBundleCache == false)
			bundle.Unload(false);
	}

	//返回true表示完成
	public virtual bool IsDone()
	{
		if (BaseLoadObject != null)
			return true;
		
		if (_isLocalLoad)
			return ResourcesLoad();
		
		if (_isLoading == false)
		{
			_isLoading = true;
			if (_isDependence)
			{

				UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(_localPath, delegate(GameObject obj, System.Object userData)
				{
					BaseLoadObject = obj;
					
					// The flag resets after the callback, so if the callback delivered null, the
					// next poll starts a new request.
					_isLoading = false;
				}, null, false);
			}
			else
			{
				AssetBundleLoader.AsyncLoad(_localPath, delegate(AssetBundle bundle, System.Object userData)
				{
					loadFromAssetBundle(bundle);
					_isLoading = false;
				});
			}
		}
		
		return false;
	}

	/// <summary>
	///直接加载回调 _localPath = "Prefab/car/model/70008" 含有多语言标志的 
	/// </summary>
	public void IsDoneEx(Action callBack)
	{
		if (BaseLoadObject != null)
		{
			if (callBack != null)
				callBack();
		}
		else
		{
			if (_isLocalLoad)
			{
				ResourcesLoad();
				if (callBack != null)
					callBack();
				return;
			}
			
			// This path never sets _isLoading, so it does not stop IsDone or another IsDoneEx call
			// from starting its own request.
			if (_isLoading == false)
			{
				if (_isDependence)
				{
					
					UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(_localPath, delegate(GameObject obj, System.Object userData)
					{
						BaseLoadObject = obj;
						if (callBack != null)
							callBack();
					}, null, false);
				}
				else
				{
					AssetBundleLoader.AsyncLoad(_localPath, delegate(AssetBundle bundle, System.Object userData)
					{
						loadFromAssetBundle(bundle);
						if (callBack != null)
							callBack();
					});
				}
			}
		}
	}

	public virtual void OnRelease()
	{
		if (BaseLoadObject != null)
			ReleaseAsset();
	}

	protected virtual void ReleaseAsset()
	{
		if (_isLocalLoad == false && AssetBundleLoader.UseBundleCache == false)
		{
			// Audio clips, animations, textures and materials are unloaded as assets; any other
			// object is destroyed with asset destruction allowed. This happens only for bundle
			// loads with caching off; otherwise only the reference is dropped.
			if (null != BaseLoadObject as AudioClip
			    || null != BaseLoadObject as Animation
			    || null != BaseLoadObject as Texture
			    || null != BaseLoadObject as Material)
			{
				Resources.UnloadAsset(BaseLoadObject);
			}
			else
			{
				MonoBehaviour.DestroyImmediate(BaseLoadObject, true);
			}
		}
        BaseLoadObject = null;
	}

	protected virtual bool ResourcesLoad()
	{
		BaseLoadObject = Resources.Load(_localPath);
		if (null == BaseLoadObject)
		{
			D.LogError("BaseLoad::ResourcesLoad() fail, resource is not exist: " + _localPath);
		}
		// This returns true even when loading failed, so polling callers stop waiting.
		return true;
	}

	public static string IconLocalURL
	{
		get { return "Icon/"; }
	}
}
