using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells whether a finger is on the UI: the touch point is cast through each UI camera kept by RefleshUICameras.
/// </summary>
public class FingerTool : Singleton<FingerTool>, IInit
{
    private List<Camera> uiCameras = new List<Camera>();

    public void Init()
    {
        RefleshUICameras();
    }

    public void RefleshUICameras()
    {
        uiCameras.Clear();
        for (int i = 0; i < UICamera.list.size; i++)
        {
            uiCameras.Add(UICamera.list[i].cachedCamera);
        }
    }

    public bool IsTouchUI(int fingerIndex, Vector2 fingerPos)
    {
        for (int i = 0; i < uiCameras.Count; i++)
        {
            Camera cam = uiCameras[i];
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(fingerPos), Mathf.Infinity, cam.cullingMask))
            {
                return true;
            }
        }
        return false;
    }
}
