/*
 * Stores a material, shader and clipping mode set in the inspector.
 */
using UnityEngine;

[AddComponentMenu("Demo/Widget Helper")]
public class WidgetHelper : MonoBehaviour {

    public Material WidgetMaterial;
    public Shader WidgetShader;
    public UIDrawCall.Clipping ClipType;
}
