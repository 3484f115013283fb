/*
 * Key states stored as int, with DOWN 0 and UP 1.
 */
using UnityEngine;

public enum KeyState : int
{
    DOWN = 0,
    UP,
}
