/// <summary>
/// Tweens the local transform between a From and a To pose of position, rotation and scale along
/// Curve over Duration seconds. The CarAnim_ToPersonStart message plays From to To and
/// CarAnim_ToCarStart plays back, PersonIdleStart snaps to To, and disabling snaps to From. Context
/// menu entries capture the current transform as a pose or apply one in the editor.
/// </summary>
public class PRSCarAnimation : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 PosFrom;
    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 RotFrom;
    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 ScaFrom = UnityEngine.Vector3.one;

    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 PosTo;
    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 RotTo;
    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 ScaTo = UnityEngine.Vector3.one;

    [UnityEngine.SerializeField]
    public UnityEngine.AnimationCurve Curve = UnityEngine.AnimationCurve.EaseInOut(0, 0, 1, 1);

    [UnityEngine.SerializeField]
    public float Duration = 1f;

    protected float _curTime = 0f;
    protected bool _isPlaying = false;
    protected bool _revert = false;

    /// <summary>
    /// Outside play mode, capturing the current transform into both poses makes them start equal.
    /// </summary>
    public void Awake()
    {
        if (!UnityEngine.Application.isPlaying)
        {
            SetTransformToFrom();
            SetTransformToTo();
        }
    }

    public void OnDisable()
    {
        SetPRS(0f);
    }

    public void SetPRS(float ratio)
    {
        // The curve remaps the ratio first; the default eases in and out between 0 and 1.
        ratio = Curve.Evaluate(ratio);
        transform.localPosition = UnityEngine.Vector3.Slerp(PosFrom, PosTo, ratio);
        UnityEngine.Quaternion quatFrom = UnityEngine.Quaternion.Euler(RotFrom);
        UnityEngine.Quaternion quatTo = UnityEngine.Quaternion.Euler(RotTo);
        // Rotations are interpolated as quaternions, so the turn follows the shortest arc between
        // the two poses.
        transform.localRotation = UnityEngine.Quaternion.Slerp(quatFrom, quatTo, ratio);
        transform.localScale = UnityEngine.Vector3.Lerp(ScaFrom, ScaTo, ratio);
    }

    protected void CarAnim_PersonIdleStart(float duration)
    {
        SetPRS(1f);
    }

    /// <summary>
    /// The message's duration is ignored; the tween uses its own Duration.
    /// </summary>
    protected void CarAnim_ToCarStart(float duration)
    {
        _isPlaying = true;
        _revert = true;
        _curTime = 0f;
    }

    protected void CarAnim_ToPersonStart(float duration)
    {
        _isPlaying = true;
        _revert = false;
        _curTime = 0f;
    }

    protected void Update()
    {
        if (!_isPlaying)
            return;

        _curTime += UnityEngine.Time.deltaTime;
        // A near-zero Duration snaps straight to the end pose.
        if (Duration < 0.00001)
        {
            if (_revert)
            {
                SetPRS(0f);
            }
            else
            {
                SetPRS(1f);
            }
        }
        else
        {
            // With Duration 1 and 0.25 seconds elapsed the ratio is 0.25, so reverting applies
            // 0.75.
            float ratio = UnityEngine.Mathf.Clamp01(_curTime / Duration);
            if (_revert)
            {
                SetPRS(1f - ratio);
            }
            else
            {
                SetPRS(ratio);
            }
        }

        // Stops only once elapsed time exceeds Duration, so the frame with the ratio clamped to 1
        // is applied first.
        if (_curTime > Duration)
        {
            _isPlaying = false;
        }
    }

    [UnityEngine.ContextMenu("Set 'From' To Transform")]
    public void SetFromToTransform()
    {
        SetPRS(0f);
    }

    [UnityEngine.ContextMenu("Set 'To' To Transform")]
    public void SetToToTransform()
    {
        SetPRS(1f);
    }

    [UnityEngine.ContextMenu("Set Transform To 'From'")]
    public void SetTransformToFrom()
    {
        PosFrom = transform.localPosition;
        RotFrom = transform.localRotation.eulerAngles;
        ScaFrom = transform.localScale;
    }

    [UnityEngine.ContextMenu("Set Transform To 'To'")]
    public void SetTransformToTo()
    {
        PosTo = transform.localPosition;
        RotTo = transform.localRotation.eulerAngles;
        ScaTo = transform.localScale;
    }
}
