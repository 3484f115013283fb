/*
 * Holds a list of CombineInstance entries and a list of materials. The constructor keeps the
 * caller's list references, so later edits to those lists show through here.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshInfo {
	private List<CombineInstance> _combineList;
	private List<Material> _materialList;

	public MeshInfo (List<CombineInstance> combineList, List<Material> materialList) {
		_combineList = combineList;	
		_materialList = materialList;
	}

	public List<CombineInstance> CombineList {
		get {
			return _combineList;
		}
		set {
			_combineList = value;
		}
	}

	public List<Material> MaterialList {
		get {
			return _materialList;
		}
		set {
			_materialList = value;
		}
	}
}
