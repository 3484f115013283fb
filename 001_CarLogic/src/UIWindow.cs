/*
 * Wires a window's close button to hiding the window and can play an opening animation chosen by a
 * child's name. Both the button and the animated child are found by name under the window. Awake
 * hooks the click, or logs a warning, before calling the base Awake. PlayShowTween is a coroutine
 * that reads the animation type from the child's name after two frame ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 所有windows窗口的抽象化基类，窗口需继承此类
/// 不论是可以同时开启还是不可以同时开启的窗口，都需使用此类作为基类
/// </summary>
public abstract class UIWindow : BaseView
{
    private string ANIMATION_TYPE_PREFIX = "window_anim_";

    private string NODE_PATH_BUTTON_CLOSE = string.Empty;

    private Coroutine cor;

    protected UIButton _ButtonClose;

    protected Transform _RootTween;

    protected UIWindow()
    {

    }

    public UIButton ButtonClose
    {
        get
        {
            // Tries the fixed template path first, then any descendant UIButton named ButtonClose.
            // A miss is not cached, so the search repeats on each access.
            if (_ButtonClose == null)
            {
                var t = transform.Find("RootTween/Template/Close");
                if (t != null)
                {
                    _ButtonClose = t.GetComponent<UIButton>();
                    return _ButtonClose;
                }

                // 再找找，方便之后的查找

                UIButton[] buttonCloses = gameObject.GetComponentsInChildren<UIButton>();

                for (int i = 0, imax = buttonCloses.Length; i < imax; i++)
                {
                    UIButton temp = buttonCloses[i];

                    if (temp != null && temp.name == "ButtonClose")
                    {
                        _ButtonClose = temp;

                        return _ButtonClose;
                    }
                }
            }

            return _ButtonClose;
        }
    }

    public Transform RootTween
    {
        get
        {
            // Returns the first direct child whose lowercased name contains window_anim_,
            // searching again on every access.
            for (int i = 0, imax = transform.childCount; i < imax; i++)
            {
                var tc = transform.GetChild(i);

                if (tc.name.ToLower().Contains(ANIMATION_TYPE_PREFIX))
                {
                    return tc;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 每次重写Awake需调用父类的Awake
    /// </summary>
    public override void Awake()
    {
        if (ButtonClose != null)
        {
            NGUIEvent.AddClick(ButtonClose, OnWindowClose);
        }
        else
        {
            D.LogWarning("找不到关闭按钮");
        }

        base.Awake();
    }

    /// <summary>
    /// 如果是互斥窗口，直接使用显示隐藏，
    /// </summary>
    /// <returns></returns>
    protected IEnumerator PlayShowTween()
    {
        yield return new WaitForEndOfFrame();

        // 不知道为什么Awake里面获得的localscale总是不正确。
        // 很奇怪，非要yield return无参数WaitForEndOfFrame两次才能过这个问题，目前先用着。
        yield return new WaitForEndOfFrame();

        if (RootTween != null)
        {
            var name = RootTween.name;
            name = name.ToLower();

            // Split treats the prefix as a set of separator characters, not one string:
            // "window_anim_1" leaves only "1". Letters outside that set also become tokens, so
            // args[0] is the first such run.
            var args = name.Split(ANIMATION_TYPE_PREFIX.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (args.Length > 0)
            {
                switch (args[0])
                {
                    // Only type 1 plays an animation, a pop-up on the RootTween child; any other
                    // value does nothing.
                    case "1":
                        Utils.ShowPopWindow(RootTween.gameObject, null);
                        break;
                    default:
                        break;
                }
            }
        }
    }
    
    /// <summary>
    /// 关闭窗口
    /// </summary>
    protected virtual void OnWindowClose()
    {
        // 窗口不能再显示直接设置为false
        SetVisable(false);
    }

}
