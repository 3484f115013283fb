/*
 * Login states with explicit values, NONE 0 through CHANGE_ACCOUT 3.
 */
using UnityEngine;

public enum LoginState
{
    NONE = 0,
    HAS_NOT_ACCOUNT = 1,
    BIND_ACCOUT = 2,
    CHANGE_ACCOUT = 3,
}
