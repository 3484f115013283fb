/*
 * Sets the target label to CheckedColor or NormalColor according to the state passed to
 * OnActivate, then refreshes the UIPanel that contains the label.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled LabelColor")]
public class UICheckboxControlledLabelColor : MonoBehaviour
{
	public UILabel target;
	public Color CheckedColor = Color.white;
	public Color NormalColor = Color.white;

	void OnEnable() { }
	void OnActivate(bool isActive)
	{
		if (target != null)
		{
			target.color = isActive ? CheckedColor : NormalColor;

			UIPanel pane = NGUITools.FindInParents<UIPanel>(target.gameObject);

			if (pane != null)
			{
				pane.Refresh();
			}
		}
	}
}
