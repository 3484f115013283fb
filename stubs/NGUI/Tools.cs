// Stand-in for NGUI's helpers (NGUITools, NGUIMath, NGUIText, RealTime): work on the Unity stand-in's objects; text is measured with a plain per-character width.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;
	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }
	/// <summary>
	/// undo is ignored in this stub; in NGUI it also records the new child for the editor's undo.
	/// </summary>
	public static GameObject AddChild(GameObject parent, bool undo) { return Attach(parent, new GameObject()); }
	public static GameObject AddChild(GameObject parent, GameObject prefab) { return Attach(parent, Object.Instantiate(prefab) as GameObject); }
	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		GameObject child = AddChild(go);
		child.name = typeof(T).Name;
		return child.AddComponent<T>();
	}
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = AddMissingComponent<BoxCollider>(go);
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
	public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType(typeof(T)) as T[]; }
	public static T FindInParents<T>(GameObject go) where T : Component { return go != null ? FindInParents<T>(go.transform) : null; }
	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.ParentHasChanged();
	}
	// Switching an object on switches on its children too when none of them is on, and theirs in turn.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		List<GameObject> kids = new List<GameObject>();
		foreach (Transform child in go.transform) kids.Add(child.gameObject);
		if (kids.Exists(k => k.activeSelf)) return;
		foreach (GameObject k in kids) SetActive(k, true);
	}
	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, state);
	}
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		int i = (int)pv;
		return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
	}
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		return Calculate(content, considerInactive, relativeTo);
	}
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) { return Calculate(trans, false, null); }
	static Bounds Calculate(Transform content, bool considerInactive, Transform relativeTo)
	{
		if (content == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			Vector2 po = GetPivotOffset(w.pivot);
			float x0 = -po.x * w.width, y0 = -po.y * w.height;
			for (int c = 0; c < 4; ++c)
			{
				Vector3 v = w.transform.TransformPoint(new Vector3(c < 2 ? x0 : x0 + w.width, c % 2 == 0 ? y0 : y0 + w.height, 0f));
				if (relativeTo != null) v = relativeTo.InverseTransformPoint(v);
				if (!any) { min = max = v; any = true; }
				else { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
	public static int ColorToInt(Color c)
	{
		return (Mathf.RoundToInt(c.r * 255f) << 24) | (Mathf.RoundToInt(c.g * 255f) << 16) | (Mathf.RoundToInt(c.b * 255f) << 8) | Mathf.RoundToInt(c.a * 255f);
	}
	public static string DecimalToHex32(int num) { return num.ToString("X8"); }
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
	}
	// A fling's velocity (units per 1/60 s) fades at the rate strength per second over deltaTime (at most a second):
	// returns the way covered meanwhile and leaves the faded velocity.
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		float t = Mathf.Min(deltaTime, 1f);
		float kept = (float)System.Math.Exp(-strength * t);
		Vector3 covered = velocity * (60f * (1f - kept) / strength);
		velocity *= kept;
		return covered;
	}
	public static float WrapAngle(float angle)
	{
		while (angle > 180f) angle -= 360f;
		while (angle < -180f) angle += 360f;
		return angle;
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
	public static int fontSize = 16;
	public static float spacingX;

	static float GlyphWidth(char c) { return (c < 0x2E80 ? fontSize * 0.5f : fontSize) + spacingX; }
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		float w = 0f;
		foreach (string line in lines)
		{
			float lw = 0f;
			foreach (char c in line) lw += GlyphWidth(c);
			w = Mathf.Max(w, lw - spacingX);
		}
		return new Vector2(w, lines.Length * fontSize);
	}
	// Breaks text into lines no wider than width; true when the lines fit in height.
	public static bool WrapText(string text, int width, int height, out string final)
	{
		// Lines break inside words, at whichever character would overflow, and final keeps every
		// character even when the lines run past height; NGUI's WrapText breaks at spaces where it
		// can and cuts final after the last line that fits.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		int lines = 1;
		float lw = 0f;
		foreach (char c in text ?? "")
		{
			if (c == '\n') { lw = 0f; ++lines; sb.Append(c); continue; }
			float g = GlyphWidth(c);
			if (lw > 0f && lw + g - spacingX > width) { sb.Append('\n'); ++lines; lw = 0f; }
			lw += g;
			sb.Append(c);
		}
		final = sb.ToString();
		return lines * fontSize <= height;
	}
}

public class RealTime : MonoBehaviour
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
