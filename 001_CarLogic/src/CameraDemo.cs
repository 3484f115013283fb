/*
 * Two IMGUI-era Unity tools for tuning the race camera at runtime. CamNavigator is a free-fly
 * camera: left-drag pans it on the horizontal plane, the wheel moves it along its view direction,
 * and right-drag turns it. CameraDemo draws an editing panel for the active CameraController; its
 * text fields are seeded once from the controller and written back whenever an entry parses as a
 * float. The panel's buttons lazily build one SpeedRaceManager and use it to start and stop camera
 * navigation around the demo car.
 */
using UnityEngine;
using CarLogic;
using CarRaceLogic;
using CarRaceGlobal;
using System;
using Random = UnityEngine.Random;

[AddComponentMenu("CarLogic/Camera Navigator")]
public class CamNavigator : MonoBehaviour
{
	public float RotateSpeed = 120f;
	public float MoveSpeed = 5f;

	Vector3 dRot, startRot;
	Vector3 startMot, vt, vt2;
	/// <summary>
	/// Press events capture an anchor and hold events apply deltas from it, so the left and right
	/// buttons can act in the same frame.
	/// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			startMot = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			vt2 = Input.mousePosition;
			// The anchor moves to the current mouse position every frame, so this is the per-frame
			// delta; with MoveSpeed 5 at 50 fps, a 10-pixel drag gives a delta of 1.
			vt = MoveSpeed * Time.deltaTime * (vt2 - startMot);
			startMot = vt2;
			// Screen x maps to the camera's right and screen y to its forward, then height is
			// dropped so the pan stays level. Subtracting makes the view follow the drag.
			vt = transform.right * vt.x + transform.forward * vt.y;
			vt.y = 0;
			transform.position -= vt;
		}
		float sw = Input.GetAxis("Mouse ScrollWheel");
		if (sw != 0)
		{
			// vt.y is set to 0 on every pan, so the clamp settles at its lower bound of 5 and the
			// zoom step is sw * deltaTime * MoveSpeed * 5.
			transform.position += transform.forward * sw * Time.deltaTime * MoveSpeed * Mathf.Clamp(Math.Abs(vt.y / 8f), 5f, 250f);
		}

		if (Input.GetMouseButtonDown(1))
		{
			startRot = transform.localEulerAngles;
			dRot.Set(0f, 0f, 0f);
		}
		else if (Input.GetMouseButton(1))
		{
			// The rotation accumulates from the angles captured at press rather than compounding
			// each frame; RotateSpeed 120 gives 2.4 degrees per unit of mouse axis. Y is negated
			// so that dragging up pitches the view up.
			dRot.y += Input.GetAxis("Mouse X") * RotateSpeed * 0.02f;
			dRot.x += -Input.GetAxis("Mouse Y") * RotateSpeed * 0.02f;
			transform.localEulerAngles = startRot + dRot;
		}
	}
}

public class CameraDemo : DemoBase
{
	public CameraDemo(AbstractView v) : base(v)
	{
	}

	/// <summary>
	/// Set only once a controller exists, so the fields keep their empty defaults until one does.
	/// </summary>
	bool inited = false;

	/// <summary>
	/// These are held as strings so that partly typed text survives between GUI passes; a value
	/// reaches the controller only when it parses.
	/// </summary>
	private string
		distance = string.Empty,
		height = string.Empty,
		rotationDamping = string.Empty,
		NormalFieldOfView = string.Empty,
		MinFieldOfView = string.Empty,
		MaxFieldOfView = string.Empty,
		SmallGasMaxFieldOfView = string.Empty,
		FOVSmallGasUpScale = string.Empty,
		ox = string.Empty, oy = string.Empty, oz = string.Empty;

	protected void init()
	{
		if (CameraController.Current != null)
		{
			inited = true;
			CameraController cc = CameraController.Current;
			distance = cc.distance.ToString("f2");
			height = cc.height.ToString("f2");
			NormalFieldOfView = cc.NormalFieldOfView.ToString("f2");
			MinFieldOfView = cc.MinFieldOfView.ToString("f2");
			MaxFieldOfView = cc.MaxFieldOfView.ToString("f2");
			SmallGasMaxFieldOfView = cc.SmallGasMaxFieldOfView.ToString("f2");
			FOVSmallGasUpScale = cc.FOVSmallGasUpScale.ToString("f2");
			rotationDamping = cc.rotationDamping.ToString("f2");

			// Cached for the offset fields in drawMenu, which read and write this camera's local
			// position.
			cam = cc.GetComponentInChildren<Camera>().transform;
			Vector3 _localPos = cam.localPosition;

			ox = _localPos.x.ToString("f2");
			oy = _localPos.y.ToString("f2");
			oz = _localPos.z.ToString("f2");
		}
	}

	Vector2 scrollPosition = Vector2.zero;

	Transform cam;
	CarRaceLogic.RaceManager manager;
	Vector3 vt = Vector3.zero, _saveVelocity = Vector3.zero, _savePosition = Vector3.zero;
	Quaternion _saveRotation = Quaternion.identity;

	protected override void drawMenu()
	{
		if (CameraController.Current == null) return;

		if (!inited)
		{
			init();
		}

		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));

		CameraController cc = CameraController.Current;

		float tmp = 0;

		GUILayout.BeginHorizontal();
		// Both buttons are drawn every pass and act only when a view target exists. Restoring
		// before any save puts the target at the origin with zero velocity and identity rotation.
		if (GUILayout.Button("标志位置") && cc.ViewTarget != null)
		{
			_saveVelocity = cc.ViewTarget.rigidbody.velocity;
			_savePosition = cc.ViewTarget.transform.position;
			_saveRotation = cc.ViewTarget.transform.rotation;
		}

		if (GUILayout.Button("移到位置") && cc.ViewTarget != null)
		{
			cc.ViewTarget.transform.position = _savePosition;
			cc.ViewTarget.rigidbody.velocity = _saveVelocity;
			cc.ViewTarget.transform.rotation = _saveRotation;
		}

		// tmp is shared by every field. A failed parse leaves the controller value unchanged while
		// the typed text stays in the box.
		if (drawPropLine("摄像机与目标距离", ref distance, 0, 0) && float.TryParse(distance, out tmp))
		{
			cc.distance = tmp;
		}
		if (drawPropLine("摄像机高度", ref height, 0, 0) && float.TryParse(height, out tmp))
		{
			cc.height = tmp;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();

		if (drawPropLine("正常景深", ref NormalFieldOfView, 0, 0) && float.TryParse(NormalFieldOfView, out tmp))
		{
			cc.NormalFieldOfView = tmp;
		}

		if (drawPropLine("低速景深", ref MinFieldOfView, 0, 0) && float.TryParse(MinFieldOfView, out tmp))
		{
			cc.MinFieldOfView = tmp;
		}

		if (drawPropLine("高速景深", ref MaxFieldOfView, 0, 0) && float.TryParse(MaxFieldOfView, out tmp))
		{
			cc.MaxFieldOfView = tmp;
		}

		if (drawPropLine("小喷最大景深", ref SmallGasMaxFieldOfView, 0, 0) && float.TryParse(SmallGasMaxFieldOfView, out tmp))
		{
			cc.SmallGasMaxFieldOfView = tmp;
		}

		if (drawPropLine("小喷景深过度速度缩放", ref FOVSmallGasUpScale, 0, 0) && float.TryParse(FOVSmallGasUpScale, out tmp))
		{
			cc.FOVSmallGasUpScale = tmp;
		}

		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();

		DemoBase.showCurve(cc.N2oUpFactorCurve, "大喷景深变大曲线");

		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();

		DemoBase.showCurve(cc.SmallGasUpFactorCurve, "小喷景深变大曲线");

		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();

		DemoBase.showCurve(cc.AirDownFactorCurve, "空中镜头高度变化曲线");

		GUILayout.EndHorizontal();

		drawFOV(cc);

		GUILayout.BeginHorizontal();
		// The damping is applied only when it actually changes, followed by ResetCurRotDamp, so
		// the reset does not rerun on every pass.
		if (drawPropLine("转动速度", ref rotationDamping, 0, 0) && float.TryParse(rotationDamping, out tmp) && tmp != cc.rotationDamping)
		{
			cc.rotationDamping = tmp;
			cc.ResetCurRotDamp();
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (drawPropLine("左右偏移", ref ox, 0, 0) && float.TryParse(ox, out tmp))
		{
			// localPosition returns a copy of the struct, so one axis is edited on the copy and
			// the whole vector is assigned back.
			vt = cam.localPosition;
			vt.x = tmp;
			cam.localPosition = vt;
		}
		if (drawPropLine("上下偏移", ref oy, 0, 0) && float.TryParse(oy, out tmp))
		{
			vt = cam.localPosition;
			vt.y = tmp;
			cam.localPosition = vt;
		}

		if (drawPropLine("前后偏移", ref oz, 0, 0) && float.TryParse(oz, out tmp))
		{
			vt = cam.localPosition;
			vt.z = tmp;
			cam.localPosition = vt;
		}
		GUILayout.EndHorizontal();

		drawBlurs(cc);

		drawLeans();

		drawCommands(cc);

		GUILayout.EndScrollView();
	}

	/// <summary>
	/// Each slider needs its own slot to keep its text between passes, so every slider here uses a
	/// distinct index.
	/// </summary>
	private string[] strTmp = new string[16];
	private void drawBlurs(CameraController cc)
	{
		ImageEffectRadialBlur reb = cc.GetComponentInChildren<ImageEffectRadialBlur>();
		if (null != reb)
		{
			Singleton<GlobalData>.Instance.GameSettings.isMotionBlurOn = GUILayout.Toggle(Singleton<GlobalData>.Instance.GameSettings.isMotionBlurOn, "Enable Motion Blur");
			drawSlider("SampleDist", 0f, 1.0f, ref reb.SampleDist, ref strTmp[0]);
			drawSlider("SampleStrength", 1f, 5.0f, ref reb.SampleStrength, ref strTmp[1]);
			// The int nScale goes through a float for the slider and is truncated back, so 12.9 is
			// stored as 12.
			float nscale = (float)reb.nScale;
			drawSlider("NScale", 1, 1000f, ref nscale, ref strTmp[2]);
			reb.nScale = (int)nscale;
		}
	}

	private void drawFOV(CameraController cc)
	{
		drawSlider("正常行驶景深增大时长", 0.05f, 2f, ref cc.FOVUpFactor, ref strTmp[4]);
		drawSlider("景深减小时长", 0.05f, 2f, ref cc.FOVDownFactor, ref strTmp[5]);
	}

	private void drawLeans()
	{
		// This recovers a positive magnitude from the stored left lean. A z of -10 reads back as
		// 350, and DeltaAngle(350, 0) gives 10.
		float rollAngle = Mathf.DeltaAngle(Mathf.Abs(RaceConfig.CamLeftLean.eulerAngles.z), 0);
		if (drawSlider("漂移镜头倾斜角", 0, 30, ref rollAngle, ref strTmp[6]))
		{
			// The left and right leans are kept mirror images of each other.
			RaceConfig.CamLeftLean = Quaternion.Euler(0, 0, -rollAngle);
			RaceConfig.CamRightLean = Quaternion.Euler(0, 0, rollAngle);
		}
		drawSlider("倾斜开始时间参数", 0.5f, 25f, ref RaceConfig.CamLeanStartFactor, ref strTmp[7]);
		drawSlider("倾斜回复时间参数", 0.5f, 25f, ref RaceConfig.CamLeanEndFactor, ref strTmp[8]);
	}

	private void drawCommands(CameraController cc)
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("PreNavigate"))
		{
			preNav();
		}
		if (GUILayout.Button("PostNavigation"))
		{
			postNav();
		}
		if (GUILayout.Button("StopNavigate"))
		{
			stopNav();
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("X Shake"))
		{
			cc.ShakeCamera(CameraController.ShakeType.X, .25f);
		}
		if (GUILayout.Button("Y Shake"))
		{
			cc.ShakeCamera(CameraController.ShakeType.Y, .25f);
		}
		if (GUILayout.Button("X&Y Shake"))
		{
			cc.ShakeCamera(CameraController.ShakeType.Both, .25f);
		}
		if (GUILayout.Button("Random Shake"))
		{
			cc.ShakeCamera(CameraController.ShakeType.Random, .25f);
		}
		GUILayout.EndHorizontal();
	}

	private void postNav()
	{
		// SelfCar must be set before the manager calls, since they run on the manager's current
		// game data.
		buildManager();
		manager.GameData.SelfCar = car;

		manager.EndClamp(car);

		manager.PostCameraNavigate();
	}

	private void preNav()
	{
		buildManager();
		manager.GameData.SelfCar = car;
		manager.PreCameraNavigation();
	}

	/// <summary>
	/// This undoes navigation. The car gets its physics back, a USER car loses its
	/// CharacterController, the camera is re-initialised on the car and re-enabled, and any iTween
	/// on the camera object is halted.
	/// </summary>
	private void stopNav()
	{
		buildManager();
		manager.StopPostNavigation();

		CarView _car = manager.GameData.SelfCar;
		if (_car != null && _car.GetComponent<Rigidbody>() != null)
		{
			_car.GetComponent<Rigidbody>().isKinematic = false;
			if (_car.CarPlayerType == PlayerType.USER)
			{
				Component.Destroy(_car.GetComponent<CharacterController>());
			}
			CameraController.Current.Init(_car, _car.carState);
		}

		CameraController.Current.enabled = true;

		GameObject target = CameraController.Current.gameObject;
		iTween.Stop(target);
	}

	/// <summary>
	/// The manager is created on first use and reused after that, so every command acts on the same
	/// instance and its loader.
	/// </summary>
	protected void buildManager()
	{
		if (manager == null)
		{
			manager = new CarRaceLogic.SpeedRaceManager();
			manager.Init(view);
			manager.loader = speedRaceLoader;
		}
	}
}
