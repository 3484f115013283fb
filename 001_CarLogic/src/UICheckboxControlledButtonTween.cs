/*
 * On an OnActivate message, plays the target UIPlayTween forward or backward (reversed when
 * inverse is set), then refreshes its enclosing UIPanel.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled ButtonTween")]
public class UICheckboxControlledButtonTween : MonoBehaviour
{
	public UIPlayTween target;
	public bool inverse = false;

	void OnEnable() { }
	void OnActivate(bool isActive)
	{
		if (target != null)
		{
			target.Play(inverse ? !isActive : isActive);

			UIPanel pane = NGUITools.FindInParents<UIPanel>(target.gameObject);

			if (pane != null)
			{
				pane.Refresh();
			}
		}
	}
}
