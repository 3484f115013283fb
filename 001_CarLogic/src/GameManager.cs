/*
 * Lazily created singleton. InitScreenResolution reapplies the current screen size in fullscreen
 * mode.
 */
using UnityEngine;

//游戏全局设置类
public class GameManager
{
    //单例
    private static GameManager mInstrance;
    public static GameManager Instrance
    {
        get
        {
            // The first access creates the instance, and later accesses return it.
            if (mInstrance == null)
            {
                mInstrance = new GameManager();
            }

            return mInstrance;
        }
    }

    //游戏初始化设置
    public void InitScreenResolution()
    {
        Screen.SetResolution(Screen.width, Screen.height, true);
    }

    public void SwitchScreenOrNormalResolution(bool isFullScreen)
    {
    }
}
