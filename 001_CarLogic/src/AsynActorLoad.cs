/*
 * Loads an actor asset bundle whose main asset is either a SkinnedMeshHolder or a plain
 * GameObject. It keeps the holder so that its bone names and effect infos can be read after
 * loading. On release it destroys the holder's effect objects and skinned mesh object, then hands
 * off to the base release.
 */
using System;
using UnityEngine;

//异步加载
public class AsynActorLoad : BaseLoad
{
	private SkinnedMeshHolder holder;
	public AsynActorLoad(string name, bool isLocal = false, bool isMultLangLoad = false) : base(name, isLocal, isMultLangLoad) { }

	public string[] BoneNames
	{
		get
		{
			// With no holder, because the bundle held a plain GameObject, loading is not finished
			// or the load was released, this logs an error and returns an empty array rather than
			// null.
			if ( holder == null )
			{
				D.LogError("Null holder: " + _localPath);
				return new string[0];
			}
			
			return holder.BoneNames;
		}
	}
	
	public CharacterEffectInfo[] EffectInfos
	{
		get
		{
			if ( holder == null )
			{
				D.LogError("Null holder: " + _localPath);
				return new CharacterEffectInfo[0];
			}
			
			return holder.EffectInfos;
		}
	}

	protected override void loadFromAssetBundle(UnityEngine.AssetBundle bundle)
    {
        UnityEngine.Object mainAsset = bundle.mainAsset;

        if (mainAsset != null)
        {
			if(mainAsset is SkinnedMeshHolder)
			{
				// For a holder, BaseLoadObject is the holder's mesh object, not the holder itself.
				holder =  mainAsset as SkinnedMeshHolder;
				BaseLoadObject = holder.SkinnedMeshObj;
			}
			else if(mainAsset is GameObject)
			{
				BaseLoadObject = mainAsset as GameObject;
			}
        }

        // Unload(false) frees the bundle data but keeps the loaded objects, so holder and
        // BaseLoadObject stay usable.
        if (AssetBundleLoader.UseBundleCache == false)
			bundle.Unload(false);
    }

	public override void OnRelease()
    {
		if(holder != null && holder.EffectInfos != null && holder.EffectInfos.Length >0 )
		{
			int count = holder.EffectInfos.Length;
			for(int i = 0; i < count; i++)
			{
				if (  holder.EffectInfos[i].EffectObj != null )
				{
			       	MonoBehaviour.DestroyImmediate(holder.EffectInfos[i].EffectObj, true);
				}
				// The slot is cleared even when the object was already null, so a later release
				// finds nothing to destroy.
				holder.EffectInfos[i].EffectObj = null;
			}
		}	
		if(holder != null && holder.SkinnedMeshObj != null )
		{
			MonoBehaviour.DestroyImmediate(holder.SkinnedMeshObj, true);
			holder.SkinnedMeshObj = null;
			// Clearing BaseLoadObject here stops base.OnRelease from releasing the same mesh
			// object a second time.
			BaseLoadObject=null;
		}
		holder = null;
		base.OnRelease();
	}
}
