using UnityEngine;

public enum MsgBoxType
{
    OK_ONLY,
    OK_CANCEL,
    THREE_BUTTONS
}

public enum MsgBoxEvent
{
    OK_CLICK,
    CANCEL_CLICK,
    OTHER_CLICK,
    /// <summary>
    /// BLACKGROUND_CLICK is 3, separate from the three button clicks.
    /// </summary>
    BLACKGROUND_CLICK
}
