/*
 * Relays NGUI input messages on this object to the matching EventDelegate fields. Each handler
 * sets the static current to this component for the duration of the call, so callbacks can read
 * which notifier fired, and clears it in finally. While current is set, an event arriving at any
 * UIEventNotify is dropped, so a callback that raises another notifier's event does not nest.
 */
using UnityEngine;

/// <summary>
/// Forwards the object's UI events to the assigned event delegates.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Event Notify")]
public class UIEventNotify : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances, and non-null only while a dispatch is running.
    /// </summary>
    static public UIEventNotify current;

	public EventDelegate onHoverOver;
	public EventDelegate onHoverOut;
	public EventDelegate onPress;
	public EventDelegate onRelease;
	public EventDelegate onSelect;
	public EventDelegate onDeselect;

	public EventDelegate onClick;
	public EventDelegate onDoubleClick;

	public EventDelegate onDragStart;
	public EventDelegate onDragEnd;
	public EventDelegate onDragOver;
	public EventDelegate onDragOut;
	public EventDelegate onDrag;

    void OnHover(bool isOver)
    {
        // Re-entry guard: returns without firing when another dispatch is already running.
        if (current != null) return;
        current = this;

        try
        {
            if (isOver) onHoverOver.Execute();
            else onHoverOut.Execute();
        }
        finally
        {
            // The finally block clears current even when a callback throws; if it stayed set,
            // every later event would be dropped.
            current = null;
        }
    }

    void OnPress(bool pressed)
    {
        if (current != null) return;
        current = this;

        try
        {
            if (pressed) onPress.Execute();
            else onRelease.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnSelect(bool selected)
    {
        if (current != null) return;
        current = this;

        try
        {
            if (selected) onSelect.Execute();
            else onDeselect.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnClick()
    {
        if (current != null) return;
        current = this;

        try
        {
            onClick.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnDoubleClick()
    {
        if (current != null) return;
        current = this;

        try
        {
            onDoubleClick.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnDragStart()
    {
        if (current != null) return;
        current = this;

        try
        {
            onDragStart.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnDragEnd()
    {
        if (current != null) return;
        current = this;

        try
        {
            onDragEnd.Execute();
        }
        finally
        {
            current = null;
        }
    }

    /// <summary>
    /// The GameObject argument is not passed on; onDragOver executes without it.
    /// </summary>
    void OnDragOver(GameObject go)
    {
        if (current != null) return;
        current = this;

        try
        {
            onDragOver.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnDragOut(GameObject go)
    {
        if (current != null) return;
        current = this;

        try
        {
            onDragOut.Execute();
        }
        finally
        {
            current = null;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (current != null) return;
        current = this;

        try
        {
            onDrag.Execute();
        }
        finally
        {
            current = null;
        }
    }
}
