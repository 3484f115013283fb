/*
 * Lays a flash image over a widget and sweeps it across on a repeating cycle. Start adds a sibling
 * UITexture that copies the widget's pivot, rotation, position (pushed by ZOffset) and scale.
 * Update computes a phase t each frame and moves the texture's uvRect. In sprite and texture modes
 * it also feeds the phase to the material as _StartUV. Cube mode uses a plain shader and applies
 * Padding to the overlay's position and scale.
 */
using UnityEngine;

[AddComponentMenu("Effects/UIFlasher")]
public class UIFlasher : MonoBehaviour
{
	[HideInInspector]
	public Vector4 Padding;
	public FlashType Type = FlashType.BaseSprite;
	public float Duration = 0.6f;
	public float Delay = 1.0f;
	public float XScale = 1.0f;
	public float ZOffset = -10.0f;
	public Texture FlashImage;
	public Color FlashColor = new Color32(255, 255, 255, 190);

    [HideInInspector]
	public virtual string Image { get { return "Public/UI/Misc/flasher"; } }

	protected UIWidget sprite;
	protected UITexture tex;
	protected float startTime;
	protected Rect uv;
	protected Vector4 uv2;
	protected Material mMaterial;
	protected Renderer msRender;
	protected const string SHADER_FOR_CUBE = "Unlit/Transparent Colored";
	protected const string SHADER_FOR_SPRITE = "fia/UIFlasher";

    /// <summary>
    /// Without a UIWidget there is nothing to flash. In play mode the component is disabled, and
    /// outside play mode it is destroyed.
    /// </summary>
    protected virtual void Awake()
    {
        this.getSprite();

        if (this.sprite == null){
			if (Application.isPlaying) this.enabled = false;
			else Destroy(this);
		}
    }

    protected virtual void Start()
    {
        this.buildTexture();
		this.startTime = Time.time;
	}

	protected virtual void Update()
	{
		// One cycle lasts Duration + Delay. With the defaults of 0.6 and 1.0, the clock restarts
		// every 1.6 seconds.
		if (Time.time - this.startTime > this.Duration + this.Delay) {
			this.startTime = Time.time;
		}

		// t is not clamped. With the defaults it runs from 0 to about 2.67, and values past 1
		// cover the delay part of the cycle.
		var t = (Time.time - this.startTime) / this.Duration;

		this.translate(t);
		if (this.Type != FlashType.Cube) this.updateUV(t);

		if (tex != null && sprite != null) {
			// Keeps the overlay's visibility in step with the widget, which it does not follow on
			// its own as a separate object.
			tex.enabled = sprite.enabled;
		}
	}

	protected void OnEnable()
	{
		if (null != tex && null != sprite && sprite.enabled) tex.enabled = true;
	}

	protected void OnDisable()
	{
		if (tex != null) tex.enabled = false;
	}

	/// <summary>
	/// The texture GameObject and the material are made by this component, so they are destroyed
	/// with it.
	/// </summary>
	public void OnDestroy()
	{
		FlashImage = null;
		sprite = null;
		if (tex != null) NGUITools.Destroy(tex.gameObject);
		tex = null;
		if (mMaterial != null) NGUITools.Destroy(mMaterial);
		mMaterial = null;
		msRender = null;
	}

	protected virtual void translate(float t)
	{
		if (tex == null) return;

		uv = tex.uvRect;
		// Mathf.Lerp clamps t, so uv.x slides from 1 to -1 during Duration and then stays at -1
		// for the rest of the Delay.
		uv.x = Mathf.Lerp(1f, -1f, t);
		tex.uvRect = uv;
	}

	protected virtual Material getTargetMaterial()
	{
		Material tm = null;

		// An unclipped panel renders with the texture's material. A clipped panel renders through
		// its draw call, so the material is taken from that draw call's renderer, which is cached
		// after the first lookup.
		if (tex.panel.clipping == UIDrawCall.Clipping.None) {
			tm = tex.material;
		} else {
			if (msRender == null) {
				UIDrawCall dc = tex.panel.FindDrawCall(tex);
				if (dc == null) return null;

				msRender = dc.GetComponent<Renderer>();
			}
			if (msRender) tm = msRender.materials[0];
		}

		return tm;
	}

	protected virtual void updateUV(float t)
	{
		if (sprite == null || tex == null || tex.panel == null) return;
		var sh = this.getTargetMaterial();
		if (sh == null) return;

		// Only a UISprite keeps the uv that translate read from the texture. Other widgets use the
		// full rect.
		if (!(sprite is UISprite)) uv.Set(0f, 0f, 1f, 1f);

		// t2 maps t from 0..1 onto -1..1. For a full rect with XScale 1, t = 0 gives _StartUV
		// (-1,0,1,1) and t = 0.5 gives (0,0,1,1).
		var t2 = t * 2 - 1;
		uv2.Set(uv.xMin + t2 * uv.width, uv.yMin, uv.width / XScale, uv.height);
        sh.SetVector("_StartUV", uv2);
	}

	protected void getSprite()
	{
        sprite = this.GetComponent<UIWidget>();

		// An explicit non-BaseSprite Type is kept. BaseSprite on a widget that is not a UISprite
		// falls back to BaseTexture for a UITexture and to Cube otherwise.
		if (!(sprite is UISprite) && this.Type == FlashType.BaseSprite) {
			if (sprite is UITexture) this.Type = FlashType.BaseTexture;
			else this.Type = FlashType.Cube;
		}
	}

	public virtual void UpdateSliceRect(Material mat)
	{
		if (sprite == null) return;

		// For anything other than a sliced UISprite, both vectors cover the whole rect.
		if (!(sprite is UISprite)) {
			mat.SetVector("_Inner", new Vector4(0f, 0f, 1f, 1f));
			mat.SetVector("_RealInnerUV", new Vector4(0f, 0f, 1f, 1f));
		}
		else {
			var s = sprite as UISprite;
			if (s.type != UIBasicSprite.Type.Sliced) {
				mat.SetVector("_Inner", new Vector4(0f, 0f, 1f, 1f));
				mat.SetVector("_RealInnerUV", new Vector4(0f, 0f, 1f, 1f));
			}
			else {
				// The border is turned into fractions of the local scale. With scale.x 200 and
				// borders of 10 on left and right, x = 0.05 and z = 180/200 = 0.9. Only
				// _RealInnerUV is set here.
				var scale = sprite.transform.localScale;
				Vector4 r = s.border;
				mat.SetVector("_RealInnerUV", new Vector4(r.x / scale.x, r.y / scale.y,
						(scale.x - r.x - r.z) / scale.x, (scale.y - r.y - r.w) / scale.y));
			}
		}
	}

	protected virtual void buildTexture()
	{
		// The overlay is created as a sibling, so a widget with no parent gets no overlay, and tex
		// stays null.
		if (sprite && sprite.transform.parent) {
			var parent = sprite.transform.parent;

			tex = NGUITools.AddWidget<UITexture>(parent.gameObject);
			tex.color = FlashColor;
			tex.pivot = sprite.pivot;
			tex.mainTexture = FlashImage;
			tex.name = name + "_Flash";
			tex.transform.parent = parent;
            tex.transform.localRotation = sprite.transform.localRotation;

            // Clamp keeps the shifted UVs from repeating the flash image across the widget.
            if (tex.mainTexture) tex.mainTexture.wrapMode = TextureWrapMode.Clamp;

            if (Type == FlashType.Cube)
			{
				// Padding.x and Padding.y shift the overlay, and both sides of each axis are
				// subtracted from the size. A scale of (100,50) with Padding (5,5,5,5) becomes
				// (90,40), offset by (5,5).
				tex.transform.localPosition = sprite.transform.localPosition + new Vector3(Padding.x, Padding.y, ZOffset);
				Vector3 scale = sprite.transform.localScale;
				scale.x -= Padding.x + Padding.z;
				scale.y -= Padding.y + Padding.w;
				tex.transform.localScale = scale;
                tex.shader = this.getShader(FlashType.Cube);
			}
			else {
                tex.transform.localPosition = sprite.transform.localPosition + new Vector3(0, 0, ZOffset);
				tex.transform.localScale = sprite.transform.localScale;

				// The widget's own texture goes in as _LimitTex. mainTextureScale.x is stretched
				// by XScale. The material is kept in mMaterial so OnDestroy can free it, and
				// updateUV(0) sets the starting _StartUV.
				var m = new Material(this.getShader(Type));
				m.mainTexture = tex.mainTexture;
				m.SetTexture("_LimitTex", sprite.mainTexture);
				m.color = FlashColor;
				Vector2 scale = m.mainTextureScale;
				scale.x *= XScale;
				m.mainTextureScale = scale;
                tex.material = m;
				mMaterial = m;

				this.updateUV(0);
			}
		}
	}

    protected virtual Shader getShader(FlashType type)
	{
		if (FlashType.Cube == type) return Shader.Find(SHADER_FOR_CUBE);
		return Shader.Find(SHADER_FOR_SPRITE);
	}
}
