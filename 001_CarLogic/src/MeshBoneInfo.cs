/*
 * Mesh info that starts with empty combine and material lists and adds an empty bone transform
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshBoneInfo : MeshInfo {

	private List<Transform> _boneList;
	
	public MeshBoneInfo() : base(new List<CombineInstance>(),new List<Material>()) {
		_boneList = new List<Transform>();
	}
	
	public List<Transform> BoneList {
		get {
			return _boneList;
		}
		set {
			_boneList = value;
		}
	}
}
