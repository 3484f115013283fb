/*
 * Provides an empty OnDragEnd handler for drag-end messages on its object.
 */
using UnityEngine;

public class UIMainSceneOnDrag : MonoBehaviour
{
    void OnDragEnd()
    {
    }
}
