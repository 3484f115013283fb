using UnityEngine;

/// <summary>
/// World-space HUD that turns to face TargetCamera every frame.
/// </summary>
public class SimpleHUD : MonoBehaviour
{
    public Transform TargetCamera;

    void LateUpdate()
    {
        if (TargetCamera != null)
        {
            transform.rotation = TargetCamera.rotation;
        }
    }
}
