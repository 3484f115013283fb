/*
 * Holds one message box's title, message, button names and type, plus a list of callbacks that
 * Callback invokes in insertion order with the same MsgBoxEvent. More handlers join through
 * Append, and IsSame compares boxes by text and type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRace;
using System.Linq;

public class MsgBoxInfo
{
    public string Title;
    public string Message;
    public string[] ButtonNames;
    public MsgBoxType Type;
    public bool Showed;

    //强制约束传入callback, 但若此call传入外, 内部也添加自定义的callback, 
    private readonly List<Action<MsgBoxEvent>> Callbacks = new List<Action<MsgBoxEvent>>();

    public MsgBoxInfo(string message, MsgBoxType type = MsgBoxType.OK_ONLY, Action<MsgBoxEvent> callback = null)
    {
        Message = message;
        Type = type;
        // The callback is stored even when null; Callback skips null entries.
        Callbacks.Add(callback);
    }

    public MsgBoxInfo(string title, string message, string[] button, Action<MsgBoxEvent> callback = null)
    {
        Title = title;
        Message = message;
        // Exactly one button gives OK_ONLY; any other count gives OK_CANCEL. The button array must
        // not be null.
        Type = button.Length == 1 ? MsgBoxType.OK_ONLY : MsgBoxType.OK_CANCEL;
        ButtonNames = button;
        Callbacks.Add(callback);
    }


    public void Append(Action<MsgBoxEvent> callback)
    {
        // Delegate equality keeps a handler from being added twice, including the one given to the
        // constructor.
        if (!Callbacks.Contains(callback))
            Callbacks.Add(callback);
    }

    public bool IsSame(MsgBoxInfo boxInfo)
    {
        // Buttons, callbacks and Showed are ignored, so boxes with equal title, message and type
        // count as the same.
        return string.Equals(Title, boxInfo.Title) && string.Equals(Message, boxInfo.Message) && Type == boxInfo.Type;
    }

    public void Callback(MsgBoxEvent @event)
    {
        foreach (var action in Callbacks)
        {
            if (action != null)
                action(@event);
        }
    }
}
