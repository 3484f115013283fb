/*
 * Sender for a UICheckbox_Ex. It removes itself when the GameObject has no such checkbox.
 * Otherwise it points the checkbox's eventReceiver at this GameObject, but only if no receiver was
 * already set.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UICheckBoxExSender")]
public class UICheckBoxExSender : UIMessageSender
{
    private UICheckbox_Ex box;

    public UICheckbox_Ex Checkbox_Ex{
        get { return box; }
    }

    protected override void Init()
    {
        base.Init();
        if (box == null)
        {
            box = GetComponent<UICheckbox_Ex>();
        }
        if (box == null)
        {
            // base.Init has already registered this sender. Destroying it runs OnDestroy and
            // UnInit, which unregisters it again.
            Destroy(this);
        }
        else
        {
            if (box.eventReceiver == null)
            {
                box.eventReceiver = this.gameObject;
            }
        }
    }
}
