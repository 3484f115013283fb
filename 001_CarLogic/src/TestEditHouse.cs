/*
 * Sends touch gestures to the house decoration under the finger while edit mode is on. Start
 * removes and then adds the FingerGestures handlers, so they are never subscribed twice, and
 * OnDestroy removes them. Finger-down ignores touches on UI. It raycasts the decoration layer up
 * to 100 units and keeps the picked controller. Drag and finger-up are forwarded to it only when
 * that finger-down was accepted. OnChangeHouseState switches edit mode, and OnRotationDecoration
 * turns the current pick.
 */
using UnityEngine;

public class TestEditHouse : MonoBehaviour
{
    public Camera NGUICamera;

    public HomeDecorationViewCtrl homeDecViewCtrl;

    public GameObject TestObject;

    public bool isEditState;
    
    bool isFingerDown;

    int layerMaskRoad;

    int layerMaskDecoration;

    void Start()
    {
        // Masks built from the layer names "Road" and "HouseholdDecorations".
        layerMaskRoad = LayerMask.GetMask("Road");
        layerMaskDecoration = LayerMask.GetMask("HouseholdDecorations");

		RemoveFingerGesturesDelegate();
		AddFingerGesturesDelegate();
    }

    void Update() 
    {

    }

    void OnDestroy()
    {
        RemoveFingerGesturesDelegate();
    }

    #region FingerGesture
    void AddFingerGesturesDelegate()
    {
        FingerGestures.OnFingerDown += this.OnFingerDown;
        FingerGestures.OnFingerUp += this.OnFingerUp;
        FingerGestures.OnFingerLongPress += this.OnFingerLongPress;
        FingerGestures.OnFingerDragMove += this.OnFingerDragMove;
    }

    void RemoveFingerGesturesDelegate()
    {
        FingerGestures.OnFingerDown -= this.OnFingerDown;
        FingerGestures.OnFingerUp -= this.OnFingerUp;
        FingerGestures.OnFingerLongPress -= this.OnFingerLongPress;
        FingerGestures.OnFingerDragMove -= this.OnFingerDragMove;
    }

    /// <summary>
    /// 获取移动对象地图坐标.
    /// </summary>
    /// <returns>The transform on world.</returns>
    /// <param name="screenPos">Screen position.</param>
    Vector3 GetWorldPos(Vector2 screenPos, int layerMask)
    {
        Vector3 posPickedFloor = Vector3.zero;

        Ray floorRay = Camera.main.ScreenPointToRay(screenPos);        
		RaycastHit hitInfo;
        // On a miss within 100 units, it logs an error and returns Vector3.zero.
        if (Physics.Raycast(floorRay, out hitInfo, 100, layerMask))
        {
            posPickedFloor = hitInfo.point;
        }
        else
        {
            D.LogError("something wrong");
        }
        return posPickedFloor;
    }

    /// <summary>
    /// 获取点中的物体并检测.
    /// </summary>
    /// <param name="screenPos">Screen position.</param>
    public GameObject PickObject(Vector2 screenPos, int layerMask)
    {
        Ray itemRay = Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hitInfo;
        if (Physics.Raycast(itemRay, out hitInfo, 100, layerMask))
        {
            return hitInfo.collider.gameObject;
        }
        return null;
    }

    bool ShouldProcessTouch(int fingerIndex, Vector2 position)
    {
        // don't allow touch under UI elements
        Ray ray = NGUICamera.ScreenPointToRay(position);
        // True means nothing was hit. It uses the NGUI camera, any layer and unlimited range.
        bool hitSmth = Physics.Raycast(ray, Mathf.Infinity);        
        return (!hitSmth);
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Returning before isFingerDown is set makes the drag and finger-up of a UI touch be
        // ignored as well.
        if (FingerTool.Instance.IsTouchUI(fingerIndex, fingerPos))
        {
            return;
        }
        isFingerDown = true;
        if (isEditState)
        {
            TestObject = PickObject(fingerPos, layerMaskDecoration);
            if (TestObject != null)
            {
                homeDecViewCtrl = TestObject.transform.GetComponent<HomeDecorationViewCtrl>();
                if (homeDecViewCtrl != null)
                {
                    homeDecViewCtrl.OnFingerDown(fingerIndex, fingerPos);
                }
                else
                {
                    // The pick has no HomeDecorationViewCtrl, so homeDecViewCtrl is now null and
                    // later events do nothing.
                    D.LogError(TestObject);
                }
            }
            else
            {
                // Tapping empty space clears the pick, so drags, finger-up and rotation do nothing
                // until something is picked.
                homeDecViewCtrl = null;
            }
        }
    }

    void OnFingerLongPress(int fingerIndex, Vector2 fingerPos)
    {
    }

    protected void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (!isFingerDown)
        {
            return;
        }
        if (isEditState && (homeDecViewCtrl != null))
        {
            homeDecViewCtrl.OnFingerDragMove(fingerIndex, fingerPos, delta);
        }
    }

    void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (!isFingerDown)
        {
            return;
        }
        // Cleared before forwarding, so a finger-up without a fresh finger-down is ignored.
        isFingerDown = false;
        D.Log(" OnFingerUp =" + fingerPos);
        if (isEditState && (homeDecViewCtrl != null))
        {
            homeDecViewCtrl.OnFingerUp(fingerIndex, fingerPos, timeHeldDown, isEditState);
        }
    }

    public void OnChangeHouseState(bool state)
    {
        // Leaving edit mode does not clear the current pick; it only stops forwarding.
        isEditState = state;
    }

    public void OnRotationDecoration()
    {
        // Does nothing when no item was picked.
        if (homeDecViewCtrl != null)
        {
            homeDecViewCtrl.OnRotation();
        }
    }
    #endregion
}
