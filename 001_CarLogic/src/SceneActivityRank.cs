/*
 * Stores the given callback in a static field, then pushes the ActivityRank scene.
 */
using System;

class SceneActivityRank : SceneGame
{
    public static void createWindow(Action<UIRankPrefabViewCtrl> callback)
    {
        SceneActivityRank.callback = callback;
        Singleton<SceneManager>.Instance.PushScene(SceneId.ActivityRank, 0);
    }
    public static Action<UIRankPrefabViewCtrl> callback = null;
}
