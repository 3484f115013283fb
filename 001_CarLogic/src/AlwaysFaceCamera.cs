using UnityEngine;

/// <summary>
/// Keeps this object facing the camera, centred on the bounds of TargetMeshes when it has any.
/// </summary>
public class AlwaysFaceCamera : MonoBehaviour
{
    public MeshRenderer[] TargetMeshes;

    private Camera _camera;

    public void SetCamera(Camera cam)
    {
        _camera = cam;
    }

    void LateUpdate()
    {
        if (_camera == null)
        {
            return;
        }
        transform.rotation = _camera.transform.rotation;
        if (TargetMeshes != null && TargetMeshes.Length > 0)
        {
            Bounds bounds = TargetMeshes[0].bounds;
            for (int i = 1; i < TargetMeshes.Length; i++)
            {
                bounds.Encapsulate(TargetMeshes[i].bounds);
            }
            transform.position = bounds.center;
        }
    }
}
