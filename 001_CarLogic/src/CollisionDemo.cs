/*
 * Tunes collisions from an IMGUI panel: it edits static CollisionState parameters for wall and AI
 * collisions and resizes the inner capsule collider on the player car and AI cars. Until selfCar
 * exists, drawMenu only draws a prompt. After that, on first use it fetches the AIDemo from
 * DemoManager and subscribes to its AI-loaded event, so AIs loaded later get the current collider
 * size. The wall and AI sections write straight into the static fields. The collider section
 * compares values before and after drawing and resizes colliders only when something changed.
 */
using UnityEngine;
using CarLogic;

public class CollisionDemo:AIDemo {

    /// <summary>
    /// Static, so capsule visibility is shared by every instance and every car it resizes.
    /// </summary>
    private static bool showCapsule;

    private AIDemo aiDemo;

    /// <summary>
    /// Scroll position kept between GUI passes.
    /// </summary>
    private static Vector2 sc;
    public CollisionDemo(DemoManager v)
        : base(v)
    {
    }
    protected override void drawMenu()
    {
        if (!selfCar)
        {
            GUILayout.Label("-------- 请先加载车辆 --------");
            return;
        }

        // aiDemo is assigned only here, so the event handler is subscribed once.
        if (aiDemo == null)
        {
            aiDemo = DemoManager.Instance.GetDemo<AIDemo>();
            aiDemo.OnAiLoadedEvent += OnAiLoadedEvent;
        }

        sc = GUILayout.BeginScrollView(sc);

        GUILayout.Label("-------- 内碰撞盒尺寸参数 --------");
        drawColliderSizeConfig();

        GUILayout.Label("-------- 玩家与墙碰撞参数 --------");
        drawBounceWallConfig();

        GUILayout.Label("-------- 玩家与Ai碰撞参数 --------");
        drawBounceAiConfig();

        GUILayout.EndScrollView();
    }


    private static void drawBounceWallConfig()
    {
        showFloatValue(ref CollisionState.FaceBounceAngle, "正面碰撞判定角度");
        showFloatValue(ref CollisionState.AngleSpeed, "碰撞旋转力(角速度)");
        showFloatValue(ref CollisionState.OutBounceAngleOffset, "碰撞车头扭正角度(相对道路)");
        showFloatValue(ref CollisionState.OutBounceSideAngleOffset, "延边走车头扭正角度(相对道路)");
        showFloatValue(ref CollisionState.FaceBounceMaxVelocity, "正面反弹最大速");
        showFloatValue(ref CollisionState.SideBounceMinVelocity, "侧面反弹最小速");
        showFloatValue(ref CollisionState.FaceBounceVelocityFactor, "正面碰撞反弹系数(反向)");
        showFloatValue(ref CollisionState.SideBounceVelocityFactor, "侧面碰撞反弹系数(反向)");
        showFloatValue(ref CollisionState.TailBounceVelocityFactor, "尾部碰撞反弹系数(同向)");
        showFloatValue(ref CollisionState.ForwardVelocityFactor, "碰撞后正向速度损失系数");
        showFloatValue(ref CollisionState.PileupVelocityFactor, "被追尾正向速度增益系数");
        showFloatValue(ref CollisionState.OutSlideTime, "正面碰撞侧滑时间");
        showCurve(CollisionState.OutSlideForce, "正面碰撞侧滑曲线(推力)");
        showCurve(CollisionState.OutSideWayFriction, "正面碰撞侧滑曲线(摩擦力)");
    }

    private void drawBounceAiConfig()
    {
        showFloatValue(ref CollisionState.AiTriggerIntervalTime, "Ai推力施加间隔(秒)");
        showCurve(CollisionState.OtherPileupVelocityCurve, "Ai追尾速度增加值(速度范围)");
        showFloatValue(ref CollisionState.AiSideRotAngleSpeed, "Ai侧撞玩家转向力(角速度)");
        showFloatValue(ref CollisionState.AiTailRotAngleSpeed, "Ai挡道玩家转向力(角速度)");
        showFloatValue(ref CollisionState.AiFaceBounceVelocityFactor, "玩家撞Ai速度损失系数");
    }

    private void drawColliderSizeConfig()
    {
        // Snapshot before the sliders run, used below to detect a change.
        Float height = CollisionState.CapsuleColliderHeight;
        Float radius = CollisionState.CapsuleColliderRadius;
        
        bool show = showCapsule;

        showFloatValue(ref CollisionState.CapsuleColliderHeight, "内碰撞盒长度");
        showFloatValue(ref CollisionState.CapsuleColliderRadius, "内碰撞盒半径");

        showCapsule = GUILayout.Toggle(showCapsule, "显示内碰撞盒");

        // Returning when nothing changed avoids resizing every car on every GUI pass.
        if (height == CollisionState.CapsuleColliderHeight
            && radius == CollisionState.CapsuleColliderRadius
            && show == showCapsule)
        {
            return;
        }

        ResizeAndDrawCollider(selfCar);

        if (aiDemo == null) return;

        foreach (var car in aiDemo.Ais)
        {
            ResizeAndDrawCollider(car);
        }
        

    }
    /// <summary>
    /// Applies the static size to the "CODbody" capsule and sizes a preview mesh from it. E.g.
    /// radius 0.5 and height 4 give scale (1, 2, 1); the preview is created from Resources once,
    /// then only shown or hidden.
    /// </summary>
    private static void ResizeAndDrawCollider(CarView view)
    {
        CapsuleCollider c = view.Find<CapsuleCollider>("CODbody");
        c.radius = CollisionState.CapsuleColliderRadius;
        c.height = CollisionState.CapsuleColliderHeight;

        GameObject d = c.Find<GameObject>("Capsule");

        if (showCapsule)
        {
            if (d == null)
            {
                GameObject b = Resources.Load("Capsule", typeof(GameObject)) as GameObject;
                if (!b)
                {
                    Toast.Debug("找不到Resources/Capsule.prefab文件");
                    return;
                }
                d = GameObject.Instantiate<GameObject>(b);
                d.name = "Capsule";
                // Rotation is set in world space before parenting; assigning parent keeps the
                // world rotation, so the 90° turn about the collider's right axis is kept.
                d.transform.rotation = Quaternion.AngleAxis(90, c.transform.right);
                d.transform.parent = c.transform;
                d.transform.localPosition = Vector3.zero;
                d.transform.localScale = Vector3.one;
            }
            Vector3 s = d.transform.localScale;
            s.x = s.z = c.radius * 2;
            s.y = c.height / 2;
            d.transform.localScale = s;

            d.gameObject.SetActive(true);
        }
        else if (d != null)
        {
            d.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// New AIs get their box collider resized and the current capsule size and preview state.
    /// </summary>
    private void OnAiLoadedEvent(CarView ai)
    {
        ai.Controller.ResizeBoxCollider();
        ResizeAndDrawCollider(ai);
    }
}
