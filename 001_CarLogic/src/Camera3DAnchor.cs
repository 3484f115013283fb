using UnityEngine;

/// <summary>
/// Marks where a 3D view's camera sits; the views only hold a reference to it.
/// </summary>
public class Camera3DAnchor : MonoBehaviour
{
}
