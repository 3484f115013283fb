/*
 * Draws one tiny period label on every GUI pass, at font size 2.
 */
using UnityEngine;

public class Dot : MonoBehaviour 
{
	public void OnGUI()
	{
		GUI.skin.label.fontSize = 2;
		GUILayout.Label(".");
		
	}

}
