/*
 * Renders a small 3D stage into a render texture and shows it in an NGUI texture widget. Awake
 * takes the child camera, allocates a temporary render texture from the size fields and points the
 * camera at it, and Update renders that camera every frame. Callers place a character or a car
 * under the two anchors, replacing whatever was there. SetSize scales a UI area from the 960x640
 * layout to the real screen and rounds it to a power of two. OnDestroy returns the texture to the
 * temporary pool.
 */
using UnityEngine;

#region Blank declare and implement
public class ShotPlace : MonoBehaviour
{

    /// <summary>
    /// UI宽度
    /// </summary>
    public const int UIWidth = 960;

    /// <summary>
    /// UI高度
    /// </summary>
    public const int UIHeight = 640;

    /// <summary>
    /// 渲染纹理的图像格式
    /// </summary>
    public RenderTextureFormat TexFormat;

    /// <summary>
    /// 主摄像机
    /// </summary>
    public Camera MainCamera;

    /// <summary>
    /// 显示贴图的对象
    /// </summary>
    public UITexture ShowTexture;

    /// <summary>
    /// 角色节点
    /// </summary>
    public GameObject CharactorAnchor;

    /// <summary>
    /// 汽车节点
    /// </summary>
    public GameObject CarAnchor;

    /// <summary>
    /// 主渲染器
    /// </summary>
    protected RenderTexture renderTex;

    #region 参数定义

    /// <summary>
    /// 渲染纹理的宽度
    /// </summary>
    public int TexWidth = 1;

    /// <summary>
    /// 渲染纹理的高度
    /// </summary>
    public int TexHeight = 1;

    /// <summary>
    /// 渲染纹理的深度
    /// </summary>
    public int TexDepth = 16;

    /// <summary>
    /// 当大小不足2的n次方的时候，尺寸扩充的边界
    /// </summary>
    [Range(0, 5)]
    public int QualityLevel = 3;

    /// <summary>
    /// 是否使用alpha
    /// </summary>
    public bool UseAlpha = true;
    #endregion


    /// <summary>
    /// 这个渲染器的贴图
    /// </summary>
    public RenderTexture MainTexture { get { return renderTex; } }


    private void Awake()
    {
        // Takes the first camera found on this object or its children, replacing any camera
        // assigned in the inspector.
        MainCamera = gameObject.GetComponentInChildren<Camera>();

        // The size fields are read here, when the texture is allocated; with the default values it
        // is 1x1.
        renderTex = RenderTexture.GetTemporary(TexWidth, TexHeight, TexDepth, TexFormat);
        renderTex.depth = 24;

        renderTex.name = "ShotPlace";
        // DontSave keeps this runtime texture from being saved with the scene or unloaded by
        // Resources.UnloadUnusedAssets.
        renderTex.hideFlags = HideFlags.DontSave;
           
        MainCamera.targetTexture = renderTex;

        if (ShowTexture != null)
        {
            ShowTexture.mainTexture = renderTex;
        }
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        if (renderTex != null)
        {
            // A texture obtained from GetTemporary goes back through ReleaseTemporary so that the
            // pool can reuse it.
            RenderTexture.ReleaseTemporary(renderTex);
        }

        renderTex = null;
    }


    /// <summary>
    /// 将角色挂载到节点上
    /// </summary>
    /// <param name="target"></param>
    public void AttachCharactor(GameObject target)
    {
        if (target == null || CharactorAnchor == null)
        {
            D.LogWarning("引用为空");
            return;
        }

        //清空子节点
        int childNum = CharactorAnchor.transform.childCount;
        // Children are removed from last to first. Each one is deactivated first because Destroy
        // only takes effect at the end of the frame, and the old model would stay visible until
        // then.
        for (int i = childNum - 1; i >= 0; i--)
        {
            CharactorAnchor.transform.GetChild(i).gameObject.SetActive(false);
            GameObject.Destroy(CharactorAnchor.transform.GetChild(i).gameObject);
        }

        // The character is activated here, whereas AttachCar leaves the car's active state as it
        // was.
        target.gameObject.SetActive(true);
        // Local position, scale and rotation are reset so the model sits exactly on the anchor.
        target.transform.parent = CharactorAnchor.transform;
        target.transform.localPosition = Vector3.zero;
        target.transform.localScale = Vector3.one;
        target.transform.localEulerAngles = Vector3.zero;
        GameObjectTools.SetLayer(target, CharactorAnchor.layer ,true);
    }

    /// <summary>
    /// 将角色挂载到节点上
    /// </summary>
    /// <param name="target"></param>
    public void AttachCharactor(Transform target)
    {
        if (target == null)
        {
            D.LogWarning("引用为空");
            return;
        }

        // The anchor null check happens in the GameObject overload.
        AttachCharactor(target.gameObject);
    }


    /// <summary>
    /// 将汽车挂载到节点上
    /// </summary>
    /// <param name="target"></param>
    public void AttachCar(GameObject target)
    {
        if (target == null || CarAnchor == null)
        {
            D.LogWarning("引用为空");
            return;
        }

        //清空子节点
        int childNum = CarAnchor.transform.childCount;
        for (int i = childNum - 1; i >= 0; i--)
        {
            CarAnchor.transform.GetChild(i).gameObject.SetActive(false);
            GameObject.Destroy(CarAnchor.transform.GetChild(i).gameObject);
        }
    
        target.transform.parent = CarAnchor.transform;
        target.transform.localPosition = Vector3.zero;
        target.transform.localScale = Vector3.one;
        target.transform.localEulerAngles = Vector3.zero;
        
        GameObjectTools.SetLayer(target, CarAnchor.layer, true);
    }

    /// <summary>
    /// 将汽车挂载到节点上
    /// </summary>
    /// <param name="target"></param>
    public void AttachCar(Transform target)
    {
        if (target == null)
        {
            D.LogWarning("引用为空");
            return;
        }

        AttachCar(target.gameObject);
    }


    /// <summary>
    /// 设置显示的尺寸
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetSize(float width, float height)
    {
        //调整渲染比例
        MainCamera.aspect = width / height;

        // 将UI尺寸按照屏幕实际显示转换尺寸
        float ratio = UnityEngine.Screen.height / (float)UIHeight; //按照高度等比计算
        // Example: SetSize(300, 200) on a screen 1280 pixels high gives a ratio of 2, so 600x400
        // before rounding.
        width *= ratio;
        height *= ratio;

        // At QualityLevel 3, 600 rounds to 512 and 400 also rounds to 512, so the size fields
        // become 512x512.
        int texWidth = getQualitySize((int)width);
        int texHeight = getQualitySize((int)height);

        TexWidth = texWidth;
        TexHeight = texHeight;
    }

    protected int getQualitySize(int size)
    {
        // ClosestPowerOfTwo may land above size, and that value is returned as is. Rounding up is
        // only considered when it lands below size.
        int offset = Mathf.ClosestPowerOfTwo(size);
        if (offset < size)
        {
            int maxSize = offset * 2;
            // _ratio measures how far size lies into the gap up to the next power of two: for 600
            // it is (600-512)/512, about 0.17.
            float _ratio = (size - offset) / (float)(maxSize - offset);

            // The threshold falls from 0.5 at level 0 to 0 at level 5. Level 3 gives 0.2, so 600
            // stays at 512, while at level 5 any size above the lower power rounds up.
            float ratioSize = 0.5f - Mathf.Clamp(QualityLevel, 0, 5) * 0.1f;
            if (_ratio > ratioSize)
            {
                offset = maxSize;
            }
        }

        return offset;
    }

    /// <summary>
    /// 写入到UI贴图中
    /// </summary>
    /// <param name="tex"></param>
    public void SetUITexture(UITexture tex)
    {
        if (tex == null)
        {
            return;
        }
        ShowTexture = tex;
        // Shows the texture made in Awake. A null widget is ignored and the previous widget is
        // kept.
        ShowTexture.mainTexture = MainTexture;
    }


    /// <summary>
    /// 设置纹理贴图
    /// </summary>
    /// <param name="tex"></param>
    public void ChangeUITexture(RenderTexture tex)
    {
        // Only the displayed texture changes; the camera keeps rendering into renderTex.
        if (ShowTexture != null)
        {
            ShowTexture.mainTexture = tex;
        }
    }
    private void Update()
    {
        // The camera is rendered explicitly once per frame into its target texture.
        MainCamera.Render();
    }
}
#endregion
