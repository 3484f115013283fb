/*
 * Drives a chase camera in LateUpdate, after the cars have moved that frame. It turns toward the
 * target car's heading with damping and places itself distance behind and height above it. It also
 * adds a short random shake on request and eases the field of view by the car's boost level. Awake
 * registers the instance as the static Current, and OnDestroy clears Current only if it still
 * points here. Init sets the target from a car state and restores the rotation damping.
 */
using UnityEngine;

/// <summary>
/// The race camera: follows the target car from behind and widens its view while the car
/// boosts. The one in the race scene is Current.
/// </summary>
public class CameraController : MonoBehaviour
{
	public enum ShakeType
	{
		X,
		Y,
		Both,
		Random,
	}

	public static CameraController Current;

	public Camera ViewCamera;
	public CarView ViewTarget;
	public float distance = 6f;
	public float height = 2.5f;
	public float rotationDamping = 3f;
	public float PosDamping = 10f;
	public float NormalFieldOfView = 60f;
	public float MinFieldOfView = 55f;
	public float MaxFieldOfView = 75f;
	public float SmallGasMaxFieldOfView = 68f;
	public float FOVSmallGasUpScale = 1f;
	public float FOVUpFactor = 0.5f;
	public float FOVDownFactor = 0.5f;
	public AnimationCurve AirDownFactorCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
	public AnimationCurve N2oUpFactorCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public AnimationCurve SmallGasUpFactorCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

	AbstractView _host;
	float _curRotDamp;
	float _shakeTime;
	ShakeType _shakeType;

	void Awake()
	{
		Current = this;
		if (ViewCamera == null)
			ViewCamera = GetComponentInChildren<Camera>();
		_curRotDamp = rotationDamping;
	}

	void OnDestroy()
	{
		if (Current == this)
			Current = null;
	}

	/// <summary>
	/// Follows the given car; host is the view that owns the race.
	/// </summary>
	public void Init(AbstractView host, CarLogic.CarState target)
	{
		_host = host;
		ViewTarget = target == null ? null : target.view;
		ResetCurRotDamp();
	}

	public void ResetCurRotDamp(float damp = -1f)
	{
		// Any negative damp, including the default -1, means the configured rotationDamping.
		// LateUpdate then eases a custom value back toward rotationDamping by a fraction dt of the
		// gap each frame.
		_curRotDamp = damp < 0 ? rotationDamping : damp;
	}

	public void ShakeCamera(ShakeType type, float time)
	{
		_shakeType = type;
		_shakeTime = time;
	}

	public void SetSkybox(Material mat)
	{
		if (mat != null)
			RenderSettings.skybox = mat;
	}

	void LateUpdate()
	{
		if (ViewTarget == null)
			return;
		float dt = Time.deltaTime;
		Transform t = ViewTarget.transform;
		_curRotDamp = Mathf.Lerp(_curRotDamp, rotationDamping, dt);
		Quaternion rot = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(t.forward), _curRotDamp * dt);
		// The wanted spot uses the damped rotation, not the car's own, so on a turn the camera
		// swings round gradually. With the defaults it sits 6 units back along that direction and
		// 2.5 up.
		Vector3 wanted = t.position - rot * Vector3.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, wanted, PosDamping * dt);
		transform.LookAt(t.position + Vector3.up * height * 0.5f);
		if (_shakeTime > 0)
		{
			_shakeTime -= dt;
			// ShakeType.Y zeroes x and ShakeType.X zeroes y. Both and Random shake both axes by up
			// to 0.1 each frame until _shakeTime runs out.
			float x = _shakeType == ShakeType.Y ? 0 : Random.Range(-0.1f, 0.1f);
			float y = _shakeType == ShakeType.X ? 0 : Random.Range(-0.1f, 0.1f);
			transform.position += transform.right * x + transform.up * y;
		}
		if (ViewCamera != null)
		{
			int level = ViewTarget.carState.N2State.Level;
			// Level 1 aims for MaxFieldOfView, any higher level for SmallGasMaxFieldOfView, and 0
			// or below for NormalFieldOfView.
			float fov = level == 1 ? MaxFieldOfView : level > 1 ? SmallGasMaxFieldOfView : NormalFieldOfView;
			float factor = fov > ViewCamera.fieldOfView ? FOVUpFactor : FOVDownFactor;
			// The step per second is (MaxFieldOfView - MinFieldOfView) / factor, with factor
			// floored at 0.01. With the defaults that is (75 - 55) / 0.5 = 40 degrees a second, so
			// going from 60 to 75 takes about 0.375 s.
			ViewCamera.fieldOfView = Mathf.MoveTowards(ViewCamera.fieldOfView, fov, (MaxFieldOfView - MinFieldOfView) * dt / Mathf.Max(factor, 0.01f));
		}
	}
}
