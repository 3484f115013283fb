/*
 * Caps the global shader LOD at the static CameraLodLevel only while this camera renders, then
 * puts back the previous cap so other cameras keep theirs. Setup adds or re-enables the component
 * on a camera; the context-menu commands switch the swap on or off.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class CameraShaderLodSetter : MonoBehaviour
{
    static public int CameraLodLevel = 200;
    int _globalShaderLOD = 400;
    bool _enableSetLOD = true;

    static public void Setup( Camera cam )
    {
        var setter = cam.GetComponent< CameraShaderLodSetter >();
        if( setter == null )
        {
            setter = cam.gameObject.AddComponent< CameraShaderLodSetter >();
        }
        setter.enabled = true;
    }

    void Awake()
    {
        _globalShaderLOD = Shader.globalMaximumLOD;
    }

    void OnPreRender()
    {
        if( _enableSetLOD )
        {
            // Read again every frame so that a cap changed elsewhere between renders is the one
            // restored in OnPostRender.
            _globalShaderLOD = Shader.globalMaximumLOD;
            Shader.globalMaximumLOD = CameraLodLevel;
        }
    }

    void OnPostRender()
    {
        if( _enableSetLOD )
        {
            Shader.globalMaximumLOD = _globalShaderLOD;
        }
    }

    [ContextMenu("Disable Set LOD")]
    void DisableSetLOD()
    {
        _enableSetLOD = false;
    }

    [ContextMenu("Enable Set LOD")]
    void EnableSetLOD()
    {
        _enableSetLOD = true;
    }
}
