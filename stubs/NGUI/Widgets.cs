// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIRoot, UIAtlas...): keep what is set and give it back.
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T> : List<T>
{
	public int size { get { return Count; } }
}

public class UIRect : MonoBehaviour
{
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}
	public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint(1f), bottomAnchor = new AnchorPoint(), topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;
	public Camera anchorCamera;
	protected float alphaValue = 1f;
	public virtual float alpha { get { return alphaValue; } set { alphaValue = value; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public UIRect parent { get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; } }
	public void ResetAnchors() { }
	public void ResetAnchors(Camera cam) { anchorCamera = cam; }
	protected virtual void OnEnable() { }
	protected virtual void OnDisable() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public delegate void OnDimensionsChanged();
	public OnDimensionsChanged onChange;
	public UIDrawCall.OnRenderCallback onRender;
	protected Color tint = Color.white;
	protected int widthValue = 100, heightValue = 100;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public UIDrawCall drawCall;
	public virtual Material material { get; set; }
	public virtual Texture mainTexture { get; set; }
	public virtual Shader shader { get; set; }
	public Color color { get { return tint; } set { tint = value; } }
	public override float alpha { get { return tint.a; } set { tint.a = value; } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
	/// <summary>
	/// This stub sets no lower limit on width or height; NGUI raises a value below the widget's
	/// minimum (2 by default) to that minimum.
	/// </summary>
	public int width { get { return widthValue; } set { if (widthValue != value) { widthValue = value; if (onChange != null) onChange(); } } }
	public int height { get { return heightValue; } set { if (heightValue != value) { heightValue = value; if (onChange != null) onChange(); } } }
	public Vector2 localSize { get { return new Vector2(widthValue, heightValue); } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
	public virtual void MakePixelPerfect() { }
	/// <summary>
	/// ParentHasChanged and SetDirty do nothing in this stub; in NGUI they look for the widget's
	/// new panel and mark the widget for rebuilding.
	/// </summary>
	public void ParentHasChanged() { }
	public void SetDirty() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }
	public Type type;
	public FillDirection fillDirection = FillDirection.Radial360;
	public Flip flip;
	float fill = 1f;
	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	public virtual Vector4 border { get { return Vector4.zero; } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }
	public override Texture mainTexture { get { return atlas != null ? atlas.texture : null; } }
	public override Vector4 border { get { UISpriteData d = GetAtlasSprite(); return d != null ? new Vector4(d.borderLeft, d.borderBottom, d.borderRight, d.borderTop) : Vector4.zero; } }
	public override void MakePixelPerfect() { UISpriteData d = GetAtlasSprite(); if (d != null && type != Type.Sliced && type != Type.Tiled) SetDimensions(d.width, d.height); }
}

public class UITexture : UIBasicSprite
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	protected override void OnEnable() { }
	protected override void OnDisable() { }
	public override void MakePixelPerfect() { Texture t = mainTexture; if (t != null) SetDimensions(t.width, t.height); }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	string content = "";
	public string text { get { return content; } set { if (value == null) value = ""; if (content != value) { content = value; if (onChange != null) onChange(); } } }
	public UIFont bitmapFont;
	public UIFont font { get { return bitmapFont; } set { bitmapFont = value; } }
	public int fontSize = 16;
	public NGUIText.Alignment alignment;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public int spacingX;
	public Vector2 relativeSize { get { return widthValue > 0 && heightValue > 0 ? new Vector2(1f, 1f) : Vector2.zero; } }
	public bool Wrap(string text, out string final)
	{
		NGUIText.fontSize = fontSize; NGUIText.spacingX = spacingX;
		return NGUIText.WrapText(text, widthValue, heightValue, out final);
	}
}

public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
	public bool isDynamic { get { return dynamicFont != null; } }
	// The game's Languague the fonts were last reset for.
	public static System.Enum language;
	public static void resetUIFont(System.Enum lang) { language = lang; }
}

public class UISpriteData
{
	public string name;
	public int x, y, width, height, borderLeft, borderRight, borderTop, borderBottom;
}

public class UIAtlas : MonoBehaviour
{
	public Texture texture;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip = 3, ConstrainButDontClip }
	public static BetterList<UIDrawCall> activeList = new BetterList<UIDrawCall>();
	public Material baseMaterial;
	public int renderQueue;
	public int finalRenderQueue { get { return renderQueue; } }
	public delegate void OnRenderCallback(Material mat);
}

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);
	public static List<UIPanel> list = new List<UIPanel>();
	public OnClippingMoved onClipMove;
	public int depth;
	public int startingRenderQueue = 3000;
	public UIDrawCall.Clipping clipping;
	public Vector4 baseClipRegion;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	Vector2 clipShift;
	public Vector2 clipOffset { get { return clipShift; } set { if (clipShift != value) { clipShift = value; if (onClipMove != null) onClipMove(this); } } }
	public bool hasClipping { get { return clipping == UIDrawCall.Clipping.SoftClip || clipping == UIDrawCall.Clipping.TextureMask; } }
	public UIPanel parentPanel { get { return transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent) : null; } }
	public int clipCount { get { int n = 0; for (UIPanel p = this; p != null; p = p.parentPanel) if (p.hasClipping) ++n; return n; } }
	public Vector4 finalClipRegion { get { Vector2 s = GetViewSize(); return new Vector4(baseClipRegion.x + clipShift.x, baseClipRegion.y + clipShift.y, s.x, s.y); } }
	public Vector4 clipRange { get { return finalClipRegion; } set { baseClipRegion = value; } }
	public Vector4 drawCallClipRange { get { return finalClipRegion; } }
	public Vector3[] localCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
	public Vector2 GetViewSize()
	{
		if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		// This stub returns the screen size unscaled; NGUI scales it by the UIRoot's pixel size
		// adjustment.
		return NGUITools.screenSize;
	}
	/// <summary>
	/// This gives back only what was stored in the widget's drawCall field, which the stub itself
	/// never fills; NGUI searches the panel's own draw calls.
	/// </summary>
	public UIDrawCall FindDrawCall(UIWidget w) { return w.drawCall; }
	/// <summary>
	/// Refresh, SetDirty and RebuildAllDrawCalls do nothing in this stub, so no draw call is ever
	/// built; in NGUI they rebuild the panel's draw calls.
	/// </summary>
	public void Refresh() { }
	public void SetDirty() { }
	public void RebuildAllDrawCalls() { }
	/// <summary>
	/// list keeps panels in the order they were enabled; NGUI sorts it by depth after each add.
	/// </summary>
	protected override void OnEnable() { list.Add(this); }
	protected override void OnDisable() { list.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	/// <summary>
	/// This is always manualHeight, which NGUI gives only when its scaling is set to a fixed size;
	/// its flexible scaling follows the screen height.
	/// </summary>
	public int activeHeight { get { return manualHeight; } }
	public int activeWidth { get { Vector2 s = NGUITools.screenSize; return s.y > 0 ? Mathf.RoundToInt(manualHeight * s.x / s.y) : 0; } }
	public float pixelSizeAdjustment { get { float h = NGUITools.screenSize.y; return h > 0 ? activeHeight / h : 1f; } }
}
