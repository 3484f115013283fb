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
    BLACKGROUND_CLICK,
    // Other names the callers give the OK button.
    OK = OK_CLICK, Ok = OK_CLICK, OK_EVT = OK_CLICK, YES = OK_CLICK, Yes = OK_CLICK, BTN_YES = OK_CLICK, CONFIRM = OK_CLICK, BUTTON1 = OK_CLICK
}
