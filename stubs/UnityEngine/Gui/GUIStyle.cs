// Stand-in for UnityEngine.GUIStyle, GUIStyleState, GUIContent and GUISkin: style values kept; no font metrics, so
// heights count lines of font size.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public float fixedHeight { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
		/// <summary>
		/// The width is ignored and text never wraps: 3 lines at the default 12 give 36, where
		/// Unity measures with the font and wraps to the width.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			string t = content != null ? content.text ?? "" : "";
			return fixedHeight > 0f ? fixedHeight : (fontSize > 0 ? fontSize : 12) * (t.Split('\n').Length);
		}
	}

	public class GUIContent
	{
		public GUIContent() { }
		public string text { get; set; } = "";
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle scrollView { get; set; } = new GUIStyle();
		public GUIStyle GetStyle(string styleName)
		{
			switch (styleName.ToLowerInvariant())
			{
				case "box": return box; case "button": return button; case "label": return label;
				case "textfield": return textField; case "toggle": return toggle; case "scrollview": return scrollView;
			}
			Debug.LogWarning("Skin " + name + " has no style " + styleName);
			return null;
		}
	}
}
