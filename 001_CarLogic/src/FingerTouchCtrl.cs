/*
 * Receives FingerGestures events, raycasts the touch point and routes each gesture either to
 * navigation and camera or to decoration editing. In edit state, a drag that began on the selected
 * decoration moves it; any other drag moves the camera for the rest of that touch. On finger up, a
 * decoration can be selected or the selection cleared, and the edit bar is shown or hidden through
 * delegates. A drag that arrives without an accepted finger down while isDrap is set places
 * newDecoration: its asset bundle loads asynchronously, then it gets nav-mesh obstacles, a
 * grid-snapped position and selection. The fields isFingerDown, isPickOldDec and
 * isMoveCameraInEditState carry state between the down, drag and up of one touch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

/// <summary>
/// 公会荒野默认手势控制脚本.
/// </summary>
public class FingerTouchCtrl : MonoBehaviour {
	#region 变量

	public NavigationCtrl navCtrl;
	public CameraCtrl cameraCtrl;
	public HomeDecorationViewCtrl currentHDViewCtrl;
	/// <summary>
	/// Object hit by the last accepted finger down, or the decoration just placed; finger up reads
	/// it to decide what was tapped.
	/// </summary>
	public GameObject ChosenObject = null;
	public GameObject decTemplate1;
	public GameObject decTemplate2;

	public bool isEditState = false;
	/// <summary>
	/// When true, a drag with no accepted finger down places newDecoration at the first road or
	/// wall point under the finger.
	/// </summary>
	public bool isDrap = false;
	/// <summary>
	/// Source data for the decoration placed by a drag. If it is null when placement runs, only an
	/// error is logged.
	/// </summary>
	public DecorationClass newDecoration = null;

	public GameObject ObstacleTemplate;
	public GameObject HouseModel;

	/// <summary>
	/// True between an accepted finger down and its finger up. Drag and up handlers check it, and
	/// placement also sets it so the ongoing drag is treated as a normal touch.
	/// </summary>
	bool isFingerDown = false;
	/// <summary>
	/// Whether the current touch started on the already selected decoration, so a drag moves that
	/// decoration.
	/// </summary>
	bool isPickOldDec = false;
	/// <summary>
	/// Once an edit-state drag goes to the camera, the rest of the touch stays with the camera and
	/// finger up only repositions the edit bar.
	/// </summary>
	bool isMoveCameraInEditState = false;

	/// <summary>
	/// 初始化底部装修条位置.
	/// </summary>
	Vector2 posOfEditBar = Vector2.zero;
	/// <summary>
	/// 显示底部装修条的委托.
	/// </summary>
	public Action<bool,Vector2> delegateOfShowEditBar = delegate(bool isShow,Vector2 screenPos){};

	/// <summary>
	/// 拖动底部装修条的委托.
	/// </summary>
	public Action<Vector2> delegateOfMoveEditBar = delegate(Vector2 screenPos){};

	/// <summary>
	/// 存储界面的page设置的委托.
	/// </summary>
	public Action<bool> delegateOfIsShowStorage = delegate(bool isShow){};
	#endregion

	#region 功能函数

	/// <summary>
	/// A layerMask of -1 hits every layer; any other value is a layer index turned into a mask (8
	/// gives 1&lt;&lt;8). Range is 100 units. The outputs are reset first, so a miss yields null,
	/// false and Vector3.zero.
	/// </summary>
	public GameObject PickObject(Vector2 screenPos, ref bool isLegalHit, ref Vector3 hitPos, int layerMask = -1)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hit;

		hitPos = Vector3.zero;
		isLegalHit = false;
		if (layerMask == -1)
		{
			if(Physics.Raycast(ray, out hit, 100))
			{
				isLegalHit = true;
				hitPos	   = hit.point;
				return hit.collider.gameObject;
			}
		}
		else if (Physics.Raycast(ray, out hit, 100, 1<<layerMask))
		{
			isLegalHit = true;
			hitPos	   = hit.point;
			return hit.collider.gameObject;
		}
		return null;
	}

	#endregion

	#region 生命周期

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}

	#endregion

	#region initialization

	// Use this for initialization
	void Start () {
        // Removing before adding keeps the handlers from being registered twice, since removing a
        // handler that is not registered from a C# event does nothing.
        RemoveFingerGesturesDelegate();
        AddFingerGesturesDelegate();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy()
	{
		RemoveFingerGesturesDelegate ();
	}
	#endregion

	#region 手势事件管理

	private void AddFingerGesturesDelegate()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		FingerGestures.OnFingerLongPress += OnFingerLongPress;
		FingerGestures.OnFingerDragMove += OnFingerDragMove;
		FingerGestures.OnPinchMove += OnFingerPinchMove;
	}

	private void RemoveFingerGesturesDelegate()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		FingerGestures.OnFingerLongPress -= OnFingerLongPress;
		FingerGestures.OnFingerDragMove -= OnFingerDragMove;
		FingerGestures.OnPinchMove -= OnFingerPinchMove;
	}

	#region finger action

	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		// Touches over UI are ignored, so isFingerDown stays false and this touch's drag and up go
		// through the not-down paths.
		if (FingerTool.Instance.IsTouchUI (fingerIndex, fingerPos)) {
			return;
		}

		bool isLegalHit = false;
		Vector3 hitPos = Vector3.zero;
		isPickOldDec = false;
		isMoveCameraInEditState = false;
		isFingerDown = true;
		ChosenObject = PickObject(fingerPos, ref isLegalHit, ref hitPos, -1);
		HomeDecorationViewCtrl hdViewCtrl = null;
		// The camera is notified in both modes so any follow stops on touch.
		cameraCtrl.OnFingerDown(fingerIndex, fingerPos);
		if(ChosenObject != null)
		{
			hdViewCtrl = ChosenObject.GetComponent<HomeDecorationViewCtrl>();
			if(hdViewCtrl != null)
			{
				hdViewCtrl.OnFingerDown(fingerIndex, fingerPos);
			}
		}
		if(isEditState)
		{
			//点中了正在被选择的家具
			if(currentHDViewCtrl != null && hdViewCtrl == currentHDViewCtrl)
			{
				// Only a hit whose view controller is the current selection counts as picking the
				// old decoration; other hits are resolved on finger up.
				isPickOldDec = true;
			}
		}
		else
		{
			// Navigation receives the raycast results before its own OnFingerDown so it can act on
			// them.
			navCtrl.isLegalHitPos = isLegalHit;
			navCtrl.vecHitPos = hitPos;
			navCtrl.hitHDViewCtrl = hdViewCtrl;
			navCtrl.OnFingerDown(fingerIndex, fingerPos);
			cameraCtrl.OnFingerDown(fingerIndex, fingerPos);
		}
		// The storage page and edit bar are hidden on every accepted touch; finger up may show the
		// bar again.
		delegateOfIsShowStorage (false);
		delegateOfShowEditBar(false, fingerPos);
	}

	private void OnFingerLongPress(int fingerIndex, Vector2 fingerPos)
	{
	}

	protected void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if(!isFingerDown)
		{
			if(isDrap)
			{
				// While the finger is still over UI nothing happens; placement occurs on the first
				// drag event that leaves it over road or wall.
				if (FingerTool.Instance.IsTouchUI (fingerIndex, fingerPos)) {
					return;
				}

				delegateOfIsShowStorage(false);
				// known position
				Vector3 vecPos = Vector3.zero;
				// Road and wall layer indices are combined into one mask, so a decoration can be
				// placed only where one of those is under the finger.
				int layerMask = (1 << HouseSysManager.Instance.layerMaskRoad | 1 << HouseSysManager.Instance.layerMaskWall);
				//放置的位置不符合条件不允许放置
				if(HouseSysManager.Instance.ScreenPosToWorldPos(fingerPos, out vecPos, layerMask))
				{
					// Any previous selection is cleared first, which destroys it if it was a new,
					// unplaced decoration.
					ResetDecorationEditState();
					isPickOldDec = false;
					delegateOfIsShowStorage(false);
					delegateOfShowEditBar(false, fingerPos);
					AddNewDecoration(fingerPos, vecPos);
					// Until the load callback runs, isPickOldDec is false, so edit-state drags
					// move the camera. The callback then resets the camera flag and sets
					// isPickOldDec, so later drags move the new decoration.
					isFingerDown = true;	// now the finger is down
				}
			}
			return;
		}
		if(isEditState == true)
		{
			if(isMoveCameraInEditState)
			{
				cameraCtrl.OnFingerDragMove(fingerIndex, fingerPos, delta);
			}
			else
			{
				//在Edit状态下先判断是手指进入画面时点中了家具还是摄像机还是地面（点中了家具将操作家具，点中摄像机或地面就操作摄像机）
				if(isPickOldDec)
				{
					// Reached only when finger down matched a non-null currentHDViewCtrl.
					currentHDViewCtrl.OnFingerDragMove(fingerIndex, fingerPos, delta);
				}
				else
				{
					// This locks the touch to the camera, so finger up will not treat the touch as
					// a decoration tap.
					isMoveCameraInEditState = true;
					cameraCtrl.OnFingerDragMove(fingerIndex, fingerPos, delta);
				}
			}
		}
		else
		{
			// Outside edit state, the camera and navigation both receive every drag.
			cameraCtrl.OnFingerDragMove(fingerIndex, fingerPos, delta);
			navCtrl.OnFingerDragMove(fingerIndex, fingerPos, delta);
		}
	}

	/// <summary>
	/// A decoration still new to the house is detached and destroyed; an existing one just leaves
	/// its chosen state. Either way the selection ends up null.
	/// </summary>
	public void ResetDecorationEditState()
	{
		if(currentHDViewCtrl != null)
		{
			if(currentHDViewCtrl.isNewToHouse)
			{
				currentHDViewCtrl.transform.parent = null;
				DestroyImmediate(currentHDViewCtrl.gameObject);
				currentHDViewCtrl = null;
			}
			else
			{
				currentHDViewCtrl.ExitChosenState();
				currentHDViewCtrl = null;
			}
		}
	}

	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// Ignores the release of touches whose finger down was dropped over UI.
		if(!isFingerDown)
			return;
		isFingerDown = false;
		if(isEditState)
		{
			if(isMoveCameraInEditState)
			{
				// After a camera drag the selection is kept, and the edit bar is moved to the
				// selection's new screen position because the view has shifted.
				cameraCtrl.OnFingerUp(fingerIndex, fingerPos, timeHeldDown);
				if(currentHDViewCtrl != null)
				{
					Vector2 posOfEdit = HouseSysManager.Instance.WorldPosToScreenPos(currentHDViewCtrl.transform.position);
					delegateOfShowEditBar(true, posOfEdit);
				}
			}
			else
			{
				//在Edit状态下点中了家具
				if(ChosenObject != null && ChosenObject.layer == HouseSysManager.Instance.layerMaskDecoration)
				{
					//将之前选择的家具状态重置
					if(!isPickOldDec && currentHDViewCtrl != null)
					{
						// Tapping a different decoration first releases the old one, destroying it
						// if it was never placed.
						ResetDecorationEditState();
					}
					currentHDViewCtrl = ChosenObject.GetComponent<HomeDecorationViewCtrl>();
					currentHDViewCtrl.OnFingerUp(fingerIndex, fingerPos, timeHeldDown, isEditState);
					Vector2 posOfEdit = HouseSysManager.Instance.WorldPosToScreenPos(currentHDViewCtrl.transform.position);
					delegateOfShowEditBar(true, posOfEdit);
				}
				//在Edit状态下点中地
				else
				{
					ResetDecorationEditState();
					delegateOfShowEditBar(false, fingerPos);
				}
			}
		}
		else
		{
			// Outside edit state, navigation and camera release first. currentHDViewCtrl is then
			// overwritten with the tapped object's controller, which may be null.
			navCtrl.OnFingerUp(fingerIndex, fingerPos, timeHeldDown);
			cameraCtrl.OnFingerUp(fingerIndex, fingerPos, timeHeldDown);
			if(ChosenObject)
			{
				currentHDViewCtrl = ChosenObject.GetComponent<HomeDecorationViewCtrl>();
				if(currentHDViewCtrl)
				{
					currentHDViewCtrl.OnFingerUp(fingerIndex, fingerPos, timeHeldDown, isEditState);
				}
			}
		}
	}

	private void OnFingerPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		cameraCtrl.OnFingerPinchMove(fingerPos1, fingerPos2, delta);
	}

	#endregion

	public void OnChangeHouseState(bool state)
	{
		// Keeps this class, the camera and navigation in the same mode; navigation is disabled
		// while editing.
		isEditState = state;
		cameraCtrl.isEditState = state;
		navCtrl.SetNavigationState (!isEditState);
	}

	public void OnRotationDecoration()
	{
		// Requires a current selection.
		currentHDViewCtrl.OnRotation ();
	}

	public void OnDropDecoration()
	{
		bool isSucess;
		// The selection and edit bar are cleared only when the drop succeeds; on failure the
		// decoration stays selected.
		currentHDViewCtrl.OnDropDecoration (out isSucess);
		if (isSucess) {
			currentHDViewCtrl = null;
			//取消显示底部编辑条
			delegateOfShowEditBar (false, Vector2.zero);
		}
	}

	/// <summary>
	/// Shows the grid line.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void OnShowGridLine(bool isShow)
	{
		// Toggles the child named "Line_001" of the house model.
		HouseModel.transform.Find ("Line_001").gameObject.SetActive (isShow);
	}

	#endregion

	#region 添加一个新的家具

	private string GetAssetBundleName(string id)
	{
		// Only these two ids map to bundles; any other id yields null.
		if(id == "111")
		{
			return "Furniture/ChaJiModel.assetbundle";
		}
		if(id == "222")
		{
			return "Furniture/ShaFaModel.assetbundle";
		}
		return null;
	}

	private void AddNewDecoration(Vector2 fingerPos, Vector3 vecPos)
	{
		// The needed values are copied from newDecoration before the async load, so the callback
		// works from a snapshot even if newDecoration changes meanwhile.
		if(newDecoration != null)
		{
			string assetBundleName = GetAssetBundleName(newDecoration.id);

			D.Log (newDecoration.id);
			int gridCountHeight = newDecoration.gridCountHeight;
			int gridCountWidth = newDecoration.gridCountWidth;
			float posY = newDecoration.posY;
			List<float> posXList = new List<float>();
			posXList.AddRange(newDecoration.obstaclePosX);
			float obstacleHeight = newDecoration.obstacleHeight;
			float obstacleRadio = newDecoration.obstacleRadio;
			isMoveCameraInEditState = false;
			AssetBundleLoader.AsyncLoadMainAsset<UnityEngine.Object>(assetBundleName, delegate(UnityEngine.Object obj, object userData) {
				// Runs when the bundle has loaded, possibly several frames after the drag started.
				isMoveCameraInEditState = false;
				GameObject decorationItem = Instantiate(obj) as GameObject;
				currentHDViewCtrl = decorationItem.GetComponent<HomeDecorationViewCtrl>();
				currentHDViewCtrl.gridCountHeight = gridCountHeight;
				currentHDViewCtrl.gridCountWidth = gridCountWidth;
				currentHDViewCtrl.posY = posY;
				currentHDViewCtrl.isNewToHouse = true;
				// One carving nav-mesh obstacle is added per X offset, placed along local X under
				// the decoration's "ObstacleList" child.
				for(int i=0;i<posXList.Count;i++)
				{
					GameObject currentItem = Instantiate<GameObject>(ObstacleTemplate);
					UnityEngine.AI.NavMeshObstacle navMO = currentItem.GetComponent<UnityEngine.AI.NavMeshObstacle>();
					navMO.height = obstacleHeight;
					navMO.radius = obstacleRadio;
					navMO.carving = true;
					currentItem.transform.parent = decorationItem.transform.Find("ObstacleList");
					currentItem.transform.localPosition = new Vector3(posXList[i], 0.0f, 0.0f);
					currentItem.transform.localScale = Vector3.one;
					currentItem.transform.eulerAngles = Vector3.zero;
				}

				D.LogWarning("pos:" + vecPos);
				Vector3 currentPosAjust = Vector3.zero;
				// World position becomes a grid index at 4 cells per unit, and the int cast
				// truncates toward zero. So x = 1.3 gives 5, and x = -0.3 gives -1.
				int gridCountPosX = (int)(vecPos.x * 4f);
				int gridCountPosZ = (int)(vecPos.z * 4f);
				currentHDViewCtrl.gridCountOfPosX = gridCountPosX;
				currentHDViewCtrl.gridCountOfPosZ = gridCountPosZ;
				D.LogError("gridCountPosX:" + gridCountPosX);
				D.LogError("gridCountPosZ:" + gridCountPosZ);
				currentPosAjust.x = (gridCountPosX) * HouseSysManager.gridLengthSize;
				currentPosAjust.z = (gridCountPosZ) * HouseSysManager.gridLengthSize;
				// An odd footprint width or height is shifted by 0.125 world units and half a grid
				// index on that axis.
				if(gridCountWidth % 2 == 1)
				{
					currentPosAjust.x += 0.125f;
					currentHDViewCtrl.gridCountOfPosX += 0.5f;
					D.Log("fix posX");
				}
				if(gridCountHeight % 2 == 1)
				{
					currentPosAjust.z += 0.125f;
					currentHDViewCtrl.gridCountOfPosZ += 0.5f;
					D.Log("fix posZ");
				}
				D.LogWarning("pos:" + currentPosAjust);
				decorationItem.transform.parent = HouseModel.transform;
				decorationItem.transform.eulerAngles = Vector3.zero;
				decorationItem.transform.position = currentPosAjust;
				// The new decoration becomes the selection with isPickOldDec set, so the
				// continuing drag moves it.
				currentHDViewCtrl.SetChosenState();
				ChosenObject = decorationItem;
				isPickOldDec = true;
				isMoveCameraInEditState = false;
			}, null);
		}
		else
		{
			D.LogError("some thing wrong");
		}
	}

	#endregion


}
