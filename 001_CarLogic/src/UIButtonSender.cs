/*
 * Sender for a UIButton that reports clicks as BUTTON_CLICK instead of the base COMMON_CLICK, and
 * presses as BUTTON_PRESS with the pressed flag as payload. It also keeps the last press state and
 * the cached UIButton for listeners to read.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UIButtonSender")]
public class UIButtonSender : UIMessageSender {

    private UIButton button;
    private bool pressed;

    public UIButton Button{
        get{ return this.button; }
    }

    public bool IsPressed
    {
        get { return this.pressed; }
    }

	// Use this for initialization
	protected override void Init () {
        // Base Init must run first, because it picks the handler and registers this sender before
        // the button is looked up.
        base.Init();

        if (this.button == null) button = GetComponent<UIButton>();
	}

    protected override void OnClick()
    {
        this.lastClick = Time.time;

        var msg = new UIMessage(this);
        msg.Type = FunctionType.BUTTON_CLICK;
        this.Handler.HandleMessage(msg);
    }

    protected override void OnPress(bool isPressed)
    {
        // The flag is updated even while the component is disabled. Only the message is suppressed
        // then.
        pressed = isPressed;
        if (this.enabled)
        {
            var msg = new UIMessage(this);
            msg.Type = FunctionType.BUTTON_PRESS;
            msg.ExtraData = isPressed;
            handler.HandleMessage(msg);
        }
    }
}
