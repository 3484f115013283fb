/*
 * Walks a CharacterController toward the point hit by a mouse click. The click turns the body to
 * face the point, with an extra 90 degrees of yaw, and starts the walk animation. Each physics
 * step then moves at most 0.01 units until the body is within 0.1 of the point, when the stop
 * animation plays.
 */
using UnityEngine;

public class TestAniCtrl : MonoBehaviour
{
    Animator animator;
    public float v;

    const int HERO_Start = 0;
    const int HERO_WALK = 1;
    const int HERO_Stop = 2;

    int gameState;

    CharacterController controller;

    Vector3 point;

    float time;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();

        controller = GetComponent<CharacterController>();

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
                point = hit.point;

                transform.LookAt(new Vector3(point.x, this.transform.position.y, point.z));
                Vector3 vecEuler = transform.localRotation.eulerAngles;
                // The extra 90 degrees of yaw is added on top of the look-at rotation before
                // walking starts.
                vecEuler.y += 90;
                transform.localRotation = Quaternion.Euler(vecEuler);

                SetGameState(HERO_WALK);

                time = Time.realtimeSinceStartup;
            }
        }
    }

    void FixedUpdate()
    {
        switch (gameState)
        {
            case HERO_Start:
                break;
            case HERO_WALK:
                Move(0.01f);
                break;
            case HERO_Stop:
                break;
        }
    }

    void SetGameState(int state)
    {
        switch (state)
        {
            case HERO_Start:
                // Setting the target to the current position means no movement is pending at
                // start.
                point = this.transform.position;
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

    void Move(float speed)
    {
        // Within 0.1 units the walk ends and the stop animation is set.
        if (Mathf.Abs(Vector3.Distance(point, this.transform.position)) >= 0.1f)
        {
            // Each step is the offset to the target capped at speed, so the last step lands
            // exactly when closer than 0.01.
            Vector3 v = Vector3.ClampMagnitude((point - this.transform.position), speed);
            controller.Move(v);
        }
        else
        {
            SetGameState(HERO_Stop);
        }
    }
}
