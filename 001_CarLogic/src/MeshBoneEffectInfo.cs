/*
 * Extends the bone mesh info with a list of effect GameObjects that starts empty and non-null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshBoneEffectInfo : MeshBoneInfo {
	
	private List<GameObject> _effectList;

	public MeshBoneEffectInfo() : base() {
		_effectList = new List<GameObject>();
	}
	
	public List<GameObject> EffectList {
		get {
			return _effectList;
		}
		set {
			_effectList = value;
		}
	}
}
