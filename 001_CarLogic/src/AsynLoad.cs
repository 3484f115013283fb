/*
 * A concrete loader that adds nothing to BaseLoad except the default: it loads from Resources
 * unless isLocal is false.
 */
using UnityEngine;

//异步加载
public class AsynLoad : BaseLoad
{
	public AsynLoad(string path, bool isLocal = true, bool isMultLangLoad = false, bool isDependence = false) : base(path, isLocal, isMultLangLoad, isDependence) { }
	//BundleView
	public AsynLoad(string path, string prefabName, bool isLocal = true, bool isMultLangLoad = false, bool isDependence = false) : base(path, prefabName, isLocal, isMultLangLoad, isDependence) { }
}
