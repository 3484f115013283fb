/*
 * Runs in edit mode as well. On Awake it fetches the UI camera for the configured layer, root name
 * and depth. It then assigns that camera as the anchor's uiCamera, or disables itself when none is
 * found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootCameraAnchor : UIAnchor {

	public string RootName = "UIRoot";
	public string LayerName = "UI";
	public UIPopZ.Depth depth  = UIPopZ.Depth.Level1;

	protected void Awake()
	{
		base.Awake ();
		UIAnchor anchor=this.GetComponent<UIAnchor>();
		
		UICamera cam=Utils.GetCamera (LayerName, RootName, ((int)depth), false);
		if(cam==null){
			enabled = false;
			return;
		}
		anchor.uiCamera = cam.GetComponent<Camera>();
	}

	
}
