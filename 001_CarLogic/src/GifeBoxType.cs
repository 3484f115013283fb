/*
 * Three box states, cannot 0, can 1 and gotten 2, visible only inside this assembly.
 */
using UnityEngine;

internal enum GifeBoxType
{
    cannot,
    can,
    gotten,
}
