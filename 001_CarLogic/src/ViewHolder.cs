/*
 * Assets for a skinned mesh: bone names, the mesh object, and effects that each name an attach
 * bone.
 */
using UnityEngine;

public class SkinnedMeshHolder : ScriptableObject
{
	public string[] BoneNames;
	public UnityEngine.Object SkinnedMeshObj;
	public CharacterEffectInfo[] EffectInfos;
}

[System.Serializable]
public class CharacterEffectInfo
{
	public UnityEngine.Object EffectObj;
	public string EffectAttachBone;
}
