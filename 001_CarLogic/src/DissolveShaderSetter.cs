using UnityEngine;

/// <summary>
/// 溶解效果: while enabled, the renderer's materials get the noise texture scale of the dissolve shader.
/// </summary>
public class DissolveShaderSetter : MonoBehaviour
{
    public float NoiseTextureScale = 1f;

    void Update()
    {
        var render = GetComponent<Renderer>();
        if (render == null)
        {
            return;
        }
        foreach (var mat in render.materials)
        {
            mat.SetFloat("_NoiseScale", NoiseTextureScale);
        }
    }
}
