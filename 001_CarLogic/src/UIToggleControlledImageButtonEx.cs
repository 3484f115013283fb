using UnityEngine;

/// <summary>
/// This script, when added to a toggle, will make it contol the 'isChecked' state of a specified UIImageButton instead.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Toggle Controlled ImageButtonEx")]
public class UIToggleControlledImageButtonEx : MonoBehaviour
{
	/// <summary>
	/// Object that will have the 'isChecked' property modified.
	/// </summary>

	public UIImageButtonEx target;
    public Transform SelectTrans;
	/// <summary>
	/// Whether the object's value will be toggled when the toggle's state changes, or set explicitly (state = enabled and !state = disabled).
	/// </summary>

	public bool inverse = false;

	/// <summary>
	/// Needs a UIToggle on the same object. The handler is added again on every enable.
	/// </summary>
	void OnEnable ()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		EventDelegate.Add(toggle.onChange, Toggle);
	}

	void Toggle ()
	{
		// UIToggle.current is only valid while the toggle's onChange is running.
		bool val = UIToggle.current.value;
		if (target != null) 
		{
            target.IsChecked = inverse ? !val : val;
            // Shown only when the target ends up checked, after inverse has been applied.
            if (SelectTrans)
            {
                SelectTrans.gameObject.SetActive(target.IsChecked);
            }
		}
	}
}
