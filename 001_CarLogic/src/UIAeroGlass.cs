/*
 * Frosted-glass background widget. When asked to repaint, it grabs the screen area behind it,
 * blurs a reduced copy with a shader material over several passes and shows the result as its own
 * texture. OnEnable builds the material and sets the repaint flag. While playing, the render
 * callback hides draw calls in front of this widget and starts a coroutine that waits for the end
 * of the frame before capturing and blurring. The texture the widget had before is kept so
 * OnDisable can restore it, and the material and blurred texture are released on each enable and
 * disable.
 */
using System.Collections;
using UnityEngine;

public class UIAeroGlass : UITexture
{
    private Texture _originTexture; //记录最初的贴图信息.
    private Texture2D _uiImage; //Transparent UI Texture.

    private bool _willRender = false;

    private Material _AGMaterial;

    /// <summary>
    /// Divisor of the screen size for the blur texture; for example, 1920 x 1080 with 4 gives 480 x
    /// 270.
    /// </summary>
    public int VirtualFactor = 4;
    /// <summary>
    /// Number of material passes in the blur; 10 gives one pass into the reduced texture and 9
    /// more.
    /// </summary>
    public int BlurPower = 10;
    public float BlurRadius = 6f;

    private int _RTWidth = 2;
    private int _RTHeight = 2;

    /// <summary>
    /// Reuses the given material when its shader is the requested one and supported; otherwise
    /// builds a new DontSave material. A missing or unsupported shader disables the component and
    /// returns null.
    /// </summary>
    protected Material CreateShaderAndMaterial(string shaderName, Material m2Create)
    {
        //Create and Set Shader.
        Shader shader = Shader.Find(shaderName);
        if (!shader)
        {
            D.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }

        if (shader.isSupported && m2Create && m2Create.shader == shader)
        {
            return m2Create;            
        }

        if (!shader.isSupported)
        {
            D.Log("The shader " + shader.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            enabled = false;
            return null;
        }

        m2Create = new Material(shader);
        m2Create.hideFlags = HideFlags.DontSave;

        if (m2Create)
        {
            return m2Create;
        }

        return null;
    }

    public bool CheckResources()
    {
        // Whatever texture the widget holds when enabled is treated as the original and restored
        // on disable.
        _originTexture = mainTexture;

        _AGMaterial = CreateShaderAndMaterial("PostEffect/AeroGlass", _AGMaterial);
        
        return _AGMaterial != null;
    }

    //Release Resouces.
    protected void DestroyResource()
    {
        //Release Resources.
        if (_AGMaterial != null)
        {
            DestroyImmediate(_AGMaterial);
        }
        _AGMaterial = null;

        if (_uiImage != null)
        {
            DestroyImmediate(_uiImage);
        }
        _uiImage = null;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        //Check Resources.
        DestroyResource();
        // Without the material, the whole game object is deactivated.
        if (!CheckResources())
        {
            gameObject.SetActive(false);
            return;
        }

        Repaint();

        // In play mode the widget expects a UIAnchorCamera beside it and refreshes it; without
        // one, only an error is logged.
        if (Application.isPlaying)
        {
            UIAnchorCamera anchorCamera = GetComponent<UIAnchorCamera>();
            if (anchorCamera == null)
            {
                D.LogError("注意适配问题");
            }
            else
            {
                anchorCamera.Reflash();
            }
        }

        //Register Render CallBack.
        onRender += WillRenderObject;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        DestroyResource();
        mainTexture = _originTexture;
    }

    [ContextMenu("Repaint")]
    public void Repaint()
    {
        _willRender = true;
    }

    protected void WillRenderObject(Material mat)
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // The flag allows one capture per Repaint call rather than one per rendered frame.
        if (_willRender)
        {
            _willRender = false;

            //Set OriginTexture.
            mat.SetTexture("_MainTex", _originTexture);

            //取得关联表.这些DrawCall需要被隐藏.
            int renderQueue = mat.renderQueue;
            var drawCalls = UIDrawCall.activeList.GetEnumerator();
            while (drawCalls.MoveNext())
            {
                // Draw calls with a higher render queue draw after this widget, so they are hidden
                // to keep them out of the captured screen.
                if (drawCalls.Current.renderQueue > renderQueue)
                {
                    drawCalls.Current.gameObject.SetActive(false);
                }
            }

            //Do Effect.
            StartCoroutine(DoEffect());
        }
    }

    private IEnumerator DoEffect()
    {
        //Wait For End Of Frame.
        yield return new WaitForEndOfFrame();

        //Remove Tmp ui.
        for (int i = 0; i < UIPanel.list.Count; ++i) UIPanel.list[i].RebuildAllDrawCalls();

        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        //抓屏
        Texture2D screenImage = GetScreenImage(null);

        _RTWidth = Mathf.CeilToInt(screenWidth / (float)VirtualFactor);
        _RTHeight = Mathf.CeilToInt(screenHeight / (float)VirtualFactor);

        //Create RT
        RenderTexture tmpTexture = RenderTexture.GetTemporary(_RTWidth, _RTHeight, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        tmpTexture.filterMode = FilterMode.Bilinear;
        tmpTexture.wrapMode = TextureWrapMode.Clamp;
        tmpTexture.hideFlags = HideFlags.DontSave;

        //透视
        _AGMaterial.SetFloat("_BlurRadius", BlurRadius);

        RenderTexture.active = tmpTexture;
        // The reduced texture is cleared to black before the first blurred pass writes into it.
        GL.Clear(false, true, Color.black);

        Graphics.Blit(screenImage, tmpTexture, _AGMaterial);
        RenderTexture pingTexture = RenderTexture.GetTemporary(_RTWidth, _RTHeight, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        pingTexture.filterMode = FilterMode.Bilinear;
        pingTexture.wrapMode = TextureWrapMode.Clamp;
        for (int i = 0; i < BlurPower - 1; ++i)
        {
            // Each pass blurs into a second texture and copies back, so every pass blurs the
            // result of the one before.
            Graphics.Blit(tmpTexture, pingTexture, _AGMaterial);
            Graphics.Blit(pingTexture, tmpTexture);
        }
        // Making the reduced texture active lets ReadPixels below copy from it.
        RenderTexture.active = tmpTexture;
        RenderTexture.ReleaseTemporary(pingTexture);
        DestroyImmediate(screenImage);

        // The blurred result is copied into a reusable RGB24 texture that becomes the widget's
        // main texture.
        _uiImage = ResizeTexture(_uiImage, tmpTexture.width, tmpTexture.height);
        _uiImage.ReadPixels(new Rect(0, 0, tmpTexture.width, tmpTexture.height), 0, 0);
        _uiImage.Apply();

        RenderTexture.active = null;
        mainTexture = _uiImage;

        //Release Source
        RenderTexture.ReleaseTemporary(tmpTexture);
    }

    private Texture2D GetScreenImage(Texture2D texture)
    {
        int scrWidth = Screen.width;
        int scrHeight = Screen.height;

        // Expects a UIRoot and a UICamera among the parents; their sizes and camera place the
        // capture rectangle.
        UIRoot root = GetComponentInParent<UIRoot>();
        UICamera camera = GetComponentInParent<UICamera>();

        // Widget size as a share of the root's virtual size; for example, width 640 of 1280 on a
        // 1920 pixel screen gives 960 pixels to capture.
        float scaleX = width / (float)root.activeWidth;
        float scaleY = height / (float)root.activeHeight;

        //将UI的宽高等比例的缩放成屏幕的宽高.注意,这里的大小仅仅是背景框的大小，并不代表整个UI面板的大小(特别是背景框有自动填充属性时)
        int texWidth = Mathf.CeilToInt(scaleX * scrWidth);
        int texHeight = Mathf.CeilToInt(scaleY * scrHeight);

        //以UI的中心点对应的世界坐标点来获取该点对应的Camera视口坐标.如不指定z坐标,那么z坐标将会是两者之间的距离
        Vector3 worldCenter = transform.position;
        worldCenter.z = 0;
        Vector3 viewCenter = camera.GetComponent<Camera>().WorldToViewportPoint(worldCenter);

        //计算UI需要截图的左下角和右上角的屏幕坐标
        float xMin = viewCenter.x * scrWidth - texWidth * 0.5f;
        float yMin = viewCenter.y * scrHeight - texHeight * 0.5f;
        Rect rect = new Rect();
        // The rectangle is clamped to the screen, so near an edge less than the widget's share is
        // read. For example, a center at 0.5 on 1920 with 960 to capture gives xMin 480.
        rect.xMin = Mathf.Clamp(xMin, 0, scrWidth);
        rect.yMin = Mathf.Clamp(yMin, 0, scrHeight);
        rect.xMax = Mathf.Clamp(rect.xMin + texWidth, 0, scrWidth);
        rect.yMax = Mathf.Clamp(rect.yMin + texHeight, 0, scrHeight);

        //计算UI的实际截图大小(也可以说是实际屏幕大小)和UI的原始大小的差值
        int lossW = Mathf.CeilToInt(rect.xMin - xMin);
        int lossH = Mathf.CeilToInt(rect.yMin - yMin);

        texture = ResizeTexture(texture, (int)rect.width, (int)rect.height);
        // Copies from the currently active render target into the texture.
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        
		return texture;
    }

    private Texture2D ResizeTexture(Texture2D texture, int width, int height)
    {
        // A texture of the same size is reused; otherwise the old one is destroyed and replaced by
        // a new RGB24 texture without mipmaps.
        if (texture == null || texture.width != width || texture.height != height)
        {
            if (texture != null)
            {
                DestroyImmediate(texture);
            }

            texture = new Texture2D(width, height, TextureFormat.RGB24, false, false);
            texture.filterMode = FilterMode.Bilinear;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.hideFlags = HideFlags.DontSave;
        }

        return texture;
    }
}
