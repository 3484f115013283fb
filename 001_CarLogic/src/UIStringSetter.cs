/*
 * Sets the attached UILabel's text from Key. In edit mode it shows Text, and in play mode it shows
 * the value UIText returns for Key.
 */
using UnityEngine;
using System;

[AddComponentMenu("UIHandler/Tools/String Setter")]
[RequireComponent(typeof(UILabel))]
public class UIStringSetter : MonoBehaviour
{
    public string Key;
    public string Text;

	public const string InfoPath = "MultLangTextSetting";
	public const string AdaptationList = "AdaptationList.txt";

	/// <summary>
	/// The field is serialized but hidden, so the reference found in Awake can be saved with the
	/// object.
	/// </summary>
	[SerializeField, HideInInspector] private UILabel label;
	
	bool chgOnce = false;

	public void Awake()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        SetString(!Application.isPlaying);
    }
	
	public void SetString(bool preview)
	{
		// An empty Key leaves the label as it is.
		if(Key.IsNullOrEmpty())
		{
			return;
		}
		UILabel lbl = label;
		if (lbl == null) return;
		
		if(chgOnce)
		{
			lbl.text = Text;
			chgOnce = false;
		}
		else if (preview)
		{
			lbl.text = Text;
		}
		else
		{
			lbl.text = Singleton<UIText>.Instance.GetTextValue(Key);
		}
	}
}
