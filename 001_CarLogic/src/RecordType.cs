/*
 * Record kinds: None 0, Courtship 1, SendRing 2.
 */
using UnityEngine;

public enum RecordType
{
    None = 0,
    Courtship = 1,
    SendRing = 2,
}
