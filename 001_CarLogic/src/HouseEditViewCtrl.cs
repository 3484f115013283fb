/*
 * Edit-mode house UI. It wires fingerTouchCtrl callbacks to the edit bar and the sliding right
 * panel, fills a wrap table with the storage list, and passes a list item's drag start to
 * fingerTouchCtrl as the decoration to place. OnEnable puts fingerTouchCtrl into house-edit state
 * with grid lines shown. OnExitEdit undoes that, hides the UI and reports false through
 * delegateIsShowEditView. Button handlers forward rotate, drop and pick-up to fingerTouchCtrl.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HouseEditViewCtrl : MonoBehaviour {

    // 按层级
    public GameObject gObjEditBar;
    public GameObject gObjRootRight;
    public UISprite spriteFriendSwitch;
    public UIWrapTable wrapTableDecoration;
    public FingerTouchCtrl fingerTouchCtrl;

    private List<DecorationClass> decorationList;
    private List<DecorationClass> storageList;
    /// <summary>
    /// GetDataSources sets this to storageList. OnItemDragStart indexes this list while
    /// OnItemChange labels rows from storageList, so both must stay the same list for the dragged
    /// item to match its label.
    /// </summary>
    private List<DecorationClass> currentDataSources;

    public Action<bool> delegateIsShowEditView;
    
    /// <summary>
    /// Init replaces these defaults with the grid size: width = cellWidth × child count, height =
    /// cellHeight. They keep the bar on screen.
    /// </summary>
    private float widthOfEditBar = 100f;
    private float heightOfEditBar = 300f;
    private bool isShowRootRight = true;

	// Use this for initialization
	void Start () {
        Init();
	}

    void OnEnable() {
        UITopWidget.Current.GoBackVisable = false;
        fingerTouchCtrl.OnChangeHouseState(true);
        fingerTouchCtrl.OnShowGridLine(true);

        isShowRootRight = true;
        UpdateUI();
    }

    private void Init() {
        fingerTouchCtrl.delegateOfShowEditBar = OnSetEditBarState;
        fingerTouchCtrl.delegateOfMoveEditBar = SetEidtBarPos;
        fingerTouchCtrl.delegateOfIsShowStorage = ShowRootRight;

        wrapTableDecoration.OnItemChange = OnItemChange;
        UIGrid grid = gObjEditBar.transform.GetComponent<UIGrid>();
        widthOfEditBar = grid.cellWidth * grid.GetChildList().Count;
        heightOfEditBar = grid.cellHeight;

        GetDataSources();
        // Invoked by name after one second, when the wrap table receives the storage count;
        // renaming InitDecoration means changing this string.
        this.Invoke("InitDecoration", 1f);
    }

    private void UpdateUI() {
        // root top
        UpdateRootTopUI();

        ShowRootRight(isShowRootRight);
    }

    private void UpdateRootTopUI() {
    }

    /// <summary>
    /// The argument is ignored; each call toggles the panel.
    /// </summary>
    public void OnShowRootRight(bool isShow) {
        ShowRootRight(!isShowRootRight);
    }
    private void ShowRootRight(bool isShow) {
        isShowRootRight = isShow;
        Vector3 pos = gObjRootRight.transform.localPosition;

        // Shown at local x 640 and hidden at 984, with the switch sprite flipped to match.
        if (isShow) {
            pos.x = 640f;
            spriteFriendSwitch.flip = UIBasicSprite.Flip.Vertically;
        } else {
            pos.x = 984f;
            spriteFriendSwitch.flip = UIBasicSprite.Flip.Nothing;
        }
        gObjRootRight.transform.localPosition = pos;
    }

    public void OnExitEdit() {
        fingerTouchCtrl.ResetDecorationEditState();
        fingerTouchCtrl.OnChangeHouseState(false);
        fingerTouchCtrl.OnShowGridLine(false);
        ShowRootRight(false);
        OnSetEditBarState(false, Vector2.zero);
        // delegateIsShowEditView must be assigned before this runs, or the call throws.
        delegateIsShowEditView(false);
    }

    public void OnShowShop() {
    }

    public void OnShowStorage() {
    }

    public void OnRotationDecoration() {
        fingerTouchCtrl.OnRotationDecoration();
    }

    public void OnDropDecoration() {
        fingerTouchCtrl.OnDropDecoration();
    }

    public void OnPickUpDecoration() {
        OnSetEditBarState(false, Vector2.zero);
        fingerTouchCtrl.ResetDecorationEditState();
    }

    // click and drap----
    public void OnItemDragStart(GameObject go) {
        D.LogError("OnItemDragStart");
        fingerTouchCtrl.isDrap = true;
        int index = wrapTableDecoration.GetIndexOfItem(go.transform);
        // The wrap-table index of the dragged row selects its data entry.
        fingerTouchCtrl.newDecoration = currentDataSources[index];

    }

    private void OnItemDragOut(GameObject gObj) {
    }

    public void OnItemDragEnd(GameObject go) {
        D.LogError("OnItemDragEnd");
        fingerTouchCtrl.isDrap = false;
        fingerTouchCtrl.newDecoration = null;
    }

    private void OnItemChange(int index, Transform tranItem) {
        tranItem.Find("LabelName").GetComponent<UILabel>().text = "id: " + storageList[index].id;
        UIEventListener listener = tranItem.GetComponent<UIEventListener>();
        // Removing before adding keeps one subscription per handler when the wrap table reuses an
        // item transform.
        listener.onDragStart -= OnItemDragStart; listener.onDragOut -= OnItemDragOut; listener.onDragEnd -= OnItemDragEnd;
        listener.onDragStart += OnItemDragStart; listener.onDragOut += OnItemDragOut; listener.onDragEnd += OnItemDragEnd;
    }
    // ---- click and drap

    public void ShowEditBar(bool isShow) {
        gObjEditBar.SetActive(isShow);
    }

    private void OnSetEditBarState(bool isShow, Vector2 screenPos) {
        gObjEditBar.SetActive(isShow);
        if (isShow) {
            SetEidtBarPos(screenPos);
        }
    }

    private void SetEidtBarPos(Vector2 screenPos) {
        // The bar is centred on the touch and raised 0.5 × Screen.height, then clamped on screen;
        // z is kept so its depth does not change.
        Vector3 barPos = HouseSysManager.Instance.GetPosByScreenPos(screenPos, widthOfEditBar, heightOfEditBar, 0.5f);
        barPos.z = gObjEditBar.transform.localPosition.z;
        gObjEditBar.transform.localPosition = barPos;
    }

    private void GetDataSources() {
        decorationList = HouseSysManager.Instance.GetDecDataSources();
        storageList = HouseSysManager.Instance.GetStorageDataSources();
        currentDataSources = storageList;
    }

    private void InitDecoration() {
        wrapTableDecoration.ItemCount = storageList.Count;
    }
}
