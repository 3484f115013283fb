/*
 * Press states; None is last, so a default of 0 reads as StaticLongPress.
 */
using UnityEngine;

public enum LongPressState
{
    StaticLongPress,
    DragLongPress,
    Drag,
    None,
}
