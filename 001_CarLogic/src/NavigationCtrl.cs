/*
 * Moves the player character over a NavMesh when a tap lands on a valid spot. On finger-up, if the
 * tap was not a drag and the hit was flagged legal, it picks a destination. That is either the
 * tapped point, marked by a pointer object, or a spot in front of the tapped decoration. It then
 * enables the agent and switches the Animator to walking. FixedUpdate watches each path until the
 * agent is within its stopping distance, then stops it, plays the stop animation and hands control
 * to the camera and action bar. Other code must fill vecHitPos, isLegalHitPos and hitHDViewCtrl
 * before OnFingerUp. Both delegates must be assigned before the first finger-down.
 */
using UnityEngine;
using System;
using UnityEngine.AI;
using CarRaceGlobal;

public class NavigationCtrl : MonoBehaviour
{
    #region 调试参数
    [Header(("调试用：true表示根据导航更新代理位置，false表示根据动画"))]
    public bool isUpdatePosByNavAgent = false;

    [Header(("调试用：是否在拐弯时使用导航的自动旋转"))]
    public bool isUpdateRotationByNav = false;

    /// <summary>
    /// 摄像机控制器.
    /// </summary>
    public CameraCtrl camCtrl;

    /// <summary>
    /// 导航控制器.
    /// </summary>
    public NavMeshAgent navMan;

    /// <summary>
    /// 动画组件控制器.
    /// </summary>
    public Animator animator;

    /// <summary>
    /// 目标点对象.
    /// </summary>
    public GameObject gobjPointTarget;

    /// <summary>
    /// 移动目标位置.
    /// </summary>
    Vector3 targetPos;

    /// <summary>
    /// 游戏状态.
    /// </summary>
    int gameState;

    /// <summary>
    /// Hero开始游戏.
    /// </summary>
    const int HERO_Start = 0;

    /// <summary>
    /// Hero行走.
    /// </summary>
    const int HERO_WALK = 1;

    /// <summary>
    /// Hero停止.
    /// </summary>
    const int HERO_Stop = 2;

    /// <summary>
    /// Hero坐在椅子上.
    /// </summary>
    const int HERO_Sit = 3;

    [Header(("调试用：参考距离，移动距离小于次则摄像机不跟随"))]
    public float consultDistance = 1f;

    [Header(("调试用：是否输出玩家将要移动的距离"))]
    public bool isLogDistanceOfPlayerToMove = true;

    /// <summary>
    /// 是否显示好友界面.
    /// </summary>
    public Action<bool> delegateIsShowFriendView;

    /// <summary>
    /// 是否显示家具操纵杆.
    /// </summary>
    public Action<bool, Vector2, HomeDecorationViewCtrl> delegateIsShowActionBar;
    #endregion

    /// <summary>
    /// 点中的装饰品.
    /// </summary>
    public HomeDecorationViewCtrl hitHDViewCtrl = null;

    /// <summary>
    /// 点中合法位置.
    /// </summary>
    public bool isLegalHitPos = false;

	/// <summary>
	/// 导航参数
	/// </summary>
	float distance = 0.1f;

    private bool _isNavigation = true;
	public bool isNavigation 
    {
        get { return _isNavigation; }
    }

	Vector3 oldPosOfPlayer = Vector3.zero;

	public Vector3 vecHitPos = Vector3.zero;

    bool isMoveCamera = false;

    void Start()
    {
        SetGameState(HERO_Start);

		oldPosOfPlayer = this.navMan.transform.position;

        // When false, the agent plans the path but does not write the transform position; per the
        // header, animation moves the body instead.
        navMan.updatePosition = isUpdatePosByNavAgent;
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        // _isNavigation is cleared on arrival, so the arrival block below runs once per trip until
        // OnFingerUp sets it again.
        if (isNavigation && navMan.hasPath)
        {
            SetAnimation();
        }
    }

	void SetAnimation()
	{
        if (isUpdateRotationByNav)
        {
            // Uses the character's own height for the look point, so the turn is a pure yaw toward
            // the next path corner.
            navMan.transform.LookAt(new Vector3(navMan.steeringTarget.x, navMan.transform.position.y, navMan.steeringTarget.z));
        }
        if (GameObjectTools.GetActive(navMan.gameObject) && navMan.enabled && navMan.remainingDistance < navMan.stoppingDistance)
        {
            // The order matters: disabling the agent and clearing _isNavigation keep FixedUpdate
            // from re-entering this block on the next step.
            navMan.Stop(true);
            this.navMan.enabled = false;
            _isNavigation = false;
            SetGameState(HERO_Stop);
            if(camCtrl.shouldFollowPlayer)
            {
                camCtrl.MoveCameraWhenTargetStop();
            }
            ShowActionBar();
            gobjPointTarget.SetActive(false);
        }
    }
    /// <summary>
    /// 设置游戏状态.
    /// </summary>
	/// <param name="state">状态.</param>
    void SetGameState(int state)
    {
        // Drives the Animator through the bools "Start", "Stop" and "Sit"; HERO_Start only clears
        // "Sit", so it is used to stand up before walking.
        switch (state)
        {
            case HERO_Start:
                animator.SetBool("Sit", false);
                break;
            case HERO_WALK:
                animator.SetBool("Stop", false);
                animator.SetBool("Start", true);
                break;
            case HERO_Stop:
                animator.SetBool("Start", false);
                animator.SetBool("Stop", true);
                break;
            case HERO_Sit:
                animator.SetBool("Sit", true);
                break;
        }
        gameState = state;
    }

    void ShowActionBar()
    {
        if (hitHDViewCtrl != null)
        {
            // The bar is placed at the decoration's screen position, not at the tap position.
            Vector2 pos = HouseSysManager.Instance.WorldPosToScreenPos(hitHDViewCtrl.transform.position);
            delegateIsShowActionBar(true, pos, hitHDViewCtrl);
        }
    }

    #region IGesture Delegate
    public void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Any new touch hides the friend view and action bar, and resets the drag flag that
        // OnFingerUp checks.
        this.delegateIsShowFriendView(false);

        delegateIsShowActionBar(false, fingerPos, null);

        isMoveCamera = false;
    }

    public void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        isMoveCamera = true;
    }

    public void OnFingerPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {

    }

    public void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        // A touch that dragged sets isMoveCamera, so lifting the finger after a camera drag does
        // not start a walk.
        if (GameObjectTools.GetActive(this.navMan.gameObject) && !isMoveCamera && isLegalHitPos)
        {
            // The legal-hit flag is consumed here, so one hit cannot trigger two walks.
            isLegalHitPos = false;

            this.targetPos = vecHitPos;

            // 如果点击家具，则目标点为家具正面面前一个物体是自己尺寸的位置，否则则使用点击点
            if ((hitHDViewCtrl != null))
            {
                // Factor -4 puts the goal beyond the decoration's edge: for a grid size of 4 the
                // offset is (4+4)/8 = 1 unit along its forward.
                targetPos = GetForwardPosByFactor(hitHDViewCtrl, -4);
            }
            else
            {
                SetPointTarget(targetPos);
            }

            D.Log("targetPos: " + targetPos);

            // 如果移动距离大于设置的参考距离则移动摄像机
            camCtrl.shouldFollowPlayer = ShouldMove(targetPos);
            if(camCtrl.shouldFollowPlayer)
            {
                oldPosOfPlayer = targetPos;
            }

            this._isNavigation = true;
            this.navMan.enabled = true;
            this.navMan.SetDestination(targetPos);

            // Clearing "Sit" first lets a seated character stand and walk.
            SetGameState(HERO_Start);
            SetGameState(HERO_WALK);
        }
    }

    void SetPointTarget(Vector3 posTarget)
    {
        gobjPointTarget.transform.position = posTarget;
        gobjPointTarget.SetActive(true);
    }

    bool ShouldMove(Vector3 vecNewPos)
    {
        bool isShouldMove = false;
        float disToMove = Vector3.Distance(oldPosOfPlayer, vecNewPos);
        if (disToMove > consultDistance)
        {
            isShouldMove = true;
        }
        if (this.isLogDistanceOfPlayerToMove)
        {
            D.Log("disToMove: " + disToMove);
        }
        return isShouldMove;
    }
	#endregion IGesture Delegate

	public void SetNavigationState(bool isNav)
	{
        this.navMan.gameObject.SetActive(isNav);
        this.navMan.enabled = isNav;
    }

    /// <summary>
    /// Needs hitHDViewCtrl set. Copies the decoration's yaw and sets the character at factor 1,
    /// e.g. (4-1)/8 = 0.375 units in front for grid size 4.
    /// </summary>
    public void OnSit()
    {
        Transform tran = navMan.transform;

        Vector3 vecEuler = tran.eulerAngles;
        vecEuler.y = hitHDViewCtrl.transform.eulerAngles.y;
        tran.eulerAngles = vecEuler;

        tran.position = GetForwardPosByFactor(hitHDViewCtrl, 1);

        SetGameState(HERO_Sit);
    }

    Vector3 GetForwardPosByFactor(HomeDecorationViewCtrl hdVC, int factor)
    {
        Vector3 vecPosForward;
        int scaleOfGrid = 0;
        float eulerY = hdVC.transform.eulerAngles.y;
        // Rounds yaw to the nearest degree, with +360 keeping it positive. 179.7 gives 540, which
        // divides by 180, so the height count is used; 90 gives 450, which does not, so the width
        // count is used.
        if (Mathf.FloorToInt(eulerY + 0.5f + 360) % 180 == 0)
        {
            scaleOfGrid = hdVC.gridCountHeight;
        }
        else
        {
            scaleOfGrid = hdVC.gridCountWidth;
        }
        // Each grid count is taken as an eighth of a world unit along the decoration's forward
        // axis.
        vecPosForward = hdVC.transform.position + (hdVC.transform.forward * ((scaleOfGrid - factor) / 8f));
        return vecPosForward;
    }
}
