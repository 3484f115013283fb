/*
 * Loading keys; Global is the only one, with value 0.
 */
using UnityEngine;

public enum LoadingKey
{
    Global,
}
