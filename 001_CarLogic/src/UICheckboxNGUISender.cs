/*
 * Replaces Init with an empty body, so this sender takes no handler and never registers by name.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UICheckboxNGUISender")]
public class UICheckboxNGUISender : UIMessageSender
{
    protected override void Init()
    {
    }
}
