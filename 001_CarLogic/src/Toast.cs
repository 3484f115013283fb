/*
 * Records short messages instead of drawing them. Every non-empty text is logged with its mark and
 * duration and appended to Recent. MakeKeyText, Error, Debug and ThrottleShow all end in MakeText.
 * ThrottleShow adds a time gate per text, kept in a static dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 飘字提示: shows a short message; the last ones are kept in Recent.
/// </summary>
public class Toast : Singleton<Toast>, IInit
{
    const int KEEP_COUNT = 20;

    public static readonly List<string> Recent = new List<string>();

    static readonly Dictionary<string, float> lastShowTime = new Dictionary<string, float>();

    public void Init()
    {
    }

    public void InitOBjToast(Action finished)
    {
        if (finished != null)
            finished();
    }

    public static void MakeText(string text, float duration = 2f, ToastMark mark = ToastMark.correct)
    {
        if (string.IsNullOrEmpty(text))
            return;
        D.Log("Toast[" + mark + "," + duration + "]: " + text);
        Recent.Add(text);
        // Dropping the oldest entry after each add keeps Recent at 20 at most, so the 21st text
        // removes the first.
        if (Recent.Count > KEEP_COUNT)
            Recent.RemoveAt(0);
    }

    public static void MakeKeyText(string key, params object[] args)
    {
        MakeText(UIText.Str(key, args));
    }

    public static void Error(string text)
    {
        MakeText(text, 2f, ToastMark.error);
    }

    // 只在Debug版显示
    public static void Debug(string text, params object[] args)
    {
        if (args != null && args.Length > 0)
            text = string.Format(text, args);
        D.Log(text);
        if (EnvUtil.IsDebug())
            MakeText(text);
    }

    // The same text is shown again only after interval seconds.
    public static void ThrottleShow(string text, float interval)
    {
        float last;
        var now = Time.realtimeSinceStartup;
        // With interval 3, a text shown at 10 s is skipped at 12 s and shown again at 13.5 s. A
        // skipped call leaves the stored time unchanged.
        if (lastShowTime.TryGetValue(text, out last) && now - last < interval)
            return;
        lastShowTime[text] = now;
        MakeText(text);
    }
}
