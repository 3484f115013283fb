/*
 * Before each render by a camera, passes the root's camera-space position and a signed local scale
 * to this renderer's material.
 */
using UnityEngine;

public class ParticleScaleChange : MonoBehaviour
{
    void OnWillRenderObject()
    {
        GetComponent<Renderer>().material.SetVector("_Position", Camera.current.worldToCameraMatrix.MultiplyPoint(transform.root.position));
        // Each local scale axis is negated when the matching world scale is negative, e.g.
        // localScale.x 2 with lossyScale.x -4 gives -2.
        GetComponent<Renderer>().material.SetVector("_Scale", new Vector3(transform.localScale.x * (transform.lossyScale.x < 0 ? -1 : 1), transform.localScale.y * (transform.lossyScale.y < 0 ? -1 : 1), transform.localScale.z * (transform.lossyScale.z < 0 ? -1 : 1)));
    }
}
