/*
 * Moves a Transform, by default the object's own, from one pose to another over time along a path
 * around the world origin. The distance from the origin and two angles are interpolated
 * separately, and the view turns toward an interpolated focus point. CameraUtils.SlerpMove
 * attaches a mover to a camera or reuses one, resets its clock and starts it. Update then adds the
 * elapsed time each frame and calls SetRatio until the ratio reaches 1. MoverParams carries the
 * start and end pose, the duration and the choice of clock that these steps share.
 */
using UnityEngine;

public class MoverParams
{
	public Vector3 StartPos = Vector3.zero;
	public Vector3 EndPos = Vector3.zero;
	public Quaternion StartRot = Quaternion.identity;
	public Quaternion EndRot = Quaternion.identity;
	/// <summary>
	/// Length of the whole move in seconds. Values below 0.0001 make the mover jump straight to the
	/// end.
	/// </summary>
	public float TotalTime = 1.0f;
	/// <summary>
	/// When true, time is measured with realtimeSinceStartup, so the move ignores Time.timeScale.
	/// </summary>
	public bool IgnoreTimeScale = true;
}

public class SlerpMoverParams : MoverParams
{
	
}

public class CameraSlerpMover : MonoBehaviour, ITransformMover
{
	public Transform Target;
	
	protected float _pastTime = 0.0f;
	protected float _lastUpdateTime = 0.0f;
	protected SlerpMoverParams _param = null;
	protected bool _isPlaying = false;
	
	protected Vector3 _startViewFocus = Vector3.zero;
	protected Vector3 _endViewFocus = Vector3.zero;
	
	protected Vector2 _startAngle = Vector2.zero;
	protected Vector2 _endAngle = Vector2.zero;
	
	protected float _startLength = 0.0f;
	protected float _endLength = 0.0f;
	
	public bool IsPlaying { get { return this._isPlaying; } }
	
	public void Awake()
	{
		this.Target = this.transform;
	}
	
	/// <summary>
	/// Play does not clear _pastTime, so after Pause it resumes where it stopped. SlerpMove calls
	/// Reset first so that the move starts from zero. param must be a SlerpMoverParams because it
	/// is cast with as.
	/// </summary>
	public void Play(MoverParams param)
	{
		this._param = param as SlerpMoverParams;
		this._isPlaying = true;
		
		if (this._param.IgnoreTimeScale)
			this._lastUpdateTime = Time.realtimeSinceStartup;
		else
			this._lastUpdateTime = Time.time;
		
		// Convert start and end position to xyz and angle
		_startAngle = Utils.GetVectorXYAngle( this._param.StartPos );
		_endAngle = Utils.GetVectorXYAngle( this._param.EndPos );
		
		// Wraps the end azimuth so the sweep takes the shorter way round. Start 0.1 and end 6.0
		// differ by 5.9, which is more than π, so the end becomes 6.0 − 2π ≈ −0.283 and the move
		// turns 0.383 rad the other way.
		float dif = this._endAngle.x - this._startAngle.x;
		if (dif > Mathf.PI)
			this._endAngle.x -= Mathf.PI * 2;
		else if (dif < -Mathf.PI)
			this._endAngle.x += Mathf.PI * 2;
		
		_startLength = Vector3.Magnitude(this._param.StartPos);
		_endLength = Vector3.Magnitude(this._param.EndPos);
		
		// The focus point lies ahead of the position along the rotation's forward axis. Its
		// distance from the position equals the position's distance from the origin.
		_startViewFocus = this._param.StartRot * Vector3.forward * this._param.StartPos.magnitude + this._param.StartPos;
		_endViewFocus = this._param.EndRot * Vector3.forward * this._param.EndPos.magnitude + this._param.EndPos;

	}
	
	public void Pause()
	{
		this._isPlaying = false;
	}
	
	public void Reset()
	{
		this._pastTime = 0.0f;
		this._lastUpdateTime = 0.0f;
	}
	
	public void Stop()
	{
		this.Reset();
		this._isPlaying = false;
	}
	
	public void Update()
	{
		if (this.Target == null || this._param == null)
			return;

		if (this._isPlaying)
		{
			float now;
			if (this._param.IgnoreTimeScale)
				now = Time.realtimeSinceStartup;
			else
				now = Time.time;
			
			// Elapsed time grows by the gap since the last frame, measured on the clock that
			// IgnoreTimeScale selects.
			this._pastTime += now - this._lastUpdateTime;
			
			if (this._param.TotalTime < 0.0001f)
			{
				this.SetRatio(1.0f);
				this._isPlaying = false;
			}
			else
			{
				// With TotalTime 2 and 0.5 s elapsed, the ratio is 0.25. Once the ratio reaches 1
				// it is held there, the final pose is applied, and playing stops.
				float ratio = this._pastTime / this._param.TotalTime;
				if (ratio >= 1.0f)
				{
					ratio = 1.0f;
					this._isPlaying = false;
				}
				this.SetRatio(ratio);
			}
			
			this._lastUpdateTime = now;
		}
	}
	
	/// <summary>
	/// Jumps to the given elapsed time and applies that pose at once, without changing whether the
	/// mover is playing.
	/// </summary>
	public void SetTime(float time)
	{
		this._pastTime = time;
		if (this._param != null && this.Target != null)
		{
			if (this._param.TotalTime < 0.0001f)
				this.SetRatio(1.0f);
			else
				this.SetRatio(this._pastTime / this._param.TotalTime);
		}
	}
	
	/// <summary>
	/// Set to a ratio (of going form start position to end position)
	/// </summary>
	/// <param name="ratio"></param>
	protected void SetRatio (float ratio) 
	{
		ratio = Mathf.Clamp01(ratio);
		
			float length = Mathf.Lerp(_startLength, _endLength, ratio);
			
			Vector2 angle = Vector2.Lerp(_startAngle, _endAngle, ratio);
			
				Vector3 viewFocus = Vector3.Lerp(_startViewFocus, _endViewFocus, ratio);
			
			// Spherical coordinates: angle.x turns around the Y axis in the XZ plane, and angle.y
			// is measured down from +Y. So angle.y = 0 points straight up and angle.y = π/2 lies
			// in the XZ plane.
			Vector3 dir = Vector3.zero;
			dir.x = Mathf.Sin(angle.y) * Mathf.Cos(angle.x);
			dir.y = Mathf.Cos(angle.y);
			dir.z = Mathf.Sin(angle.x) * Mathf.Sin(angle.y);
			
			this.Target.position = dir * length;
			this.Target.rotation = Quaternion.LookRotation(viewFocus - this.Target.position);
	}
}


public static class CameraUtils
{
	/// <summary>
	/// Reuses a CameraSlerpMover already on the camera or adds one. Reset runs before Play so that
	/// each call starts from the beginning, and the returned interface can pause or stop the move.
	/// </summary>
	public static ITransformMover SlerpMove (Camera cam, SlerpMoverParams param)
	{
		CameraSlerpMover slerpMover = cam.GetComponent<CameraSlerpMover>();
		
		if (slerpMover == null)
			slerpMover = cam.gameObject.AddComponent<CameraSlerpMover>();
		
		slerpMover.Reset();
		slerpMover.Play(param);
		
		return slerpMover;
	}
}
