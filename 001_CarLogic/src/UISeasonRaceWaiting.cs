/*
 * Shows a floating panel while a season match is being sought. On start the panel is placed at the
 * top right of a quarter-width screen rect, and dragging its background moves it to the pointer,
 * clamped using the panel's bounds. When made visible, a one-second timer increments the waiting
 * time kept on the shared match data and shows it. Once that time passes 1800 seconds a match
 * cancel is requested; the close button requests the same cancel.
 */
using CarRaceGlobal;
using UnityEngine;

public class UISeasonRaceWaiting : UIBehaviour
{
    private UISprite spriteBackground;
    private GameObject rootTween;
    private UILabel labelTime;
    private UILabel labelMayBe;
    private UIButton butotnClose;
    private UITimer timer;

    private MatchRaceData matchData = Singleton<GlobalData>.Instance.MathData;

    /// <summary>
    /// Screen corners converted into the local space of the panel's parent, refreshed on every
    /// drag.
    /// </summary>
    private Vector3 LeftBottomGPos = Vector3.zero;//屏幕左下角在世界坐标中位置
    private Vector3 RightTopGPos = Vector3.zero;//屏幕右上角在世界坐标中的位置

    public override void OnInit()
    {
        rootTween = UIHelper.FindNodeByPath<GameObject>("RootTween", transform);
        spriteBackground = UIHelper.FindNodeByPath<UISprite>("RootTween/SpriteBackground", transform);
        labelTime = UIHelper.FindNodeByPath<UILabel>("RootTween/SpriteBackground/LabelTime", transform);
        butotnClose = UIHelper.FindNodeByPath<UIButton>("RootTween/ButotnClose", transform);
        timer = UIHelper.FindNodeByPath<UITimer>("RootTween/Timer", transform);
    }

    void Start()
    {
        // Builds a rect centred on the origin, a quarter of the screen wide and full height. Its
        // RightTop point goes to world space and then to the parent's local space, and is lowered
        // by the half-height of the panel's bounds.
        Camera cameraNgui = Utils.GetUICamera("UIRoot").GetComponent<Camera>();
        Bounds orginBounds = NGUIMath.CalculateRelativeWidgetBounds(rootTween.transform);

        Rect camera_rect;
        camera_rect = new Rect();
        camera_rect.center = Vector2.zero;
        camera_rect.size = new Vector2(Screen.width / 4, Screen.height);
        Vector3 RightTops = cameraNgui.ScreenToWorldPoint(GameObjectTools.RightTop(camera_rect));
        RightTops = rootTween.transform.parent.InverseTransformPoint(RightTops);
        RightTops.y = RightTops.y - orginBounds.extents.y;
        rootTween.transform.localPosition = RightTops;
    }

    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            base.Visable = value;
            if (value)
            {
                string clock = MatchRaceData.GetStringTime(1800);
                // Ticks every second with no extra payload, and each tick goes to OnUpdateTime.
                timer.delay = -1;
                timer.interval = 1f;
                timer.extra = null;
                timer.OnTimerTick = OnUpdateTime;
                timer.Play();
            }
        }
    }

    protected override void OnRegister()
    {
        AddButtonClick(butotnClose, OnButotnCloseClick);

        UIEventListener listener = UIEventListener.Get(spriteBackground.gameObject);
        listener.onDrag = OnDragWidget;
    }

    /// <summary>
    /// Stops the timer so ticks cease once the panel is released.
    /// </summary>
    public override void OnRelease()
    {
        if (timer != null)
        {
            timer.Stop();
        }
    }

    /// <summary>
    /// 等待时间累积
    /// </summary>
    private void OnUpdateTime(object extra)
    {
        if (gameObject == null)
        {
            return;
        }

        if (labelTime != null)
        {
           
            // The label shows the count before this tick's increment, so the first tick displays
            // the stored value.
            string clock = MatchRaceData.GetStringTime(matchData.hasWaitingMatchGameTime);
            labelTime.text = string.Format(MatchRaceData.c_FormatWaitingCurrentime, clock);
        }

        matchData.hasWaitingMatchGameTime += 1;

        // The limit is checked after the increment, so the cancel request goes out on each tick
        // once the count exceeds 1800.
        if (matchData.hasWaitingMatchGameTime > 1800)
        {
            matchData.ReqSeasonMatchCancel(null);
        }
    }

    /// <summary>
    /// 点击了“取消匹配”按钮
    /// </summary>
    private void OnButotnCloseClick()
    {
        // The callback passed to the cancel request only clears its own reference.
        System.Action temp = null;
        temp = delegate
        {
            temp = null;
        };
        matchData.ReqSeasonMatchCancel(temp);
    }

    /// <summary>
    /// Ignores delta and places the panel at the pointer. The pointer and screen corners are
    /// converted into the parent's local space, and x and y are clamped with the panel's bound
    /// extents before localPosition is set.
    /// </summary>
    private void OnDragWidget(GameObject target, Vector2 delta)
    {
        Camera cameraNgui = Utils.GetUICamera("UIRoot").GetComponent<Camera>();
        Rect camera_rect;
        camera_rect = new Rect();
        camera_rect.center = Vector2.zero;
        camera_rect.size = new Vector2(Screen.width, Screen.height);
        Bounds orginBounds = NGUIMath.CalculateRelativeWidgetBounds(rootTween.transform);
        LeftBottomGPos = cameraNgui.ScreenToWorldPoint(GameObjectTools.LeftBottom(camera_rect));
        RightTopGPos = cameraNgui.ScreenToWorldPoint(GameObjectTools.RightTop(camera_rect));
        LeftBottomGPos = rootTween.transform.parent.InverseTransformPoint(LeftBottomGPos);
        RightTopGPos = rootTween.transform.parent.InverseTransformPoint(RightTopGPos);
        Vector3 chooseTemp = rootTween.transform.position;
        Vector3 mousePos = cameraNgui.ScreenToWorldPoint(Input.mousePosition);
        // The pointer depth is set to the panel's own z before conversion.
        mousePos.z = chooseTemp.z;
        mousePos = rootTween.transform.parent.InverseTransformPoint(mousePos);
        float offsetValue = LeftBottomGPos.x - orginBounds.center.x + orginBounds.extents.x;
        if (mousePos.x < offsetValue)
        {
            mousePos.x = offsetValue;
        }
        offsetValue = RightTopGPos.x - orginBounds.extents.x;
        if (mousePos.x > offsetValue)
        {
            mousePos.x = offsetValue;
        }
        offsetValue = LeftBottomGPos.y - orginBounds.center.y + orginBounds.extents.y;
        if (mousePos.y < offsetValue)
        {
            mousePos.y = offsetValue;
        }
        offsetValue = RightTopGPos.y - orginBounds.extents.y;
        if (mousePos.y > offsetValue)
        {
            mousePos.y = offsetValue;
        }

        rootTween.transform.localPosition = mousePos;
    }
}
