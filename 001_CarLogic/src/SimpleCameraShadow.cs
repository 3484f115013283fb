/*
 * Renders a camera into an offscreen texture and feeds it to a mesh's material as _ShadowTex, also
 * in edit mode. Create loads and instantiates the prefab asynchronously and passes its component
 * to the caller. Start builds the texture and links camera and material; Update then renders the
 * camera by hand every frame. SetLayerMask works before or after Start, because the names are
 * stored and applied by whichever of the two runs later.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SimpleCameraShadow : MonoBehaviour
{
    public const string SimpleShadowPath = "ResPublicMisc/SimpleCameraShadow";

    public int TexSizeWidth = 1024;
    public int TexSizeHeight = 1024;

    [SerializeField] private Camera _targetCamera;
    [SerializeField] private MeshRenderer _meshRenderer;

    private RenderTexture _renderTex;
    private string[] _layerMask;

    public static void Create(Action<SimpleCameraShadow> callback)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(SimpleShadowPath, (obj,data) =>
        {

            GameObject parent = GameObject.Instantiate(obj);
            // Instantiate appends "(Clone)" to the name; this restores the asset's name.
            parent.name = obj.name;

            callback(parent.GetComponent<SimpleCameraShadow>());
        });
    }

    public void Start()
    {
        if (_targetCamera == null || _meshRenderer == null)
        {
            // Disabling the component stops Update, which would otherwise use the missing camera.
            enabled = false;
            return;
        }

        // The camera is kept disabled so Unity does not render it by itself; it renders only
        // through the Render call in Update.
        _targetCamera.enabled = false;

        // No depth buffer is requested (depth 0), and the texture is sized by TexSizeWidth and
        // TexSizeHeight as they stand at Start.
        _renderTex = new RenderTexture(TexSizeWidth, TexSizeHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        _renderTex.hideFlags = HideFlags.DontSave;
        _renderTex.useMipMap = false;
        _renderTex.wrapMode = TextureWrapMode.Clamp;

        _targetCamera.targetTexture = _renderTex;

        // sharedMaterial is changed, so every renderer using this material gets the texture.
        _meshRenderer.sharedMaterial.SetTexture("_ShadowTex", _renderTex);

        if (_layerMask != null)
            _targetCamera.cullingMask = LayerMask.GetMask(_layerMask);
    }

    public void Update()
    {
        // Turns the camera off again if anything enabled it, so it is not rendered twice in one
        // frame.
        if (_targetCamera.enabled)
            _targetCamera.enabled = false;

        _targetCamera.Render();
    }

    public void OnDestroy()
    {
        if (_targetCamera == null)
            return;

        _targetCamera.targetTexture = null;

        // The texture is marked DontSave, so it is released and destroyed explicitly here.
        _renderTex.Release();
        DestroyImmediate(_renderTex);
        _renderTex = null;
    }

    public void SetLayerMask(params string[] layerName)
    {
        if (layerName == null)
            return;

        _layerMask = layerName;

        if (_targetCamera == null)
            return;

        _targetCamera.cullingMask = LayerMask.GetMask(_layerMask);
    }
}
