/*
 * Drives a 3D parking scene of eight carport slots, showing one player's lot at a time. OnInit
 * binds named scene objects. SetCarport, UpdateCarport and RefreshCarport copy that player's
 * carport list from GrabParkingDataManager into UI3DParkingNode instances, and set each slot's ad
 * sign and lock marker. A horizontal drag starts a camera swing between the left and right
 * anchors, which Update advances along an arc every frame. A tap raycasts into the scene and opens
 * the hit node's UI. The static Current points at the live instance between OnInit and OnRelease.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI3DParking : UIBehaviour
{
	private const int CARPORT_SUM = 8;	// 车位数

	/// <summary>
	/// Set in OnInit and cleared in OnRelease. Nodes read it to check that the scene is still open
	/// and to learn whose lot is shown.
	/// </summary>
	private static UI3DParking _current = null;
	public static UI3DParking Current
	{
		get
		{
			return _current;
		}
	}

	private Camera _camera;	// 相机
	private Transform _AnchorCamera;	// 相机挂点

	Transform _posLeft, _posCenter, _posRight;	// 相机位置
	
	TweenPosition _tweenPosCam;	// Tween

	LightMapSetting _lightMapSetting;	// 光效设定

	List<UI3DParkingNode> _listNode;	// 车位面片列表
	List<Transform> _listTransformAd;	// 广告
	List<Transform> _listTransformLocked;	// GrabLocked

	private int _playerId = 0;	// 当前显示的玩家ID
	public int PlayerId
	{
		get
		{
			return _playerId;
		}
	}

	/// <summary>
	/// True while the camera rests at the left anchor. It is flipped when a swing finishes.
	/// </summary>
	private bool _isLeft = true;	// 是否左边

	private UI3DParkingTweenMode _tweenMode;	// Tween模式
	/// <summary>
	/// Progress of the current swing, read each frame from the tween object's x position. A value
	/// of 1 or more ends the swing.
	/// </summary>
	private float _tweenDelta;	// Tween进度

	// 修改相机FOV
	private void SetFieldOfViewByAspect()
	{
		float aspect169 = 1.7777778f;
		float aspect16 = 1.6f;
		
		float aspect1510 = 1.5f;
		float aspect43 = 1.3333334f;

		float aspect1250 = 1.25f;
		
		float w = UnityEngine.Screen.width;
		float h = UnityEngine.Screen.height;
		
		// Wider screens get a narrower vertical FOV, and aspects below 1.25 keep the default of
		// 55. An aspect of 1.4 falls through the checks to 1.3333334, which gives 52.
		float aspect = w / h;
		int FOV = 55;
		
		if (aspect >= aspect169) FOV = 40;
		else if (aspect >= aspect16) FOV = 43;
		else if (aspect >= aspect1510) FOV = 45;
		else if (aspect >= aspect43) FOV = 52;
		else if (aspect >= aspect1250) FOV = 55;
		
		this._camera.fieldOfView = FOV;
	}

	public void ResetLightMap()
	{
		this._lightMapSetting.enabled = true;
	}

	public override void OnInit()
	{
		// Published first, so Current is non-null from the start of initialisation.
		_current = this;

		base.OnInit();

		_camera = FindName<Camera>("Camera");
		_AnchorCamera = FindName<Transform>("AnchorCamera");
		
		_posLeft = FindName<Transform>("PosLeft");
		_posCenter = FindName<Transform>("PosCenter");
		_posRight = FindName<Transform>("PosRight");
		
		_tweenPosCam = FindName<TweenPosition>("TweenPosCam");
		
		_lightMapSetting = FindName<LightMapSetting>("chewei_00");
		
		SetFieldOfViewByAspect();
		
		// List index i is the slot position. The scene object name comes from the carport id that
		// GrabParkingCommon maps to that position, and each node is told its position for its own
		// requests.
		_listNode = new List<UI3DParkingNode>(CARPORT_SUM);
		for (int i = 0; i < CARPORT_SUM; i++)
		{
			_listNode.Add(FindName<UI3DParkingNode>("Carport" + GrabParkingCommon.getCarportIdByPos(i)));
			_listNode[i].Pos = i;
		}

		// Ad signs and lock markers are children of the first carport's prop object and use the
		// same position-to-id mapping, so all three lists share the position index.
		Transform firstCarport = FindName<Transform>("chewei_00");
		Transform carportProps = firstCarport.FindChild("prop");
		_listTransformAd = new List<Transform>();
		_listTransformLocked = new List<Transform>();
		for (int i = 0; i < CARPORT_SUM; i++)
		{
			_listTransformAd.Add(carportProps.FindChild("chewei_zhaopai0" + GrabParkingCommon.getCarportIdByPos(i)));
		}
		for (int i = 0; i < CARPORT_SUM; i++)
		{
			_listTransformLocked.Add(carportProps.FindChild("chewei_00_tcp0" + GrabParkingCommon.getCarportIdByPos(i)));
		}
	}

	public override void OnRelease()
	{
		_current = null;

		base.OnRelease();
	}

	// 更新指定玩家指定位置的车位信息
	public void UpdateCarport(int playerId, int pos)
	{
		// Ignored for any player other than the one shown.
		if (this._playerId != playerId)
			return;

		// pos must be a valid index in both the node list and the player's carport list, because
		// l[pos] is read without a bounds check.
		List<GPDataCarport> l = GrabParkingDataManager.Instance.GetCarportList(playerId);
		_listNode[pos].Info = l[pos];
		// The ad sign shows only when the carport has a card (cardId > 0). The lock marker shows
		// when the slot has no data or is still locked.
		_listTransformAd[pos].gameObject.SetActive((_listNode[pos].Info != null && _listNode[pos].Info.cardId > 0));
		_listTransformLocked[pos].gameObject.SetActive(_listNode[pos].Info == null || (!_listNode[pos].Info.unlocked));
	}

	public void SetCarport(int playerId)
	{
		// Switching players snaps the camera to the left anchor and stops any swing, because
		// updateTween never advances None mode.
		if (this._playerId != playerId)
			playTween(UI3DParkingTweenMode.None);	// 不同玩家停车场，重置位置

		_playerId = playerId;

		List<GPDataCarport> l = GrabParkingDataManager.Instance.GetCarportList(_playerId);

		// Positions beyond the list length are set to null. This shows the lock marker and makes
		// the node remove its car.
		for (int i = 0; i < CARPORT_SUM; i++)
		{
			if (i < l.Count)
			{
				_listNode[i].Info = l[i];
			}
			else
			{
				_listNode[i].Info = null;
			}

			_listTransformAd[i].gameObject.SetActive((_listNode[i].Info != null && _listNode[i].Info.cardId > 0));
			_listTransformLocked[i].gameObject.SetActive(_listNode[i].Info == null || (!_listNode[i].Info.unlocked));
		}
	}

	// 刷新指定玩家的车位（广告、领取收益）
	public void RefreshCarport(int playerId)
	{
		if (this._playerId != playerId)
			return;

		SetCarport(playerId);
	}

	/// <summary>
	/// ToRight and None start from the left anchor, and ToLeft starts from the right one. The tween
	/// is restarted so its x runs from the beginning again, and updateTween uses that x as
	/// progress.
	/// </summary>
	void playTween(UI3DParkingTweenMode tweenMode)
	{
		if (tweenMode == UI3DParkingTweenMode.ToRight || tweenMode == UI3DParkingTweenMode.None)
		{
			_AnchorCamera.position = _posLeft.localPosition;
			_AnchorCamera.rotation = _posLeft.localRotation;
			_isLeft = true;
		}
		else if (tweenMode == UI3DParkingTweenMode.ToLeft)
		{
			_AnchorCamera.position = _posRight.localPosition;
			_AnchorCamera.rotation = _posRight.localRotation;
			_isLeft = false;
		}

		_tweenPosCam.ResetToBeginning();
		_tweenPosCam.PlayForward();
		_tweenMode = tweenMode;
		_tweenDelta = 0f;
	}

	// 强制更新相机位置
	void updateTween()
	{
		if (_tweenMode== UI3DParkingTweenMode.None)
			return;

		if (_tweenMode != UI3DParkingTweenMode.None)
			_tweenDelta = _tweenPosCam.transform.localPosition.x;

		Transform begin = null, end = null;
		if (_tweenMode == UI3DParkingTweenMode.ToRight)
		{
			begin = _posLeft;
			end = _posRight;
		}
		else
		{
			begin = _posRight;
			end = _posLeft;
		}

		if (begin && end)
		{
			// Once progress reaches 1, the camera snaps to the end anchor, the swing stops and the
			// side flips.
			if (_tweenDelta >= 1f)
			{
				_AnchorCamera.position = end.localPosition;
				_AnchorCamera.rotation = end.localRotation;
				_tweenMode = UI3DParkingTweenMode.None;
				_isLeft = !_isLeft;
			}
			else
			{
				// The camera moves on a circle around the origin in the x-z plane. The squared
				// radius comes from the start anchor, x is lerped between the two anchors, and z
				// is solved on the negative side. With a start at (-3, y, -4) the squared radius
				// is 25; at progress 0.5 toward x = 3, x is 0 and z is -5.
				float distance = begin.localPosition.x * begin.localPosition.x + begin.localPosition.z * begin.localPosition.z;
				float x = Mathf.Lerp(begin.localPosition.x, end.localPosition.x, _tweenDelta);
				float z = -1f * Mathf.Sqrt(distance - x * x);
				_AnchorCamera.position = new Vector3(x, begin.localPosition.y, z);
				_AnchorCamera.rotation = Quaternion.Lerp(begin.localRotation, end.localRotation, _tweenDelta);
			}
		}
	}

	// 检查拖动动作
	public void CheckTouchDrag(Vector2 vec)
	{
		// 变换中
		if (_tweenMode != UI3DParkingTweenMode.None)
			return;

		// 车位数量不超过2排
		if (GrabParkingDataManager.Instance.GetCarportList(_playerId).Count <= 4)
			return;

		// From the left side, only a leftward drag (negative x) swings right. From the right side,
		// only a rightward drag swings back. Other directions do nothing.
		if (_isLeft)
		{
			if (vec.x < 0f)
			{
				playTween(UI3DParkingTweenMode.ToRight);
			}
		}
		else
		{
			if (vec.x > 0f)
			{
				playTween(UI3DParkingTweenMode.ToLeft);
			}
		}
	}

	// 检查点击动作
	public void CheckTouch()
	{
		// 变换中
		if (_tweenMode != UI3DParkingTweenMode.None)
			return;

		Vector3 inputPos = Vector3.zero;
		// On Android and iOS the first touch is used, so a touch must exist when this runs. On
		// other platforms the mouse position is used.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			inputPos = Input.GetTouch(0).position;
		else
			inputPos = Input.mousePosition;

		Ray ray = _camera.ScreenPointToRay(inputPos);

		RaycastHit hit;
		hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit))
		{
			D.Log(hit.collider.gameObject.name);
			// The collider may sit on a child of the carport object, so the node is looked up
			// through the parent chain.
			UI3DParkingNode node = hit.collider.gameObject.GetComponentInParent<UI3DParkingNode>();
			if (node != null)
				node.ShowUI();
		}
	}

	void Update()
	{
		updateTween();
	}

	// 根据位置索引显示UI
	public void ShowUI(int index)
	{
		// index is a slot position, not a carport id. Out-of-range values are ignored.
		if (index < 0 || index >= _listNode.Count) 
			return;

		UI3DParkingNode node = _listNode[index];
		if (node != null)
			node.ShowUI();
	}
}
