/*
 * Copies the UIInput label's current text into its defaultText when the component starts.
 */
using UnityEngine;

public class InitInputDefaultText : MonoBehaviour
{
	void Start()
	{
		gameObject.GetComponent<UIInput>().defaultText = gameObject.GetComponent<UIInput>().label.text;
	}
}
