/*
 * Copies the OnActivate state into the target UIImageButtonEx's IsChecked, negated when inverse is
 * set, then refreshes the UIPanel containing the target.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled ImageButtonEx")]
public class UICheckboxControlledImageButtonEx : MonoBehaviour
{
	public UIImageButtonEx target;
	public bool inverse = false;

	void OnEnable() { }
	void OnActivate(bool isActive)
	{
		if (target != null)
		{
			target.IsChecked = inverse ? !isActive : isActive;

			UIPanel pane = NGUITools.FindInParents<UIPanel>(target.gameObject);

			if (pane != null)
			{
				pane.Refresh();
			}
		}
	}
}
