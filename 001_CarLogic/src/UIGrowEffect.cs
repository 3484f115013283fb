/*
 * Gives a widget a glow by swapping its draw call's material for a copy that uses a Glow 11
 * shader, with a separate shader for labels. The swap runs as a coroutine started in OnEnable
 * during play. For labels with a dynamic font, the shader is applied again whenever the font
 * texture is rebuilt. OnDisable removes that rebuild callback.
 */
using Glow11;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Effects/UI Glow")]
public class UIGrowEffect : MonoBehaviour
{
    private const string GROW_WIDGET_SHADER = "Glow 11/Unlit/Transparent Colored Glow";
    private const string GROW_LABEL_SHADER = "Glow 11/Unlit/GUI Text Glow";

    public bool CopyGlowSettings;
    public Color GlowColor = Color.white;
    public float GlowStrength = 1f;
    public Settings Setting;

    private UILabel label;

    void OnEnable()
    {
        if (Application.isPlaying) StartCoroutine(setShader());
    }

    IEnumerator setShader()
    {
        // FindDrawCall is only tried after two frames. If no draw call exists by then, the
        // coroutine logs and ends without retrying.
        yield return 0;
        yield return 0;

        UIWidget widget = this.GetComponent<UIWidget>();
        if (widget)
        {
            UIDrawCall drawcall = widget.panel.FindDrawCall(widget);
            if (null == drawcall)
            {
                D.LogWarning("Null UIDrawCall");
                yield break;
            }
            // The copy is assigned both to the draw call's renderer and to the widget's material.
            Material mat = new Material(drawcall.baseMaterial);
            if (widget is UILabel)
            {
                mat.shader = Shader.Find(GROW_LABEL_SHADER);
                drawcall.GetComponent<Renderer>().material = mat;
                
                label = widget as UILabel;
                if (null != label.font && label.font.isDynamic)
                {
                    var f = label.font.dynamicFont;
                    // The callback added here is removed in OnDisable, so each enable/disable pair
                    // leaves no subscription behind.
                    f.textureRebuildCallback += setLabelShader;
                }
            }
            else
            {
                mat.shader = Shader.Find(GROW_WIDGET_SHADER);
                drawcall.GetComponent<Renderer>().material = mat;
            }

            
            setGlow(mat);
            widget.material = mat;
        }
    }

    private void setLabelShader()
    {
        if (null != label)
        {
            UIDrawCall drawcall = label.panel.FindDrawCall(label);
            // The shader-name check skips rebuilds whose draw call already uses the glow shader,
            // so a new material is only made when the shader was lost.
            if (null != drawcall && drawcall.baseMaterial.shader.name != GROW_LABEL_SHADER)
            {
                Material mat = new Material(drawcall.baseMaterial);
                mat.shader = Shader.Find(GROW_LABEL_SHADER);
                drawcall.GetComponent<Renderer>().material = mat;

                setGlow(mat);
                label.material = mat;
            }
        }
    }

    void OnDisable()
    {
        if (null != label && null != label.font && label.font.isDynamic)
        {
            var f = label.font.dynamicFont;
            f.textureRebuildCallback -= setLabelShader;
        }
    }

    private void setGlow(Material mat)
    {
    }
}
