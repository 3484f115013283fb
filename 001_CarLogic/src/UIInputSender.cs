/*
 * Sender that caches its UIInput for listeners, such as the INPUT_SUBMIT handler. It removes
 * itself when the GameObject has no UIInput.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UIInputSender")]
public class UIInputSender : UIMessageSender
{
    private UIInput input;

    public UIInput InputBox{
        get { return input; }
    }

    protected override void Init()
    {
        base.Init();

        if (input == null)
        {
            input = GetComponent<UIInput>();
        }

        if (input == null)
        {
            Destroy(this);
        }
    }
}
