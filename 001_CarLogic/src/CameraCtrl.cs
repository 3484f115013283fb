/*
 * Moves a camera over the ground from finger gestures and, when asked, eases it after a player
 * transform. A drag shifts the camera sideways relative to its yaw, but only while it stays within
 * a radius of a reference point. Past that radius the drag is turned into zoom, and pinches also
 * change the field of view inside a soft clamp band. Following runs in FixedUpdate while
 * isFollowing is set; finger down clears it, and finger up restores it only after a tap with
 * shouldFollowPlayer set. MoveCameraWhenTargetStop ends following with a short tween, and walls
 * under tranRefPoints are refreshed during movement or hidden on entering edit state.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 公会荒野相机控制脚本.
/// </summary>
public class CameraCtrl : MonoBehaviour {
	#region 变量

	public Transform tranRefPoints;
	public Transform tranPlayer;
	public Camera ShowCamera;

	/// <summary>
	/// Fraction of the remaining gap the camera covers per follow step. It is reset to 0.04 on
	/// finger down and can later creep toward 1 in MoveCameraFollowTarget.
	/// </summary>
	float cameraFollowLerpFactor;
	/// <summary>
	/// Set by a drag and cleared on finger down and up, so a release that ends a drag does not
	/// resume following.
	/// </summary>
	bool isFollowFinger;
	bool isFollowing;
	public bool shouldFollowPlayer;
	bool _isEditState;
	/// <summary>
	/// Handle of the stop tween. It is stopped on finger up and nulled by the tween's own callback
	/// when it finishes.
	/// </summary>
	Coroutine coroutineOfCameraPosLerp;

	public Vector3 ViewCenterRelative = Vector3.zero;

	[Header("相机Y轴旋转角度范围")]
	public Vector2 AngleRange = new Vector2(0f, 70f);

	public float speedFactor = 0.5f;

	[Header("调试用：相机相对参考点的距离超过限制时是否改变相机广口")]
	public bool isChangeFieldOfView = true;

	[Header("调试用：相机广角范围")]
	public Vector2 FieldOfViewRange = new Vector2(10f, 30f);

	[Header("调试用：相机相广口回弹的偏差值")]
	public float springBackViewField = 0.5f;

	[Header("调试用：相机Y轴高度")]
	public float posYOfCamera = 3f;

	[Header("调试用：是否输出相机相对参考点的距离")]
	public bool isLogCameraDisToRelativePoint = true;

	[Header("调试用：相机距离参考点的最大距离")]
	public float maxDisToRelativePos = 11f;

	[Header("调试用：相机移动时用以计算距离的参考点")]
	public Vector3 CameraPosRelative = new Vector3(-4f, 0f, 4f);

	[Header("调试用：相机移动速度系数")]
	public float moveFactor = 10f;

	[Header("调试用：是否输出相机相对玩家的距离")]
	public bool isLogCameraDisToPlayer = true;

	[Header("调试用：相机相对玩家的最远距离")]
	public float maxDisToPlayer = 8f;

	[Header("调试用：相机相对玩家的最小距离")]
	public float minDisToPlayer = 6f;

	[Header("调试用：相机相对玩家的距离")]
	public float norDisToPlayer = 6f;

	/// <summary>
	/// Target and start of the latest follow step; MoveCameraWhenTargetStop reuses them as the
	/// tween's endpoints.
	/// </summary>
	Vector3 newCameraPos = Vector3.zero;
	Vector3 oldCameraPos = Vector3.zero;

	/// <summary>
	/// 是否处于编辑状态，进入编辑状态时隐藏所有墙体.
	/// </summary>
	public bool isEditState
	{
		get{ return _isEditState; }
		set{
			_isEditState = value;
			if(value)
			{
				// The true argument includes inactive children, so walls that are already hidden
				// are found too.
				WallShowCtrl[] walls = tranRefPoints.GetComponentsInChildren<WallShowCtrl>(true);
				if(walls != null)
				{
					foreach(WallShowCtrl wall in walls)
					{
						wall.tranWall.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	#endregion

	#region 生命周期

	void Start () {
	}

	void OnDestory() {
	}

	/// <summary>
	/// Walls are refreshed only while the camera may be moving, and not in edit state, where they
	/// stay hidden.
	/// </summary>
	void Update () {
		if(!isEditState)
		{
			if(isFollowing || isFollowFinger)
			{
				UpdateWallActive();
			}
		}
	}

	/// <summary>
	/// Follow stepping runs per physics step, so the lerp factor applies per fixed step rather than
	/// per rendered frame.
	/// </summary>
	void FixedUpdate () {
		if(isFollowing)
		{
			MoveCameraFollowTarget();
		}
	}

	#endregion

	/// <summary>
	/// 刷新墙体的显示.
	/// </summary>
	public void UpdateWallActive()
	{
		WallShowCtrl[] walls = tranRefPoints.GetComponentsInChildren<WallShowCtrl>(true);
		if(walls != null)
		{
			foreach(WallShowCtrl wall in walls)
			{
				wall.UpdateWallVisible();
			}
		}
	}

	#region 手势事件

	public void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		// Any touch halts following and restarts the lerp factor at its slow initial value.
		isFollowFinger = false;
		isFollowing = false;
		shouldFollowPlayer = false;
		cameraFollowLerpFactor = 0.04f;
	}

	public void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// Cancels a running stop tween so it does not keep writing the camera position while the
		// user takes over.
		if(coroutineOfCameraPosLerp != null)
		{
			StopCoroutine(coroutineOfCameraPosLerp);
		}
		// Following resumes only after a tap, and only if some caller set shouldFollowPlayer after
		// the finger went down.
		if(!isFollowFinger && shouldFollowPlayer)
		{
			isFollowing = true;
		}
		isFollowFinger = false;
	}

	public void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		isFollowFinger = true;
		MoveByDirection(delta);
	}

	public void OnFingerPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		HandleCameraFieldOfView(delta);
		if(!isFollowing && !isFollowFinger && !isEditState)
		{
			UpdateWallActive();
		}
	}

	#endregion

	#region 相机移动

	/// <summary>
	/// 按手指拖动的方向移动相机.
	/// </summary>
	/// <param name="delta">Delta.</param>
	void MoveByDirection(Vector2 delta)
	{
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		// Screen delta is normalised by screen size. For example, a 100 px drag on a 1000 px wide
		// screen with moveFactor 10 gives moveX = 1 world unit.
		float moveX = delta.x / screenWidth * moveFactor;
		float moveY = delta.y / screenHeight * moveFactor;
		Vector3 euler = ShowCamera.transform.eulerAngles;
		Vector3 pos = ShowCamera.transform.position;

		// These project the drag onto the ground using camera yaw. At yaw 0: forwardX = moveY,
		// forwardZ = 0, sideX = 0 and sideZ = -moveX. A vertical drag therefore moves along +X and
		// a horizontal drag along -Z.
		float forwardX = -Mathf.Cos((180f - euler.y) * Mathf.Deg2Rad) * moveY;
		float forwardZ = Mathf.Sin((180f - euler.y) * Mathf.Deg2Rad) * moveY;
		float sideX = Mathf.Cos((euler.y - 90f) * Mathf.Deg2Rad) * moveX;
		float sideZ = Mathf.Sin((euler.y - 90f) * Mathf.Deg2Rad) * moveX;

		pos.x += forwardX;
		pos.z += forwardZ;
		pos.x += sideX;
		pos.z += sideZ;
		// Y is zeroed so the distance to CameraPosRelative is measured on the ground plane; the
		// real height is restored before the move is applied.
		pos.y = 0f;

		float disToCenter = Vector3.Distance(pos, CameraPosRelative);
		if(isLogCameraDisToRelativePoint)
		{
			D.Log("disToCenter: " + disToCenter);
		}
		// Inside the radius the camera moves; otherwise its position is unchanged and the vertical
		// drag component may become zoom instead.
		if(disToCenter < maxDisToRelativePos)
		{
			pos.y = ShowCamera.transform.position.y;
			ShowCamera.transform.position = pos;
		}
		else if(isChangeFieldOfView)
		{
			HandleCameraFieldOfView(-moveY * moveFactor * 4f);
		}
	}

	/// <summary>
	/// 调整相机广角.
	/// </summary>
	/// <param name="delta">Delta.</param>
	void HandleCameraFieldOfView(float delta)
	{
		int screenWidth = Screen.width;
		// Pinch delta is scaled by screen width and by the size of the range. With range 10–30,
		// width 1000 and delta 50, the field of view drops by 50*2/1000*20 = 2.
		float fieldOfView = ShowCamera.fieldOfView - delta * 2f / screenWidth * (FieldOfViewRange.y - FieldOfViewRange.x);
		// The clamp is soft. Values within springBackViewField beyond a limit are kept, and
		// further values snap to the limit. With range 10–30 and a margin of 0.5, 9.7 is kept and
		// 9.4 becomes 10.
		if(fieldOfView < FieldOfViewRange.x - springBackViewField)
		{
			fieldOfView = FieldOfViewRange.x;
		}
		else if(fieldOfView > FieldOfViewRange.y + springBackViewField)
		{
			fieldOfView = FieldOfViewRange.y;
		}
		ShowCamera.fieldOfView = fieldOfView;
	}

	void SetCameraPos(Vector2 delta)
	{
		Vector3 pos = ShowCamera.transform.position;
		pos.x = pos.x + delta.x;
		pos.y = pos.y + delta.y;
		ShowCamera.transform.position = pos;
	}

	/// <summary>
	/// 相机跟随玩家.
	/// </summary>
	void MoveCameraFollowTarget()
	{
		Vector3 playerPos = tranPlayer.position;
		Vector3 cameraPos = ShowCamera.transform.position;
		float angleY = ShowCamera.transform.eulerAngles.y;
		// The target sits norDisToPlayer away toward -X and +Z. The absolute cos and sin keep it
		// in that quadrant for any yaw; at yaw 0 it is player.x - 6 with z unchanged. Camera
		// height is kept.
		float targetX = playerPos.x - Mathf.Abs(Mathf.Cos(angleY * Mathf.Deg2Rad)) * norDisToPlayer;
		float targetZ = playerPos.z + Mathf.Abs(Mathf.Sin(angleY * Mathf.Deg2Rad)) * norDisToPlayer;
		newCameraPos = new Vector3(targetX, cameraPos.y, targetZ);
		oldCameraPos = cameraPos;
		if(isLogCameraDisToPlayer)
		{
			float disToPlayer = Vector3.Distance(playerPos, cameraPos);
			D.LogWarning("disToPlayer: " + disToPlayer);
		}

		// Ratio is the smaller horizontal gap over the larger one: near 1 when the player is
		// diagonal to the camera, near 0 when nearly aligned with one axis.
		float ratio = 0f;
		float disX = Mathf.Abs(playerPos.x - oldCameraPos.x);
		float disZ = Mathf.Abs(playerPos.z - oldCameraPos.z);
		if(disX < disZ)
		{
			ratio = disX / disZ;
		}
		else
		{
			ratio = disZ / disX;
		}
		// While the factor is still exactly 0.04 and the offset is mostly along one axis, it stays
		// 0.04. Once a diagonal offset occurs, it grows by 0.1% of its gap to 1 each step, and it
		// keeps growing on later steps because it no longer equals 0.04.
		if(ratio < 0.7f && cameraFollowLerpFactor == 0.04f)
		{
			cameraFollowLerpFactor = 0.04f;
		}
		else
		{
			cameraFollowLerpFactor = Mathf.Lerp(cameraFollowLerpFactor, 1f, 0.001f);
		}
		ShowCamera.transform.position = Vector3.Lerp(oldCameraPos, newCameraPos, cameraFollowLerpFactor);
	}

	/// <summary>
	/// Linear tween over time seconds. Vector3.Lerp clamps its t argument, so the last step lands
	/// on endPos even when dur overshoots time; the callback runs after the loop.
	/// </summary>
	IEnumerator MoveObject(Transform tran, Vector3 startPos, Vector3 endPos, float time, Action callback)
	{
		float dur = 0f;
		while(dur <= time)
		{
			dur += Time.deltaTime;
			tran.position = Vector3.Lerp(startPos, endPos, dur / time);
			yield return null;
		}
		callback();
	}

	/// <summary>
	/// 目标停止时把相机移动到目标位置.
	/// </summary>
	public void MoveCameraWhenTargetStop()
	{
		// Following is switched off first so FixedUpdate does not overwrite the tween. The tween
		// starts from the last follow step's start, not necessarily the current position.
		isFollowing = false;
		coroutineOfCameraPosLerp = StartCoroutine(MoveObject(ShowCamera.transform, oldCameraPos, newCameraPos, 0.5f, delegate() {
			coroutineOfCameraPosLerp = null;
		}));
	}

	#endregion
}
