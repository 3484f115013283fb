/*
 * Orbits a camera around a centre point, the anchor position plus ViewCenterRelative, and zooms by
 * field of view. SetupParameter, run in Start, records the camera's distance to the centre and its
 * angles around it. From then on, drags change mCurrAngle and put the camera on a sphere of that
 * fixed radius, facing the centre. Pinches change fieldOfView inside FieldOfViewRange. Either
 * gesture clears isFollowTarget. MoveCameraFollowTarget is the path that tracks the anchor
 * instead.
 */
using UnityEngine;
using System;

public class RotationCtrl : MonoBehaviour
{
    /// <summary>
    /// 锚物体的位置.
    /// </summary>
    public Transform AnchorGameObject;

    /// <summary>
    /// 显示对象的摄像机.
    /// </summary>
    public Camera ShowCamera;

    /// <summary>
    /// 围绕的相对位置.
    /// </summary>
    public Vector3 ViewCenterRelative = Vector3.zero;

    /// <summary>
    /// 围绕中心点.
    /// </summary>
    protected Vector3 ViewCenter = Vector3.zero;

    /// <summary>
    /// 摄像机距离中心点的距离.
    /// </summary>
    protected float mCameraCenterDis;

    /// <summary>
    /// 当前角度.
    /// </summary>
    protected Vector2 mCurrAngle = Vector2.zero;

    /// <summary>
    /// 摄像机的位置对中心点的相对位置.
    /// </summary>
    public Vector3 CameraPosRelative = Vector3.zero;

    /// <summary>
    /// 开始前摄像机的位置.
    /// </summary>
    protected Vector3 StartCameraPos = Vector3.zero;

    /// <summary>
    /// 开始前摄像机的角度.
    /// </summary>
    protected Vector2 mStartAngle = Vector2.zero;

    /// <summary>
    /// 开始前摄像机的旋转角度.
    /// </summary>
    protected Quaternion mStartRot = Quaternion.identity;

    /// <summary>
    /// 开始前摄像机的位置.
    /// </summary>
    protected Vector3 mStartPos = Vector3.zero;

    /// <summary>
    /// 开始前摄像机的ViewField.
    /// </summary>
    protected float mStartFieldOfView = 45f;

    /// <summary>
    /// 摄像机旋转角度范围.
    /// </summary>
    public Vector2 AngleRange = new Vector2(0, 70);

    /// <summary>
    /// ViewField范围.
    /// </summary>
    public Vector2 FieldOfViewRange = new Vector2(20, 60);

    /// <summary>
    /// 旋转的速度因数.
    /// </summary>
    public float speedFactor = 0.5f;

    /// <summary>
    /// 是否处于跟随目标状态.
    /// </summary>
    public bool isFollowTarget = true;

    void Start()
    {
        SetupParameter();
    }

    void OnDestory()
    {
        
    }

    void Update()
    {

    }

    /// <summary>
    /// 设置参数.
    /// </summary>
    protected void SetupParameter()
    {
        // The centre and radius are captured once; later moves of the anchor do not update
        // ViewCenter or mCameraCenterDis.
        ViewCenter = AnchorGameObject.position + ViewCenterRelative;
        StartCameraPos = ShowCamera.transform.position;
        mCameraCenterDis = Vector3.Distance(ViewCenter, StartCameraPos);
        mCurrAngle = GetCameraAngle(StartCameraPos);
        mStartAngle = mCurrAngle;
        mStartPos = ShowCamera.transform.position;
        mStartRot = ShowCamera.transform.rotation;
        mStartFieldOfView = ShowCamera.fieldOfView;
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        isFollowTarget = false;
        HandleCameraMove(delta);
    }

    protected void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        isFollowTarget = false;
        HandleCameraFieldOfView(delta);
    }

    /// <summary>
    /// 处理摄像机相关的操作.
    /// </summary>
    /// <param name="delta">Delta.</param>
    protected void HandleCameraMove(Vector2 delta)
    {
        int nWidth = Screen.width;
        int nHeight = Screen.height;

        //update angle
        mCurrAngle.x += delta.x / nWidth * 360 * speedFactor;
        mCurrAngle.y -= delta.y / nHeight * 180 * speedFactor;
        // With AngleRange (0, 70) the vertical angle stays within 20..90.
        mCurrAngle.y = Mathf.Clamp(mCurrAngle.y, 90 - AngleRange.y, 90 - AngleRange.x);
        // Only one 360 is taken off, and only above 360; negative values are left as they are.
        mCurrAngle.x = mCurrAngle.x > 360 ? mCurrAngle.x - 360 : mCurrAngle.x;
        mCurrAngle.y = mCurrAngle.y > 360 ? mCurrAngle.y - 360 : mCurrAngle.y;

        //move camera
        SetCameraAngle(mCurrAngle);
    }

    protected void HandleCameraFieldOfView(float delta)
    {
        int nWidth = Screen.width;
        // A pinch of half the screen width spans the whole range. At width 1000 and delta 250 the
        // view narrows by 250×2/1000×40 = 20 degrees; positive delta zooms in.
        float fFieldOfView = ShowCamera.fieldOfView - delta * 2 / nWidth * (FieldOfViewRange.y - FieldOfViewRange.x);
        fFieldOfView = Mathf.Clamp(fFieldOfView, FieldOfViewRange.x, FieldOfViewRange.y);
        ShowCamera.fieldOfView = fFieldOfView;
    }

    /// <summary>
    /// 获取摄像机的角度.
    /// </summary>
    /// <returns>The camera angle.</returns>
    /// <param name="cameraPos">Camera position.</param>
    protected Vector2 GetCameraAngle(Vector3 cameraPos)
    {
        Vector2 calCurrentAngle = Vector2.zero;
        Vector3 currentPos = cameraPos - ViewCenter;
        // Angle between world up and the camera offset, from 0 to 180 degrees.
        calCurrentAngle.y = Vector3.Angle(Vector3.up, currentPos);
        Vector3 rightPos = new Vector3(currentPos.x, 0, currentPos.z);
        calCurrentAngle.x = Vector3.Angle(Vector3.right, rightPos);
        // Vector3.Angle only returns 0..180, so offsets with negative z are mirrored to 180..360
        // to give a full turn around the y axis.
        if (currentPos.z < 0)
        {
            calCurrentAngle.x = 360 - calCurrentAngle.x;
        }
        return calCurrentAngle;
    }

    /// <summary>
    /// 设置摄像机的角度.
    /// </summary>
    /// <param name="angle">Angle.</param>
    protected void SetCameraAngle(Vector2 angle)
    {
        Vector3 newPos = Vector3.zero;
        // Pitch comes from y and yaw from x. Rotating (0,0,-radius) puts the camera behind the
        // centre along the rotation's forward, so it looks straight at the centre.
        Quaternion rot = Quaternion.Euler(mCurrAngle.y, mCurrAngle.x, 0);
        Vector3 relativePos = new Vector3(0, 0, -mCameraCenterDis);
        newPos = rot * relativePos;

        ShowCamera.transform.rotation = rot;
        ShowCamera.transform.position = ViewCenter + newPos;
    }

    /// <summary>
    /// Shifts the camera in world x and y by the raw delta, with no scaling.
    /// </summary>
    protected void SetCameraPos(Vector2 delta)
    {
        Vector3 newPos = ShowCamera.transform.position;
        newPos.x += delta.x;
        newPos.y += delta.y;
        ShowCamera.transform.position = newPos;
    }

    /// <summary>
    /// Keeps the current pitch and radius but ignores yaw. At pitch 30 and radius 10 the camera
    /// sits 5 above and 8.66 along +z from the anchor.
    /// </summary>
    public void MoveCameraFollowTarget()
    {
        Vector3 camPos = AnchorGameObject.transform.position;
        float angleRole = ShowCamera.transform.eulerAngles.x;
        float y = mCameraCenterDis * Mathf.Sin(angleRole * Mathf.Deg2Rad);
        float z = mCameraCenterDis * Mathf.Cos(angleRole * Mathf.Deg2Rad);
        camPos.y += Math.Abs(y);
        camPos.z += Math.Abs(z);
        ShowCamera.transform.position = camPos;
    }
}
