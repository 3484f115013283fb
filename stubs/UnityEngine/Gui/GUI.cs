// Stand-in for UnityEngine.GUI and GUILayout (immediate-mode GUI): nothing is drawn; the texts of the controls of
// the last OnGUI pass are kept in StandIn.Gui.Drawn, and the control whose text is StandIn.Gui.Press is pressed in
// the next pass (a button returns true, a toggle flips, a grid selects it). Edit controls hand back their value.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static class Gui
	{
		public static string Press;
		public static readonly List<string> Drawn = new List<string>();
		internal static bool Hit(string text) { Drawn.Add(text); return text != null && text == Press; }
		internal static int Select(int selected, string[] texts)
		{
			int i = -1;
			foreach (var t in texts) if (Hit(t) && i < 0) i = System.Array.IndexOf(texts, t);
			return i < 0 ? selected : i;
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.StandIn;

	public static class GUI
	{
		static GUISkin currentSkin;
		public delegate void WindowFunction(int id);
		/// <summary>
		/// Unity gives its built-in skin here; this stub gives an empty GUISkin whose styles have
		/// default values.
		/// </summary>
		public static GUISkin skin { get { return currentSkin ?? (currentSkin = new GUISkin()); } set { currentSkin = value; } }
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect position, string text) { return Gui.Hit(text); }
		public static void Box(Rect position, string text) { Gui.Hit(text); }
		public static void Label(Rect position, string text) { Gui.Hit(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Gui.Hit(text); }
		public static void DrawTexture(Rect position, Texture image) { }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return Gui.Select(selected, texts); }
		/// <summary>
		/// The window function runs at once within this call, and the rect comes back unchanged, so
		/// a window never moves.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Gui.Hit(text); func(id); return clientRect; }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return Gui.Hit(text); }
		public static void Box(string text, params GUILayoutOption[] options) { Gui.Hit(text); }
		public static void Label(string text, params GUILayoutOption[] options) { Gui.Hit(text); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { Gui.Hit(content.text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Gui.Hit(text) != value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return Gui.Select(selected, texts); }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		/// <summary>
		/// Layout options carry no size here, so widths, heights and expansion are ignored.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
	}
}
