using UnityEngine;

/// <summary>
/// A full screen black cover; Alpha fades it.
/// </summary>
public class BlackScreen : MonoBehaviour
{
	public float Alpha = 1f;

	void OnGUI()
	{
		if (Alpha <= 0)
			return;
		var old = GUI.color;
		GUI.color = new Color(0, 0, 0, Alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
		GUI.color = old;
	}
}
