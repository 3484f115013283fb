using UnityEngine;

/// <summary>
/// Forwards the object's UI events to the assigned event delegates.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Event Notify")]
public class UIEventNotify : MonoBehaviour
{
    /// <summary>
    /// Non-null only while a delegate runs. Any event reaching any UIEventNotify during that time
    /// is dropped, so delegates cannot trigger nested forwards.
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
        if (current != null) return;
        current = this;

        if (isOver) onHoverOver.Execute();
        else onHoverOut.Execute();

        // If Execute throws, current is never reset, and every later event on every UIEventNotify
        // is skipped.
        current = null;
    }

    void OnPress(bool pressed)
    {
        if (current != null) return;
        current = this;

        if (pressed) onPress.Execute();
        else onRelease.Execute();

        current = null;
    }

    void OnSelect(bool selected)
    {
        if (current != null) return;
        current = this;

        if (selected) onSelect.Execute();
        else onDeselect.Execute();

        current = null;
    }

    void OnClick()
    {
        if (current != null) return;
        current = this;

        onClick.Execute();

        current = null;
    }

    void OnDoubleClick()
    {
        if (current != null) return;
        current = this;

        onDoubleClick.Execute();

        current = null;
    }

    void OnDragStart()
    {
        if (current != null) return;
        current = this;

        onDragStart.Execute();

        current = null;
    }

    void OnDragEnd()
    {
        if (current != null) return;
        current = this;

        onDragEnd.Execute();

        current = null;
    }

    /// <summary>
    /// The other object is not passed on. The delegate cannot tell which object was dragged over.
    /// </summary>
    void OnDragOver(GameObject go)
    {
        if (current != null) return;
        current = this;

        onDragOver.Execute();

        current = null;
    }

    void OnDragOut(GameObject go)
    {
        if (current != null) return;
        current = this;

        onDragOut.Execute();

        current = null;
    }

    void OnDrag(Vector2 delta)
    {
        if (current != null) return;
        current = this;

        onDrag.Execute();

        current = null;
    }
}
