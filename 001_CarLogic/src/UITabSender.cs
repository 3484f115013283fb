/*
 * Adds a UIHandler menu entry whose Init is empty and skips the base Init.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UITabSender")]
public class UITabSender : UIMessageSender
{
    protected override void Init()
    {
        
    }
}
