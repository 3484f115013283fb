// Stand-in for Unity's Standard Assets image effects (not rebuilt): effect components keep their settings; no image is rendered.
using UnityEngine;

public enum AAMode
{
    FXAA2 = 0,
    FXAA1PresetB = 3,
}

public class PostEffectsBase : MonoBehaviour
{
    protected bool isSupported = true;

    public virtual bool CheckResources()
    {
        return isSupported;
    }

    public virtual void DoEffect(RenderTexture source, RenderTexture destination)
    {
    }

    protected bool CheckSupport(bool needDepth)
    {
        isSupported = true;
        return true;
    }

    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (s == null || !s.isSupported)
        {
            enabled = false;
            return null;
        }
        return CreateMaterial(s, m2Create);
    }

    protected Material CreateMaterial(Shader s, Material m2Create)
    {
        if (s == null)
            return null;
        if (m2Create != null && m2Create.shader == s)
            return m2Create;
        return new Material(s);
    }

    protected void NotSupported()
    {
        enabled = false;
        isSupported = false;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }
}

public class AntialiasingAsPostEffect : PostEffectsBase
{
    public AAMode mode = AAMode.FXAA2;
}

public class BloomOptimized : PostEffectsBase
{
    public enum BlurType
    {
        Standard,
        Sgx,
    }

    public float threshold = 0.25f;
    public float intensity = 0.75f;
    public float blurSize = 1.0f;
    public int blurIterations = 1;
    public BlurType blurType = BlurType.Standard;
}
