/*
 * Stores an optional close callback in static state, then pushes the Activity scene through
 * SceneManager.
 */
using System;

internal class SceneActivity : SceneGame
{
    public static Action acCloseEvent;
    public static Action acGoAway;
    //活动是front视图，不算在top上面，而且可以测一次开多个，需要特殊标识
    public static bool IsPoped = false;
    public static void createWindow(Action acClose = null)
    {
        acCloseEvent = acClose;
        Singleton<SceneManager>.Instance.PushScene(SceneId.Activity, 0);
    }
}
