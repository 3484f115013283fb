using UnityEngine;

/// <summary>
/// Checkbox flipped by each click; the new state goes to eventReceiver as OnActivate_Ex(bool).
/// </summary>
public class UICheckbox_Ex : MonoBehaviour
{
	public GameObject eventReceiver;
	private bool isChecked;

	void OnClick()
	{
		isChecked = !isChecked;
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnActivate_Ex", isChecked, SendMessageOptions.DontRequireReceiver);
		}
	}
}
