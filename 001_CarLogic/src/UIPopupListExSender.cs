/*
 * Adds a UIHandler menu entry whose Init only runs the base initialisation.
 */
using UnityEngine;
[AddComponentMenu("UIHandler/UIPopupListExSender")]
public class UIPopupListExSender : UIMessageSender {
	protected override void Init()
	{
	    base.Init();

	}
}
