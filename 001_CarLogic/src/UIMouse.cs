/*
 * Drives an on-screen cursor from stick-style input instead of a real mouse, and turns its confirm
 * key into NGUI hover, click, press and scroll events. Create builds a persistent UI root and
 * parents the cursor under that root's camera; Start then caches the screen edges that bound
 * cursor travel. Each Update runs gesture, hover, press and release handling in that order, then
 * records which drag scroll view was under the cursor when confirm went down. While confirm is
 * held over a scroll view, or while the 3D main-page background is being dragged, stick input
 * scrolls or rotates instead of moving the cursor. All hit tests go through TryGetComponent, which
 * also records the hit object in HoverObject for the send calls that follow it.
 */
using UnityEngine;


public class UIMouse : MonoBehaviour
{
    /// <summary>
    /// Single cursor instance; once set, Create returns it instead of building another root.
    /// </summary>
    private static UIMouse _instance;
    private static GameObject _root;

    public UISprite Sprite;
    
    private GameObject HoverObject;
    
    private Vector3 _leftBottomPoint; //移动边界：左下
    private Vector3 _rightTopPoint; //移动边界：右上

    /// <summary>
    /// Set when the stick moves while confirm is held over a scroll view, so ProcessMouseDown skips
    /// the click for that release; Update clears it on release.
    /// </summary>
    private bool _isScrolling;
    /// <summary>
    /// Recomputed every frame by ProcessGuesture; while true, stick input goes to the background
    /// model rather than the cursor.
    /// </summary>
    private bool _is3DBgPlaying;

    private UIButton _hoverObjectLast;
    private UIDragScrollView _currentDragScrollView;

    private UIButton _lastBtn;
    private UIButtonSender _lastBtnSender;
    private UIEventListener _listener;
    private UIEventNotify _notify;
    private UIEventTrigger _trigger;

    public UIMouse()
    {
    }

    /// <summary>
    /// Returns null when mouse mode is off in GlobalConfig, so callers must check the result.
    /// </summary>
    public static UIMouse Create()
    {

        if (GlobalConfig.IsUsingMouse == false) return null;

        if (_instance == null)
        {
            var uiroot = Instantiate(Resources.Load(@"Public/UI/Prefabs/UIRoot")) as GameObject;
            uiroot.gameObject.name = "UIRoot";
            uiroot.transform.position = Vector3.zero + new Vector3(10.0f, 0f, -10.0f);
            
            DontDestroyOnLoad(uiroot);

            var mouse = Instantiate(Resources.Load(@"UIPrefabs/Common/Mouse")) as GameObject;
            _instance = mouse.GetComponent<UIMouse>();
            _root = uiroot;

            var cb = uiroot.Find<Transform>(@"Camera");
            var cameraBuffer = cb.GetComponent<Camera>();
            // Clearing only depth lets this camera, at depth 13, draw over cameras with lower
            // depth without wiping their image, so the cursor sits above that UI.
            cameraBuffer.clearFlags = CameraClearFlags.Depth;
            cameraBuffer.depth = 13;

            // Identity local scale and position under the UI camera put the cursor in that
            // camera's local space, the space that Start's bounds and Update's movement use.
            mouse.transform.parent = cb;
            mouse.transform.localScale = Vector3.one;
            mouse.transform.localPosition = Vector3.zero;

            return _instance;
        }
        else
        {
            return _instance;
        }
    }

    public static void Destroy()
    {
    }

    private void Start()
    {
        NGUIToolsExt.ScreenBorderLocalPos(transform, out _leftBottomPoint, out _rightTopPoint);
    }

    float Velocity
    {
        get
        {
            return InputGameMouse.Vecility;
        }
    }

    float VelocityScroll
    {
        get
        {
            return InputGameMouse.VecilityScroll;
        }
    }


    /// <summary>
    /// Projects the cursor's world position to screen space for each NGUI camera in list order and
    /// returns the first T found on the hit object. A 2D raycast is tried first; if it hits
    /// nothing, a 3D raycast is tried, falling back to UICamera.fallThrough. HoverObject is set
    /// only on success, so after a failed call it still holds the previous hit.
    /// </summary>
    private T TryGetComponent<T>() where T : Component
    {
        for (int i = 0; i < UICamera.list.size; ++i)
        {
            var camera = UICamera.list[i];
            var pt = camera.GetComponent<Camera>().WorldToScreenPoint(transform.position);
            
            // Raycast2D fills UICamera.lastHit2D and sets hoveredObject, which is read straight
            // after.
            var go = UICamera.Raycast2D(pt, ref UICamera.lastHit2D) ? UICamera.hoveredObject : null;


            // 如果碰撞体没返回，检测一下看看被操作的到底是不是view的碰撞体
            if (go == null)
            {
                go = (UICamera.Raycast(pt) ? UICamera.hoveredObject : UICamera.fallThrough);
            }

            var result = go != null ? go.GetComponent<T>() : null;

            if (result != null)
            {
                HoverObject = result.gameObject;
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// ProcessMouseDown must run before the release block below resets _isScrolling, so a release
    /// that ends a scroll does not also click. Press and release both key off KeyUpConfirm, so a
    /// target gets OnPress(true) and OnPress(false) in the same frame.
    /// </summary>
    void Update()
    {
        ProcessGuesture();

        ProcessHover();
        ProcessMouseDown();
        processMouseUp();

        if (InputGameMouse.KeyDownConfirm())
        {
            // Captured once at press, so scrolling stays bound to this view even if the cursor
            // leaves it while confirm is held.
            _currentDragScrollView = TryGetComponent<UIDragScrollView>();
        }

        if (InputGameMouse.KeyUpConfirm())
        {
            // Tells the captured view its drag ended; views with no handler attached are skipped.
            if (_currentDragScrollView != null && _currentDragScrollView.scrollView.onDragFinished != null)
            {
                _currentDragScrollView.scrollView.onDragFinished();
            }

            _currentDragScrollView = null;
            _isScrolling = false;
        }


        // 3D首页背景
        //有操作窗口移动
        if (_is3DBgPlaying == false && (InputGameMouse.KeyConfirm() == false || _currentDragScrollView == null))
        {
            // Each held direction moves one Velocity step per frame, clamped to the cached bounds;
            // e.g. with x at 95, right bound 100 and Velocity 10, Min(100, 105) leaves x at 100.
            // Opposite directions both apply and can cancel out.
            var position = transform.localPosition;

            if (InputGameMouse.JoyStickLeft())
            {
                if (transform.localPosition.x > _leftBottomPoint.x)
                {
                    position.x = Mathf.Max(_leftBottomPoint.x, position.x - Velocity);
                }
            	
            }
            if (InputGameMouse.JoyStickRight())
            {
            	
                if (transform.localPosition.x < _rightTopPoint.x)
                {
                    position.x = Mathf.Min(_rightTopPoint.x, position.x + Velocity);
                }
                
            }

            if (InputGameMouse.JoyStickUp())
            {
                if (transform.localPosition.y < _rightTopPoint.y)
                {
                    position.y = Mathf.Min(_rightTopPoint.y, position.y + Velocity);
                }
            }
            if (InputGameMouse.JoyStickDown())
            {
                if (transform.localPosition.y > _leftBottomPoint.y)
                {
                    position.y = Mathf.Max(_leftBottomPoint.y, position.y - Velocity);
                }
            }

            transform.localPosition = position;
        }
        else
        {	
            // Any stick motion during the drag marks the press as a scroll, so the coming release
            // is not treated as a click.
            if (InputGameMouse.JoySticking()) _isScrolling = true;
            ProcessScroll();
        }
    }


    /// <summary>
    /// Acts only when the main 3D background controller is loaded and its model shower exists.
    /// Dragging is active while the model is not playing and confirm is held; each frame it then
    /// sends a fixed step of 10 per axis, with right taking precedence over left and up over down,
    /// e.g. right plus up sends (10, 10).
    /// </summary>
    private void ProcessGuesture()
    {
        //手势
        if (UI3DBgMainViewCtrl.IsLoad && UI3DBgMainViewCtrl.Instance != null
            && UI3DBgMainViewCtrl.Instance._UI3DModelShower != null)
        {
            //首页3D背景播放中
            var isPlaying = UI3DBgMainViewCtrl.Instance._UI3DModelShower.IsPlaying;

            _is3DBgPlaying = isPlaying == false && InputGameMouse.KeyConfirm();

            if (_is3DBgPlaying)
            {
                var deltaPosition = Vector2.zero;

                if (InputGameMouse.JoyStickRight())
                {
                    deltaPosition.x = 10;
                }
                else if (InputGameMouse.JoyStickLeft())
                {
                    deltaPosition.x = -10;
                }

                //上下
                if (InputGameMouse.JoyStickUp())
                {
                    deltaPosition.y = 10;
                }
                else if (InputGameMouse.JoyStickDown())
                {
                    deltaPosition.y = -10;
                }

                if (deltaPosition != Vector2.zero)
                {
                    UI3DBgMainViewCtrl.Instance._UI3DModelShower.FingerGestures_OnFingerDragMove(
                        0
                        , Vector2.zero
                        , deltaPosition
                        );
                }
            }
        }
    }


    /// <summary>
    /// Sends OnHover only to the previous frame's button: true if the cursor is still on it, false
    /// once it has left. A newly hovered button hears nothing until the next frame; e.g. reaching A
    /// sends nothing, staying on A sends A OnHover(true), and moving off sends A OnHover(false).
    /// </summary>
    private void ProcessHover()
    {
        var hoverObj = TryGetComponent<UIButton>();

        if (null != _hoverObjectLast)
        {
            _hoverObjectLast.SendMessage("OnHover", _hoverObjectLast == hoverObj, SendMessageOptions.DontRequireReceiver);
        }

        _hoverObjectLast = hoverObj;
    }

    /// <summary>
    /// Resets the wheel factor on every call, then scrolls by VelocityScroll: left or up scroll
    /// negative, right or down positive, with left and up checked first.
    /// </summary>
    private void ProcessScroll()
    {
        if (_currentDragScrollView == null)
            return;

        var scrollView = _currentDragScrollView.scrollView;
        if (scrollView == null)
            return;

        scrollView.scrollWheelFactor = 0.25f;

        if (InputGameMouse.JoyStickLeft() || InputGameMouse.JoyStickUp())
        {
            scrollView.Scroll(-VelocityScroll);
        }
        else if (InputGameMouse.JoyStickRight() || InputGameMouse.JoyStickDown())
        {
            scrollView.Scroll(VelocityScroll);
        }
    }

    /// <summary>
    /// Runs on confirm release unless the press became a scroll. Targets are tried in a fixed
    /// priority (toggle, input, button, event notify, button sender, listener, trigger), and the
    /// first hit wins; each TryGetComponent call raycasts again. Pressable targets are stored so
    /// processMouseUp can send the matching OnPress(false).
    /// </summary>
    private void ProcessMouseDown()
    {
        //摇杆
        if (InputGameMouse.KeyUpConfirm() == false || _isScrolling) return;

        var toggle = TryGetComponent<UIToggle>();
        if (null != toggle)
        {
            // Toggles and inputs get their message on HoverObject, the object the successful
            // TryGetComponent just hit.
            HoverObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            return;
        }

        var checknum = TryGetComponent<UIInput>();
        if (null != checknum)
        {
            HoverObject.SendMessage("OnSelect", true);
            return;
        }

       

        var btn = TryGetComponent<UIButton>();
        if (btn != null)
        {
            // The button keeps its Pressed look until processMouseUp restores Normal.
            _lastBtn = btn;
            btn.SetState(UIButtonColor.State.Pressed, false);
            if (null != btn) btn.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (null != btn) btn.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return;
        }

        var notify = TryGetComponent<UIEventNotify>();
        if (notify != null)
        {
            _notify = notify;
            if (null != notify) notify.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (null != notify) notify.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return;
        }


        var btnSender = TryGetComponent<UIButtonSender>();
        if (btnSender != null)
        {
            _lastBtnSender = btnSender;
            if (null != btnSender) btnSender.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (null != btnSender) btnSender.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return;
        }

        var listener = TryGetComponent<UIEventListener>();
        if (null != listener)
        {
            _listener = listener;
            if (null != listener) listener.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (null != listener) listener.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return;
        }

        var trigger = TryGetComponent<UIEventTrigger>();
        if (null != trigger)
        {
            _trigger = trigger;
            if (null != trigger) trigger.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (null != trigger) trigger.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
        
    }

    /// <summary>
    /// Releases every remembered target: each gets OnPress(false) and is cleared, and the button is
    /// also set back to Normal. Because it shares the KeyUpConfirm gate with ProcessMouseDown and
    /// runs right after it, a press is undone in the same frame.
    /// </summary>
    private void processMouseUp()
    {
        if (InputGameMouse.KeyUpConfirm() == false) return;

        if (null != _lastBtn)
        {
            _lastBtn.SetState(UIButtonColor.State.Normal, false);
            _lastBtn.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            _lastBtn = null;
        }

        if (null != _notify)
        {
            _notify.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            _notify = null;
        }

        if (null != _lastBtnSender)
        {
            _lastBtnSender.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            _lastBtnSender = null;
        }

        if (null != _listener)
        {
            _listener.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            _listener = null;
        }

        if (null != _trigger)
        {
            _trigger.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            _trigger = null;
        }
    }

}
