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

    // The effect's material: the one it has while that still uses the shader, else a new one.
    protected Material CreateMaterial(Shader s, Material m2Create)
    {
        if (s == null)
            return null;
        if (m2Create == null || m2Create.shader != s)
            m2Create = new Material(s);
        return m2Create;
    }

    // As CreateMaterial, but an effect whose shader is missing or cannot run here switches itself off and gets none.
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (s != null && s.isSupported)
            return CreateMaterial(s, m2Create);
        enabled = false;
        return null;
    }

    protected void NotSupported()
    {
        isSupported = enabled = false;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning(GetType().Name + " on " + name + " is off: its shader cannot run here.");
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
    }

    // Set by the scene that adds the effect.
    public float threshold, intensity, blurSize;
    public int blurIterations;
    public BlurType blurType;
}
