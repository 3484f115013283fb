/*
 * Places one decoration on a grid of HouseSysManager.gridLengthSize cells and lets the player
 * move, rotate and drop it in edit mode. A finger-up in edit state enters the chosen state, which
 * lifts the model and copies the committed grid position into temporary fields. Drags and
 * rotations then change only those temporaries and the transform. Trigger enter and exit events
 * count overlaps and switch the right or wrong indicator. OnDropDecoration commits the temporaries
 * only when nothing overlaps, and ExitChosenState snaps the object back to the committed position
 * and angle.
 */
using UnityEngine;

public class HomeDecorationViewCtrl : MonoBehaviour {

    [Header("X 轴占格子数")]
    public int gridCountWidth = 0;
    [Header("Z 轴占格子数")]
    public int gridCountHeight = 0;
    [Header("旋转角度（顺时针）")]
    public float angleY;
    [Header("X 轴方向距离（0，0）多少个格子")]
    public float gridCountOfPosX;
    [Header("Z 轴方向距离（0，0）多少个格子")]
    public float gridCountOfPosZ;
    [Header("Y 轴坐标")]
    public float posY;
    /// <summary>
    /// When true, Start leaves the transform where it is instead of placing it from the grid
    /// fields.
    /// </summary>
    public bool isNewToHouse; // 首次被放入场景

    public bool canSit = false;

    public Transform tranModel;
    public GameObject gObjRightShow;
    public GameObject gObjWrongShow;

    private bool isChosen = false;
    /// <summary>
    /// Colliders currently touching while chosen, kept at zero or above.
    /// </summary>
    private int overlapCount = 0; // 重叠次数
    private bool isRightPos = true; // 是否能放下
    /// <summary>
    /// Seeded from the committed values in SetChosenState, then shifted by MovePos and FixPosition.
    /// </summary>
    private float tempGridCountOfPosX; // 临时数据，当效果还在选择中，选择不成功则不进行数据更新
    private float tempGridCountOfPosZ; // 临时数据

    void Awake()
    {
    }

    // Use this for initialization
    void Start() {
        if (!isNewToHouse) {
            float posx = gridCountOfPosX * HouseSysManager.gridLengthSize;
            float posz = gridCountOfPosZ * HouseSysManager.gridLengthSize;
            this.transform.position = new Vector3(posx, posY, posz);
        }
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnFingerDown(int fingerIndex, Vector2 fingerPos) {
    }

    private void OnFingerLongPress(int fingerIndex, Vector2 fingerPos) {
    }

    public void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
        MovePos(fingerPos, delta);
    }

    /// <summary>
    /// In edit state a tap selects the decoration; otherwise it only plays the click tween.
    /// </summary>
    public void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown, bool isEditState) {
        if (isEditState) {
            SetChosenState();
        } else {
            PlayTweenClicked();
        }
    }

    private void PlayTweenClicked() {
        TweenScale ts = GetComponent<TweenScale>();
        if (ts != null) {
            ts.ResetToBeginning();
            // The finish callback forces unit scale, so the object ends at scale one whatever the
            // tween's end value is.
            ts.SetOnFinished(new EventDelegate(() => {
                ts.transform.localScale = Vector3.one;
            }));
            ts.PlayForward();
        }
    }

    // 放置点击状态
    public void SetChosenState() {
        // Guarded so a repeated tap while chosen does not reset the overlap count or the position
        // being edited.
        if (!isChosen) {
            isChosen = true;
            overlapCount = 0;
            tempGridCountOfPosX = this.gridCountOfPosX;
            tempGridCountOfPosZ = this.gridCountOfPosZ;
            SetHomeDecorationState(true);
        }
    }

    /// <summary>
    /// Overlaps are counted only while chosen; contacts that began earlier were never counted.
    /// </summary>
    private void OnTriggerEnter(Collider collider) {
        if (isChosen) {
            overlapCount++;
            ShowShadowByPos();
        }
    }

    private void OnTriggerStay(Collider collider) {
    }

    private void OnTriggerExit(Collider collider) {
        if (isChosen) {
            overlapCount--;
            // An exit can arrive for a collider whose enter came before the chosen state reset the
            // count, so the count is clamped at zero.
            if (overlapCount < 0) {
                overlapCount = 0;
            }
            ShowShadowByPos();
        }

    }

    // 放下家具
    public void OnDropDecoration(out bool canDrop) {
        // isRightPos is set by ShowShadowByPos to overlapCount == 0 while chosen.
        canDrop = isRightPos;
        if (isRightPos) {
            // Recording the current rotation as committed means ExitChosenState then finds zero
            // quarter turns, so it keeps the width and height that the rotations swapped.
            angleY = transform.eulerAngles.y;
            gridCountOfPosX = tempGridCountOfPosX;
            gridCountOfPosZ = tempGridCountOfPosZ;
            isNewToHouse = false;
            ExitChosenState();
        } else {
            D.LogError("no no no, wrong place~~~");
        }
    }

    public void OnRotation() {
        // 旋转家具
        Vector3 v = transform.eulerAngles;
        // Adds 90° clockwise and wraps, so 270 becomes 0.
        v.y = (v.y + 90) % 360;
        transform.eulerAngles = v;

        FixPosition();
    }

    public void ExitChosenState() {
        // 退出操作模式
        isChosen = false;
        isRightPos = true;
        SetHomeDecorationState(false);

        // 换回原位
        Vector3 postion = transform.position;
        bool isMove = false;
        // Only coordinates that differ from the temporaries are reset, so after a drop, when they
        // match, the object stays put.
        if (gridCountOfPosX != tempGridCountOfPosX) {
            isMove = true;
            postion.x = gridCountOfPosX * HouseSysManager.gridLengthSize;
        }
        if (gridCountOfPosZ != tempGridCountOfPosZ) {
            isMove = true;
            postion.z = gridCountOfPosZ * HouseSysManager.gridLengthSize;
        }
        if (isMove) {
            transform.position = postion;
        }

        // 换回原角度
        Vector3 angle = transform.eulerAngles;
        // Counts quarter turns since the committed angle; an odd count means FixPosition swapped
        // the footprint an odd number of times, so it is swapped back. Committed 0, current 90
        // gives 1 and a swap; current 180 gives 2 and no swap; committed 270, current 0 gives -3,
        // and -3 % 2 = -1, so it swaps.
        int quarterTurns = Mathf.RoundToInt((angle.y - angleY) / 90f);
        if (quarterTurns % 2 != 0) {
            int tmpWidth = gridCountWidth;
            gridCountWidth = gridCountHeight;
            gridCountHeight = tmpWidth;
        }
        angle.y = angleY;
        transform.eulerAngles = angle;
    }

    private void MovePos(Vector2 fingerPos, Vector2 delta) {
        Vector3 wPos;
        // The mask covers only the Road and Wall layers, leaving out the HomeDecoration layer.
        int layerMask = (1 << HouseSysManager.Instance.layerMaskRoad) | (1 << HouseSysManager.Instance.layerMaskWall);

        bool canTrans = HouseSysManager.Instance.ScreenPosToWorldPos(fingerPos, out wPos, layerMask);
        if (canTrans) {
            // Flattened to the floor, so only horizontal distance counts.
            wPos.y = 0f;
            Vector3 myWPos = transform.position;
            float dist = Vector3.Distance(wPos, new Vector3(myWPos.x, 0f, myWPos.z));
            // Dead zone of 0.35 units, then 4 cells per unit, truncated toward zero: dx 0.6 gives
            // 2.4, so 2 cells; dz -0.3 gives -1.2, so -1 cell.
            if (dist > 0.35) {
                float dx = wPos.x - myWPos.x;
                float dz = wPos.z - myWPos.z;
                int gridCountOfPosX_ = (int)(dx * 4f);
                int gridCountOfPosZ_ = (int)(dz * 4f);

                tempGridCountOfPosX += (gridCountOfPosX_);
                tempGridCountOfPosZ += (gridCountOfPosZ_);

                // The position is rebuilt from the temporaries, so the object stays on grid
                // positions.
                myWPos.x = tempGridCountOfPosX * HouseSysManager.gridLengthSize;
                myWPos.z = tempGridCountOfPosZ * HouseSysManager.gridLengthSize;
                transform.position = myWPos;
            }
        }
    }

    private void SetHomeDecorationState(bool isChosen) {
        // Raises the model 0.2 on entering the chosen state and lowers it 0.2 on leaving, so calls
        // must alternate or the model drifts.
        Vector3 pos = tranModel.position;
        float f = 0;
        if (isChosen) {
            f = 0.2f;
        } else {
            f = -0.2f;
        }
        pos.y += f;
        tranModel.position = pos;
        ShowShadowByPos();
    }

    private void ShowShadowByPos() {
        if (isChosen) {
            isRightPos = (overlapCount == 0);
            gObjRightShow.SetActive(isRightPos);
            gObjWrongShow.SetActive(!isRightPos);
        } else {
            gObjRightShow.SetActive(false);
            gObjWrongShow.SetActive(false);
        }
    }

    // 旋转后原点位置修正
    private void FixPosition() {
        // When width and height differ in parity, the centre moves half a cell on rotation. After
        // rotating, 90 or 270 gives (y + 270) % 180 == 0 and +0.5; 0 or 180 gives -0.5. For
        // example, a 4×7 footprint rotated to 90 shifts +0.125 units on x and z; turning to 180
        // shifts back.
        if (gridCountWidth % 2 != gridCountHeight % 2) {
            Vector3 v = transform.eulerAngles;
            float factor = (Mathf.RoundToInt(v.y) + 270) % 180 == 0 ? 0.5f : -0.5f;
            float offset = factor * HouseSysManager.gridLengthSize;
            Vector3 pos = transform.position;
            pos.x += offset;
            pos.z += offset;
            transform.position = pos;

            tempGridCountOfPosX += factor;
            tempGridCountOfPosZ += factor;
        }

        // The footprint swaps on every quarter turn, whatever the parity.
        int tmpWidth = gridCountWidth;
        gridCountWidth = gridCountHeight;
        gridCountHeight = tmpWidth;
    }
}
