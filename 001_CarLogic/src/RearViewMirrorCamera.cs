/*
 * Sets up a rear-view mirror camera. Init attaches it under a car's transform and makes sure a
 * Camera component exists, and Update reapplies the position and rotation offsets every frame.
 */
using CarLogic;
using UnityEngine;

/// <summary>
/// 后视镜相机，显示车辆后方的画面
/// </summary>
public class RearViewMirrorCamera : MonoBehaviour {
	
	private Camera _camera;
	
	/// <summary>
	/// 跟随目标 - 后视镜应该跟随车辆本体
	/// </summary>
	public Transform	FollowTarget;
	
	/// <summary>
	/// 观察位置偏移
	/// </summary>
	public Vector3		PositionOffset = Vector3.zero;
	
	/// <summary>
	/// 相机旋转偏移
	/// </summary>
	public Vector3		RotationOffset = Vector3.zero;

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init(CarState state)
	{
        // With a null state, FollowTarget stays unset and Update logs an error every frame.
        if (state != null)
        {
            FollowTarget = state.transform;
            this.transform.parent = FollowTarget;
			this.transform.localPosition = PositionOffset;
        }

		// An existing Camera is reused; one is added only when none is present.
		_camera = this.gameObject.GetComponent<Camera>();
		if (null == _camera)
		{
			_camera = this.gameObject.AddComponent<Camera>();
		}
	}
	
	void Update () {
		if(null == FollowTarget)
		{
			D.LogError("RearViewMirrorCamera: FollowTarget is null!");
			return;
		}
		
		// 更新位置
		this.transform.localPosition = PositionOffset;
		
		// 更新旋转
		this.transform.localRotation = Quaternion.Euler(RotationOffset);
	}
}
