/*
 * Sender for a UIImageButton that removes itself when the GameObject has none. Otherwise it
 * reports clicks as BUTTON_CLICK after stamping lastClick.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UIImageButtonSender")]
public class UIImageButtonSender : UIMessageSender
{
    private UIImageButton button;

    public UIImageButton Button{
        get { return this.button; }
    }

    // Use this for initialization
    protected override void Init()
    {
        base.Init();

        if (this.button == null)
        {
            button = GetComponent<UIImageButton>();
        }

        if (button == null)
        {
            // base.Init has already registered this sender, so destroying it runs UnInit to undo
            // that.
            Destroy(this);
        }
    }

    protected override void OnClick()
    {
        this.lastClick = Time.time;

        var msg = new UIMessage(this);
        msg.Type = FunctionType.BUTTON_CLICK;
        this.Handler.HandleMessage(msg);
    }
}
