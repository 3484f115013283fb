/*
 * Carries one event from a sender to the handler's listeners: the sender, the event type, and a
 * payload whose type depends on the event.
 */
using System;
using UnityEngine;

public class UIMessage
{
    public UIMessageSender Script;
    public FunctionType Type;
    public object ExtraData;

    public UIMessage(UIMessageSender w = null)
    {
        Script = w;    
    }
}
