// Stand-in for the FingerGestures input plug-in: keeps the handlers the game adds; with no touch device here no gesture is raised.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);

    [Flags]
    public enum SwipeDirection
    {
        None = 0,
        Right = 1 << 0,
        Left = 1 << 1,
        Down = 1 << 3,
    }

    public interface IFingerList
    {
        int Count { get; }
    }

    class FingerList : List<int>, IFingerList { }

    static readonly FingerList touches = new FingerList();

    public static IFingerList Touches { get { return touches; } }

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event Action<int, Vector2> OnFingerDragEnd;
    public static event Action<int, Vector2> OnFingerLongPress;
    public static event Action<int, Vector2, SwipeDirection, float> OnFingerSwipe;
    public static event Action<Vector2, Vector2, float> OnPinchMove;
    public static event Action OnFingersUpdated;
}

// Stand-in for FingerGestures' GestureRecognizer base (a component here, as FGComponent is the game's own).
public abstract class GestureRecognizer : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected abstract int GetRequiredFingerCount();
}
