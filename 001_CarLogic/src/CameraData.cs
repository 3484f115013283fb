/*
 * Groups a camera object with its target texture, index, and car and actor placement.
 */
using UnityEngine;

/// <summary>
/// 相机所需数据
/// </summary>
public struct CameraData
{
    public GameObject cameraObject;
    public Vector3 targetPos;
    public UITexture targetTex;
    public int index;
    public Vector3 carPos;
    public Vector3 actorPos;
    public Quaternion actorAng;
}
