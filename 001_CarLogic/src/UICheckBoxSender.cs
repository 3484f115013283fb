/*
 * Replaces Init with an empty body, so this sender takes no handler and never registers by name.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UICheckBoxSender")]
public class UICheckBoxSender : UIMessageSender
{
    protected override void Init()
    {
    }
}
