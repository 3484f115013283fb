/*
 * Sends a NavMeshAgent to the point hit by a mouse click, starts the walk animation and switches
 * camera following back on. Every frame the body turns toward the target with an extra 90 degrees
 * of yaw. The agent is stopped and disabled once its remaining distance lies between 0.1 and 0.2.
 * While following is on and the agent is active with distance left, RotationCtrl keeps the camera
 * on the character.
 */
using UnityEngine;
using UnityEngine.AI;

public class TestNavCtrl : MonoBehaviour
{
    public RotationCtrl rotationCtrl;

    Animator animator;
    NavMeshAgent navMan;
    Vector3 targetPos;

    int gameState;

    const int HERO_Start = 0;
    const int HERO_WALK = 1;
    const int HERO_Stop = 2;

    float distance = 0.1f;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        navMan = transform.GetComponent<NavMeshAgent>();

        SetGameState(HERO_Start);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                targetPos = hit.point;

                this.navMan.enabled = true;
                this.navMan.SetDestination(targetPos);

                SetGameState(HERO_WALK);

                // Drags and pinches in RotationCtrl clear this flag; a new click sets it again.
                rotationCtrl.isFollowTarget = true;
            }
        }

        SetAnimation();

        if (rotationCtrl.isFollowTarget && navMan.isActiveAndEnabled && navMan.remainingDistance != 0)
        {
            rotationCtrl.MoveCameraFollowTarget();
        }
    }

    void SetAnimation()
    {
        transform.LookAt(new Vector3(targetPos.x, transform.position.y, targetPos.z));
        Vector3 vecEuler = transform.localRotation.eulerAngles;
        vecEuler.y += 90;
        transform.localRotation = Quaternion.Euler(vecEuler);
        // Stops only when the remaining distance is strictly between 0.1 and 0.2.
        if (navMan.enabled && navMan.remainingDistance < 0.2 && navMan.remainingDistance > 0.1)
        {
            navMan.Stop(true);
            this.navMan.enabled = false;

            SetGameState(HERO_Stop);
        }
    }

    void SetGameState(int state)
    {
        switch (state)
        {
            case HERO_Start:
                break;
            case HERO_WALK:
                animator.SetBool("Stop", false);
                animator.SetBool("Start", true);
                break;
            case HERO_Stop:
                animator.SetBool("Start", false);
                animator.SetBool("Stop", true);
                break;
        }
        gameState = state;
    }
}
