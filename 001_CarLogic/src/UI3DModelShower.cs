/*
 * Shows a 3D model through its own camera, which the player orbits by dragging and zooms by
 * pinching. Play records the camera's current pose and works out an orbit pose from
 * AnchorGameObject plus the relative offsets. Update then blends the camera into that pose over
 * 0.3 s, and the gesture handlers do nothing until the blend ends. Drags change spherical angles
 * around mViewCenter, pinches change the field of view, and a quick release starts a fading
 * DOTween fling. Stop runs two phases through mEndUpdateAction: an orbit back to the starting
 * angles over 0.5 s, then a 0.3 s blend back to the pose recorded before Play, after which
 * OnEndAnimationEvent fires once and is cleared.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Start and Update also run in the editor, so AnchorGameObject and ShowCamera must be assigned
/// there as well.
/// </summary>
[ExecuteInEditMode]
public class UI3DModelShower : MonoBehaviour 
{
    public Vector3 ViewCenterRelative = Vector3.zero;
    public Vector3 CameraPosRelative = Vector3.zero;

    public Transform AnchorGameObject;
    /// <summary>
    /// Degrees of elevation above the horizontal plane. HandleCameraMove turns this into a clamp on
    /// the angle from straight up, so the default (0,70) keeps that angle between 20 and 90.
    /// </summary>
    public Vector2 AngleRange = new Vector2(0,70);
    /// <summary>
    /// Clamp for the field of view, also used as the scale for pinch zoom.
    /// </summary>
    public Vector2 FieldOfViewRange = new Vector2(20,60);

    public Camera ShowCamera;

    public Vector3 EnterEndPos = Vector3.zero;
    public Vector3 EnterEndRot = Vector3.zero;

    protected Vector3 mViewCenter = Vector3.zero;
    protected Vector3 mStartCameraPos = Vector3.zero;
    protected float mCameraCenterDis = 0;
    /// <summary>
    /// Angles of the camera around mViewCenter: x is the azimuth in the XZ plane, measured from +X
    /// toward +Z, and y is the angle from world up.
    /// </summary>
    protected Vector2 mCurrAngle = Vector2.zero;
    protected Vector2 mStartAngle = Vector2.zero;
    /// <summary>
    /// The pose the camera had before Play, which the second exit phase restores.
    /// </summary>
    protected Quaternion mStartRot = Quaternion.identity;
    protected Vector3 mStartPos = Vector3.zero;
    protected float mStartFieldOfView = 45f;
    protected Vector2 mEndAngle = Vector2.zero;
    /// <summary>
    /// The orbit pose that the enter blend aims for; the exit reuses these fields as the start of
    /// its second phase.
    /// </summary>
    protected Quaternion mEndRot = Quaternion.identity;
    protected Vector3 mEndPos = Vector3.zero;
    protected float mEndFieldOfView = 45f;
    /// <summary>
    /// The exit phase that Update runs while mIsRevert is set; PlayEndAnimation swaps it to
    /// PlayEndActionNext when the orbit finishes.
    /// </summary>
    protected System.Action mEndUpdateAction;

    protected bool mIsPlaying = false;
    protected bool mIsRevert = false;
    protected float mStartTime = 0;

    protected const float mStartDuration = 0.3f;
    protected const float mEndDuration = 0.5f;

    public Vector3 ViewCenter { get { return mViewCenter; } }
    public Vector3 StartCameraPos { get { return mStartCameraPos; } }
    public bool IsPlaying { get { return mIsPlaying; } }

    private void Start()
    {
        SetupParameter();
        mIsRevert = false;
        mIsPlaying = false;
    }

    private void OnDisable()
    {
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
    }

    protected void SetupParameter()
    {
        mViewCenter = AnchorGameObject.position + ViewCenterRelative;
        mStartCameraPos = AnchorGameObject.position + CameraPosRelative;
        // The orbit radius that SetCameraPos uses, fixed until SetupParameter runs again.
        mCameraCenterDis = Vector3.Distance(mViewCenter, mStartCameraPos);
        mCurrAngle = GetCameraAngle(mStartCameraPos);
        mStartAngle = mCurrAngle;
        // Read before Play moves the camera, so the exit can return to this exact pose.
        mStartPos = ShowCamera.transform.position;
        mStartRot = ShowCamera.transform.rotation;
        mStartFieldOfView = ShowCamera.fieldOfView;
        
        Singleton<PerformanceEffectsManager>.Instance.AddBloomEffect(ShowCamera);
        Singleton<PerformanceEffectsManager>.Instance.AddAntialiasionEffect(ShowCamera);
        hasMove = false;
    }

    public void Play()
    {
        SetupParameter();
        // The camera is placed on the orbit pose only to read the matching rotation; Update then
        // starts the blend from mStartPos.
        ShowCamera.transform.position = mStartCameraPos;
        ShowCamera.transform.LookAt(mViewCenter);
        mEndPos = ShowCamera.transform.position;
        mEndRot = ShowCamera.transform.rotation;
        // Both field-of-view values are read from the same camera with nothing changing it in
        // between, so the enter blend leaves the field of view as it is.
        mEndFieldOfView = ShowCamera.fieldOfView;

        mStartTime = Time.time;
        mIsRevert = false;
        mIsPlaying = true;

        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
        FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;
    }

    public void Stop(System.Action callback = null)
    {
        // Kills any fling tween from TweenCameraMove, since those tweens target this component, so
        // a fling cannot fight the return orbit.
        DOTween.Kill(this);
        // The callback is added with +=, so several can queue up; they run at the end of the
        // second exit phase and are then cleared.
        OnEndAnimationEvent += callback;
        mEndAngle = GetCameraAngle(ShowCamera.transform.position);
        mEndUpdateAction = PlayEndAction;
        // Moves the end azimuth to within 180 degrees of the start, so the orbit takes the short
        // way. For example, a start of 10 and an end of 350 differ by 340, so the end becomes -10
        // and the blend passes through 0.
        if (mEndAngle.x - mStartAngle.x > 180)
        {
            mEndAngle.x -= 360;
        }
        else if (mEndAngle.x - mStartAngle.x < -180)
        {
            mEndAngle.x += 360;
        }
        mStartTime = Time.time;
        mIsRevert = true;
        mIsPlaying = true;

        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
    }

    private void Update()
    {
        if (mIsPlaying)
        {
            if (!mIsRevert)
            {
                PlayStartAnimation(mStartPos, mEndPos, mStartRot, mEndRot, mStartFieldOfView, mEndFieldOfView);
            }
            else
            {
                mEndUpdateAction();
            }
        }
    }

    protected void PlayStartAnimation(Vector3 startPos, Vector3 endPos, Quaternion startRot, Quaternion endRot, float startField, float endField)
    {
        // Progress from 0 to 1, e.g. 0.15 s after mStartTime gives 0.5. At 1 or more the pose is
        // pinned to its end, playback stops and the end callbacks run once.
        var process = (Time.time - mStartTime) / mStartDuration;
        if (process >= 1)
        {
            process = 1;
            mIsPlaying = false;
            if (OnEndAnimationEvent != null)
            {
                OnEndAnimationEvent();
            }
            OnEndAnimationEvent = null;
        }
        ShowCamera.transform.position = Vector3.Lerp(startPos, endPos, process);
        ShowCamera.transform.rotation = Quaternion.Lerp(startRot, endRot, process);
        ShowCamera.fieldOfView = Mathf.Lerp(startField, endField, process);
    }


    protected void PlayEndAction()
    {
        PlayEndAnimation(mEndAngle, mStartAngle);
    }

    protected void PlayEndActionNext()
    {
        PlayStartAnimation(mEndPos, mStartPos, mEndRot, mStartRot, mEndFieldOfView, mStartFieldOfView);
    }

    protected void PlayEndAnimation(Vector2 startAngle, Vector2 endAngle)
    {
        // With no drag or pinch since SetupParameter, the camera still sits at the starting
        // angles, so the orbit phase is skipped by forcing progress to 1.
        var process = (Time.time - mStartTime) / mEndDuration;
        if (!hasMove)
        {
            process = 1;
        }
        if (process >= 1)
        {
            process = 1;
            // Keeps playing and restarts the clock, taking the camera pose at this point in the
            // frame as the start of the blend back to the pose from before Play.
            mIsPlaying = true;
            mStartTime = Time.time;
            mEndPos = ShowCamera.transform.position;
            mEndRot = ShowCamera.transform.rotation;
            mEndFieldOfView = ShowCamera.fieldOfView;
            mEndUpdateAction = PlayEndActionNext;
        }
        if (hasMove)
        {
            // The Vector2 angles go through Vector3.Lerp by implicit conversion, and z is dropped
            // on the way back.
            var angle = Vector3.Lerp(startAngle, endAngle, process);
            SetCameraPos(angle);
        }
    }

    Vector2 lastDelta;
    float lastDragTime;
    bool hasMove;

    public System.Action OnEndAnimationEvent;

    public void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (mIsPlaying)
        {
            return;
        }
        // Drags with more than one touch are left to the pinch handler.
        if (Input.touchCount > 1)
        {
            return;
        }
        hasMove = true;
        // The last delta and its time let the drag-end handler decide on a fling and how strong it
        // is.
        lastDelta = delta;
        lastDragTime = Time.time;
        HandleCameraMove(delta);
    }

    void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (mIsPlaying)
        {
            return;
        }
        if (Input.touchCount > 1)
        {
            return;
        }
        // A release more than 0.2 s after the last drag move counts as a stop, not a fling.
        if (Time.time - lastDragTime > 0.2f)
        {
            return;
        }

        TweenCameraMove(lastDelta);
    }

    protected void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (mIsPlaying)
        {
            return;
        }
        hasMove = true;
        HandleCameraFieldOfView(delta);
    }

    public const int TWEEN_MAX_DISTANCE = 20;

    protected void TweenCameraMove(Vector2 delta)
    {
        // Caps the fling length at 20 and lasts min(1, length/5) seconds. For example, delta
        // (30,40) has length 50, shrinks to (12,16) and lasts 1 s, while (1.5,2) has length 2.5
        // and lasts 0.5 s.
        if (delta.magnitude > TWEEN_MAX_DISTANCE)
        {
            delta = delta / delta.magnitude * TWEEN_MAX_DISTANCE;
        }
        var time = System.Math.Min(1f, delta.magnitude / 5f);
        // Tweens the delta toward zero and passes each in-between value to HandleCameraMove, so
        // each frame turns the camera a little less.
        DOTween.To(()=> delta, HandleCameraMove, Vector2.zero, time).SetTarget(this);
        
    }

    protected void HandleCameraMove(Vector2 delta)
    {
        int screenWidth = Screen.width; // 屏幕的宽  
        int screenHight = Screen.height;
        // A drag across the full screen width turns the camera 360 degrees, and one across the
        // full height turns it 180. On a 1080-wide screen, a 54-pixel move takes 18 degrees off
        // the azimuth.
        mCurrAngle.x -= (delta.x / screenWidth) * 360; // 根据手机屏幕的宽高的一定百分比算出水平旋转的速度  

        mCurrAngle.y += (delta.y / screenHight) * 180; // 同上算出垂直方向选择速度  

        mCurrAngle.y = Mathf.Clamp(mCurrAngle.y, 90 - AngleRange.y, 90 - AngleRange.x);
        // Only values above 360 wrap; a negative azimuth stays as it is, which the sine and cosine
        // in SetCameraPos accept.
        mCurrAngle.x = mCurrAngle.x > 360 ? mCurrAngle.x - 360 : mCurrAngle.x;
        mCurrAngle.y = mCurrAngle.y > 360 ? mCurrAngle.y - 360 : mCurrAngle.y;
        SetCameraPos(mCurrAngle);
    }

    protected void HandleCameraFieldOfView(float delta)
    {
        int screenHight = Screen.width;
        // Scaled by screen width. With a width of 1080, a delta of 54 and a range of 20 to 60, the
        // change is 54*2/1080*40 = 4, so the field of view drops 4 degrees and the view zooms in.
        float fieldOfView = ShowCamera.fieldOfView - delta * 2 / screenHight * (FieldOfViewRange.y - FieldOfViewRange.x);
        fieldOfView = Mathf.Clamp(fieldOfView, FieldOfViewRange.x, FieldOfViewRange.y);
        ShowCamera.fieldOfView = fieldOfView;
    }

    protected Vector2 GetCameraAngle(Vector3 cameraPos)
    {
        Vector2 angle = Vector2.zero;
        Vector3 offset = cameraPos - mViewCenter;
        angle.y = Vector3.Angle(Vector3.up, offset);

        Vector3 flatPos = new Vector3(offset.x, 0, offset.z);
        angle.x = Vector3.Angle(Vector3.right, flatPos);

        // Vector3.Angle only gives 0 to 180, so the azimuth is mirrored when the offset points
        // toward -Z. An offset of (0,0,-1) gives 90, then 360-90 = 270, which SetCameraPos turns
        // back into z = -distance.
        if (offset.z < 0)
        {
            angle.x = 360 - angle.x;
        }
        return angle;
    }

    protected void SetCameraPos(Vector2 angle)
    {
        Vector3 offset = Vector3.zero;
        // Converts the angles to a point on a sphere of radius mCameraCenterDis around
        // mViewCenter; LookAt then keeps the view aimed at the center.
        offset.x = mCameraCenterDis * Mathf.Sin(angle.y * Mathf.Deg2Rad) * Mathf.Cos(angle.x * Mathf.Deg2Rad);
        offset.z = mCameraCenterDis * Mathf.Sin(angle.y * Mathf.Deg2Rad) * Mathf.Sin(angle.x * Mathf.Deg2Rad);
        offset.y = mCameraCenterDis * Mathf.Cos(angle.y * Mathf.Deg2Rad);
        ShowCamera.transform.position = mViewCenter + offset;
        ShowCamera.transform.LookAt(mViewCenter);
    }
}
