/*
 * Sender for a UIImageButtonEx that removes itself when the GameObject has none. Otherwise it
 * reports clicks as BUTTON_CLICK after stamping lastClick.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UIImageButtonSenderEx")]
public class UIImageButtonExSender : UIMessageSender
{
    private UIImageButtonEx button;

    public UIImageButtonEx Button
    {
        get { return this.button; }
    }

    // Use this for initialization
    protected override void Init()
    {
        base.Init();

        if (this.button == null)
        {
            button = GetComponent<UIImageButtonEx>();
        }

        if (button == null)
        {
            // base.Init has already registered this sender. Destroying it runs OnDestroy and
            // UnInit, which unregisters it again.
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
