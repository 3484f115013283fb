/*
 * Editor-only assertion helpers: the Conditional attribute removes every call to these methods
 * from builds without UNITY_EDITOR, so the arguments at the call site are not evaluated there
 * either.
 */
using UnityEngine;
using System.Diagnostics;
using System;

public class DebugExt
{
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool exp)
    {
        if (!exp)
        {
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool exp, System.Action callback)
    {
        // The callback runs only when the condition is false and a callback was given.
        if (!exp)
        {
            if(callback != null)
                callback();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool exp, string log)
    {
        if (!exp)
        {
        }
    }

    [Conditional("UNITY_EDITOR")]
    private static void LogAndBreak(string log)
    {
        D.LogError(log);
        UnityEngine.Debug.Break();
    }
}
