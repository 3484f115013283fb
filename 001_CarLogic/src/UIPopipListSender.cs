/*
 * Adds a UIHandler menu entry and exposes a popup list reference; its Init does nothing and skips
 * the base Init.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UIPopipListSender")]
public class UIPopipListSender : UIMessageSender {


    private UIPopupList list;
    public UIPopupList PopupList { get { return list; } }

    protected override void Init()
    {
        
    }
}
