/*
 * Scene wrapper for the flash sale, with default loading, enter and exit behavior. Pause sets a
 * static flag and locks a named open/close pairing for the calling scene, handing Lock a callback
 * that clears the flag. Resume unlocks that pairing for the same scene name.
 */
using UnityEngine;
public class SceneFlashSale : SceneGame
{
    public SceneFlashSale()
    {

    }

    //是否可加载
    public override bool Loadable(int subId, out string msg)
    {
		msg = null;
        return true;
    }

    //进入场景
    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
    }

    //退出场景
    public override void OnExit()
    {
        base.OnExit();
    }

    static bool pauseGlobalFlashSale = false;
	public static void Pause(string fromSceneName)
	{
		pauseGlobalFlashSale = true;

		OpenClosePairing.Create("限时礼包").Lock (fromSceneName, () => {
			pauseGlobalFlashSale = false;
		});
    }
    public static void Resume(string fromSceneName)
    {
		OpenClosePairing.Create("限时礼包").Unlock (fromSceneName);
    }
}
