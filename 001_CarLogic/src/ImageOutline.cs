/*
 * Draws an outlined image of chosen car meshes onto this object's renderer, lit by a pulsing
 * light. Before the renderer draws for a camera, OnWillRenderObject moves the target meshes onto
 * the outline layer. A hidden camera renders that layer into a color texture, which is blitted
 * through the depth shader into a depth texture. The camera then renders the model mask into the
 * same color texture, and both textures and the outline settings go to the shared material.
 * OnEnable dims CarLight. OnDisable frees the textures, camera, material and light, then restores
 * mesh layers and the light's intensity.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AlwaysFaceCamera), typeof(Renderer))]
public class ImageOutline : MonoBehaviour
{
    /// <summary>
    /// Lower and upper limits of the outline light's pulse. OnEnable also applies DarkLightValue to
    /// CarLight.
    /// </summary>
    public float DarkLightValue = 0.2f;  //平时灯最小值
    public float BrightLightValue = 1;   //平时灯最大值

    /// <summary>
    /// Layer name used to move the target meshes and as the culling mask for both the hidden camera
    /// and the light.
    /// </summary>
    public string OutlineLayer = "TransparentFX";
    /// <summary>
    /// Side length of both square render textures. Changing it recreates them on the next render.
    /// </summary>
    public int TextureSize = 512;
    public Color OutLineColor = Color.white;
    public float OutLineWidth = 3.0f;
    public float OutLineThreshold = 0f;
    /// <summary>
    /// Length of one pulse in seconds.
    /// </summary>
    public float LightTime = 1f; //车灯明暗转换时间

    /// <summary>
    /// Static, so it is shared by all instances. It is set during a render pass so that nested
    /// OnWillRenderObject calls, including any raised by the hidden camera's Render, return early.
    /// </summary>
    private static bool _InsideOutLine;
    /// <summary>
    /// Original layers, indexed in step with _targetMeshes.
    /// </summary>
    private int[] _meshesLayer;
    /// <summary>
    /// Private copy of TargetMeshes, compared against it to detect changes.
    /// </summary>
    private MeshRenderer[] _targetMeshes;
    public MeshRenderer[] TargetMeshes;
    public Light CarLight;
    public LayerMask ModelMask;
    /// <summary>
    /// Time elapsed within the current pulse.
    /// </summary>
    public float _curTime;

    /// <summary>
    /// CarLight's intensity, saved in OnEnable and restored in OnDisable.
    /// </summary>
    private float _carLightIntensity = 0.7f;
    
    public Shader DepthShader;
    private AlwaysFaceCamera _faceScript;

    private int _mainTexID;
    private int _depthTexID;
    private int _outLineColorId;
    private int _outLineThresholdID;
    private int _outLineWidthID;
    
    private RenderTexture _colorTexture;
    private RenderTexture _depthTexture;
    private RenderTexture _tmpTexture;
    private Camera _colorDepthCamera;
    private Material _depthOnlyMat;
    private int _oldColorTextureSize;
    private int _oldDepthTextureSize;
    private Light _outlineLight;

    private void OnEnable()
    {
        _faceScript = GetComponent<AlwaysFaceCamera>();

        _mainTexID = Shader.PropertyToID("_MainTex");
        _depthTexID = Shader.PropertyToID("_DepthTex");

        _outLineColorId = Shader.PropertyToID("_OutLineColor");
        _outLineThresholdID = Shader.PropertyToID("_OutLineThreshold");
        _outLineWidthID = Shader.PropertyToID("_OutLineWidth");
       

        _InsideOutLine = false;
        // CarLight must be assigned. Its intensity is saved before it is dimmed.
        _carLightIntensity = CarLight.intensity;
        CarLight.intensity = DarkLightValue;
    }

    private void OnDisable()
    {
        if (_colorTexture)
        {
            DestroyImmediate(_colorTexture);
            _colorTexture = null;
        }
        if (_depthTexture)
        {
            DestroyImmediate(_depthTexture);
            _depthTexture = null;
        }
        if (_depthOnlyMat)
        {
            DestroyImmediate(_depthOnlyMat);
            _depthOnlyMat = null;
        }

        if (_colorDepthCamera)
        {
            DestroyImmediate(_colorDepthCamera.gameObject);
            _colorDepthCamera = null;
        }

        if (_outlineLight)
        {
            DestroyImmediate(_outlineLight.gameObject);
            _outlineLight = null;
        }

        _InsideOutLine = false;
        // Layers are restored before _targetMeshes is cleared; otherwise the meshes would stay on
        // the outline layer.
        RestoreLayer();
        _targetMeshes = null;

        CarLight.intensity = _carLightIntensity;
    }

    #region UIModelManager从这儿截取的代码

    protected void RecordLayer()
    {
        if (_targetMeshes == null)
        {
            _meshesLayer = null;
            return;
        }

        // Null entries leave a 0 here, and RestoreLayer skips them too.
        _meshesLayer = new int[_targetMeshes.Length];
        for (int i = 0; i < _targetMeshes.Length; i++)
        {
            if (_targetMeshes[i] != null)
            {
                _meshesLayer[i] = _targetMeshes[i].gameObject.layer;
            }
        }
    }

    protected void ReplaceMeshes()
    {
        // Old meshes get their layers back before the new copy replaces them.
        RestoreLayer();

        if (TargetMeshes == null)
        {
            _targetMeshes = null;
        }
        else
        {
            _targetMeshes = new MeshRenderer[TargetMeshes.Length];
            // Copies the element references, so later edits to TargetMeshes show up in CheckDiff.
            Array.Copy(TargetMeshes, _targetMeshes, TargetMeshes.Length);
        }

        RecordLayer();
    }

    protected void RestoreLayer()
    {
        if (_targetMeshes == null)
        {
            return;
        }

        for (int i = 0; i < _targetMeshes.Length; i++)
        {
            if (_targetMeshes[i] != null)
            {
                _targetMeshes[i].gameObject.layer = _meshesLayer[i];
            }
        }
    }

    /// <summary>
    /// True when the arrays differ in being null, in length, or in any element reference. Two null
    /// arrays count as equal.
    /// </summary>
    protected bool CheckDiff(MeshRenderer[] a, MeshRenderer[] b)
    {
        if ((a == null && b != null) || (a != null && b == null))
        {
            return true;
        }

        if (a == null && b == null)
        {
            return false;
        }

        if (a.Length != b.Length)
        {
            return true;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return true;
            }
        }

        return false;
    }

    protected void UpdateMeshRendereres()
    {
        if (_faceScript == null)
        {
            return;
        }

        // Runs only on a change. The new meshes' layers are recorded, and then the meshes are
        // moved to the outline layer.
        if (CheckDiff(_targetMeshes, TargetMeshes))
        {
            ReplaceMeshes();

            _faceScript.TargetMeshes = TargetMeshes;
            if (TargetMeshes == null
                || TargetMeshes.Length == 0)
            {
                return;
            }

            int otherFxLayer = LayerMask.NameToLayer(OutlineLayer);
            for (int i = 0; i < TargetMeshes.Length; i++)
            {
                if (TargetMeshes[i] == null)
                {
                    continue;
                }

                if (TargetMeshes[i].gameObject.layer != otherFxLayer)
                {
                    TargetMeshes[i].gameObject.layer = otherFxLayer;
                }
            }
        }
    }
    #endregion

    protected void OnWillRenderObject()
    {
        if (!enabled)
        {
            return;
        }

        var r = GetComponent<Renderer>();
        if (!r || !r.sharedMaterial || !r.enabled)
        {
            return;
        }

        var currentCamera = Camera.current;
        // Skips when there is no current camera or when the camera's name marks it as a mirror
        // reflection camera.
        if (!currentCamera ||
            currentCamera.name.StartsWith("Mirror Refl Camera"))
        {
            return;
        }

        if (_InsideOutLine)
        {
            return;
        }
        _InsideOutLine = true;

        UpdateMeshRendereres();

        CreateObjects(currentCamera);

        UpdateColorCameraModes(currentCamera, _colorDepthCamera);
        int outLineLayer = LayerMask.GetMask(OutlineLayer);

        // With LightTime 1 and the default limits 0.2 and 1, time 0.25 gives sin(π/4)≈0.707, so
        // 0.2+0.8×0.707≈0.77. Time 0.5 gives full brightness, and 0 or 1 gives 0.2.
        _curTime += Time.deltaTime;
        if (_curTime > LightTime)
        {
            _curTime = 0;
        }
        var p = _curTime / LightTime;
        p = Mathf.Sin(p * Mathf.PI);
        _outlineLight.intensity = Mathf.Lerp(DarkLightValue, BrightLightValue, p);

        // The pulsing light affects only the outline layer.
        _outlineLight.cullingMask = outLineLayer;


        // The hidden camera follows the current camera's pose. UpdateColorCameraModes has already
        // copied its projection.
        _colorDepthCamera.transform.position = currentCamera.transform.position;
        _colorDepthCamera.transform.rotation = currentCamera.transform.rotation;
        _colorDepthCamera.cullingMask = outLineLayer;
        _colorDepthCamera.targetTexture = _colorTexture;
        // First pass renders only the outline layer.
        _colorDepthCamera.Render();

        // Depth texture is derived from the first pass through the depth-only material.
        Graphics.Blit(_colorTexture, _depthTexture, _depthOnlyMat);
        // Second pass overwrites the color texture with the ModelMask layers.
        _colorDepthCamera.cullingMask = ModelMask.value;
        _colorDepthCamera.targetTexture = _colorTexture;
        _colorDepthCamera.Render();

        // Sets the shared material, so every renderer using it sees these values.
        r.sharedMaterial.SetTexture(_mainTexID, _colorTexture);
        r.sharedMaterial.SetTexture(_depthTexID, _depthTexture);
        r.sharedMaterial.SetColor(_outLineColorId, OutLineColor);
        r.sharedMaterial.SetFloat(_outLineThresholdID, OutLineThreshold);
        r.sharedMaterial.SetFloat(_outLineWidthID, OutLineWidth);

        _InsideOutLine = false;
    }

    #region Private Method

    protected void CreateObjects(Camera currentCamera)
    {
        // Textures are recreated only when missing or when TextureSize changed.
        CreateRenderTexture(ref _colorTexture, ref _oldColorTextureSize, TextureSize, "__OutLineColor");
        CreateRenderTexture(ref _depthTexture, ref _oldDepthTextureSize, TextureSize, "__OutLineDepth");

        if (_colorDepthCamera == null)
        {
            // Created once, from the first camera seen. It is disabled so that it renders only on
            // explicit Render calls.
            _colorDepthCamera = CreateCamera(currentCamera, "OutLine Color Depth Camera");
        }

        if (_depthOnlyMat == null)
        {
            _depthOnlyMat = new Material(DepthShader);
            _depthOnlyMat.name = "OutlineDepthOnlyMaterial";
            _depthOnlyMat.hideFlags = HideFlags.DontSave;
        }

        // The light's mask is set from OutlineLayer on every render, so a mismatch here means
        // OutlineLayer changed and the light is rebuilt. A new light copies CarLight's type, pose
        // and color once.
        if (_outlineLight == null
            || _outlineLight.cullingMask != LayerMask.GetMask(OutlineLayer))
        {
            if (_outlineLight)
            {
                DestroyImmediate(_outlineLight.gameObject);
                _outlineLight = null;
            }

            _outlineLight = new GameObject("OutLine Light", typeof(Light)).GetComponent<Light>();
            _outlineLight.type = CarLight.type;
            _outlineLight.gameObject.hideFlags = HideFlags.DontSave;

            _outlineLight.transform.position = CarLight.transform.position;
            _outlineLight.transform.rotation = CarLight.transform.rotation;
            _outlineLight.color = CarLight.color;
        }
    }

    protected void CreateRenderTexture(ref RenderTexture renderTexture, ref int oldSize, int newSize, string name)
    {
        if (!renderTexture
            || oldSize != newSize)
        {
            if (renderTexture)
            {
                DestroyImmediate(renderTexture);
            }

            // ARGB32 with a 16-bit depth buffer. The instance id keeps the names distinct per
            // component.
            renderTexture = new RenderTexture(newSize, newSize, 16, RenderTextureFormat.ARGB32)
            {
                name = name + GetInstanceID(),
                isPowerOfTwo = true,
                hideFlags = HideFlags.DontSave,
            };

            oldSize = newSize;
        }
    }

    protected Camera CreateCamera(Camera camera, string name)
    {
        var go = new GameObject(name + GetInstanceID() + " for " + camera.GetInstanceID(), typeof(Camera));
        var cam = go.GetComponent<Camera>();
        cam.enabled = false;
        cam.transform.position = Vector3.zero;
        cam.transform.rotation = Quaternion.identity;
        cam.transform.localScale = Vector3.one;

        go.hideFlags = HideFlags.DontSave;

        return cam;
    }

    protected void UpdateColorCameraModes(Camera src, Camera dest)
    {
        if (dest == null)
        {
            return;
        }

        // Clears to transparent black, so only rendered meshes leave alpha in the texture.
        dest.clearFlags = CameraClearFlags.SolidColor;
        dest.backgroundColor = new Color(0, 0, 0, 0);
        dest.farClipPlane = src.farClipPlane;
        dest.nearClipPlane = src.nearClipPlane;
        dest.orthographic = src.orthographic;
        dest.fieldOfView = src.fieldOfView;
        dest.aspect = src.aspect;
        dest.orthographicSize = src.orthographicSize;

        dest.depthTextureMode = DepthTextureMode.Depth;
    }

    #endregion

    public void SetCamera(Camera cam)
    {
        // Fetches the component first, so this also works before OnEnable has run.
        _faceScript = GetComponent<AlwaysFaceCamera>();
        _faceScript.SetCamera(cam);
    }
}
