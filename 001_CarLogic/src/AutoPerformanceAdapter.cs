/*
 * Decides from frame-rate statistics whether to lower or raise the graphics quality level. It
 * applies the change through PerformanceLevelManager and saves it under the PlayerPrefs key
 * AutoAdjust. DealWithPerformanceLevelByFrameCount scores the statistics with
 * EnvlualePerformanceLevel. Under adaptation strategy 4 it steps the level directly; otherwise it
 * only sets bShouldDownLevel. A later CheckIfShouldDownPerformanceLevel call turns that flag into
 * a one-time message box. Confirming the box, or a 10-second timeout, lowers the level, switches
 * the saved strategy to 4 and sets GlobalConfig.IsHasDownPerformanceLevelTip so the tip is not
 * repeated.
 */
using UnityEngine;
using System.Collections;

public class AutoPerformanceAdapter
{
    static AutoPerformanceAdapter _instance = null;

    /// <summary>
    /// Message box shown by DownPerformanceTip. It is cleared on OK, so a non-null value after 10
    /// seconds means the player has not answered.
    /// </summary>
    private MsgBox msgBoxInstance;
    /// <summary>
    /// Pending downgrade request, set by DealWithPerformanceLevelByFrameCount outside strategy 4
    /// and cleared once the tip is handled or has already been shown.
    /// </summary>
    private bool bShouldDownLevel = false;
    /// <summary>
    ///  实例化性能调节类
    /// </summary>
    public static AutoPerformanceAdapter Insatnce
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AutoPerformanceAdapter();
            }
            return _instance;
        }
    }
    /// <summary>
    ///  是否需要调整
    /// </summary>
    public bool ShouldDownLevel
    {
        get
        {
            return bShouldDownLevel;
        }
        set
        {
            bShouldDownLevel = value;
        }
    }
    /// <summary>
    /// 是否需要降低画质
    /// </summary>
    public void CheckIfShouldDownPerformanceLevel()
    {
        //适配策略 4 自动调节档位 =》 则进入该功能页面则不调整
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.performanType == 4)
        {
            return;
        }

        int Level = Singleton<PerformanceLevelManager>.Instance.CurrentLevel;

        //如果玩家当前还在画质最低档则不调整
        if (Level == 1)
        {
            return;
        }

        if (bShouldDownLevel)
        {
            // The tip appears at most once: if it was already shown, the pending request is
            // dropped instead of asking again.
            if (GlobalConfig.IsHasDownPerformanceLevelTip)
            {
                bShouldDownLevel = false;
            }
            else
            {
                DownPerformanceTip();
            }
        }

    }
    /// <summary>
    ///  获取自动调整的画质档位
    /// </summary>
    public int GetPerformanceLevelByAutoAdjust()
    {  //适配策略 4 等于在自动调节档位
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.performanType == 4)
        {
            // Returns the level saved by the last automatic step, or 0 when none was saved;
            // outside strategy 4 the result is always 0.
            return PlayerPrefs.GetInt("AutoAdjust", 0);
        }
        return 0;
    }
    /// <summary>
    ///  评估画质水平
    /// </summary>
    public int EnvlualePerformanceLevel(float statisticValue, float statisticMoreThan25Fps)
    {
        //降档不升级的情况  返回 0 不调整  1 降档  2 升档
        if (statisticValue > GlobalConfig.referenceValueDown && statisticMoreThan25Fps < GlobalConfig.referenceValueUp)
        {
            // A first score above referenceValueDown together with a second score below
            // referenceValueUp means no change.
            return 0;
        }
        else if (statisticValue < GlobalConfig.referenceValueDown)
        {
            // A first score below referenceValueDown gives 1 whatever the second score is, so a
            // downgrade takes precedence over an upgrade.
            return 1; 
        }
        else if (statisticMoreThan25Fps >= GlobalConfig.referenceValueUp)
        {
            // Reached when the first score is at or above referenceValueDown and the second is at
            // least referenceValueUp.
            return 2;
        }

        // Only reached when the first score equals referenceValueDown exactly and the second is
        // below referenceValueUp.
        return 0;
    }
    /// <summary>
    ///  帧数统计
    /// </summary>
    public void DealWithPerformanceLevelByFrameCount(float lessThan20rRate, float moreThan25Rate)
    {
        //非自动调节档位 =》 已提示过则不需要调整
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.performanType != 4)
        {
            // Outside strategy 4, nothing is evaluated once the tip has been shown; in strategy 4
            // evaluation runs on every call.
            if (GlobalConfig.IsHasDownPerformanceLevelTip)
            {
                return;
            }    
        }
       
        int evulate = EnvlualePerformanceLevel(lessThan20rRate, moreThan25Rate);

        int xmlPerfomanceLevel = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.xmlPerformanLevel;

        if (evulate == 1)
        {
            // The target is one level below the current one and is accepted only while it stays at
            // or above xmlPerformanLevel minus 3. With xmlPerformanLevel 5 and current level 3,
            // the target 2 passes; at current level 2, the target 1 is refused.
            int tLevel = Singleton<PerformanceLevelManager>.Instance.CurrentLevel - 1;
            //自动降档模式  
            if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.performanType == 4)
            {
                if (tLevel >= xmlPerfomanceLevel - 3)
                {
                    DownPerformanceLevel();
                }      
            }
            else
            {
                if (tLevel >= xmlPerfomanceLevel - 3)
                {
                    // Only records the request; the actual downgrade waits until
                    // CheckIfShouldDownPerformanceLevel shows the tip.
                    bShouldDownLevel = true;
                }    
            }
            
        }
        else if (evulate == 2)
        {
            if (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.performanType == 4)
            {
                // Upgrades happen only in strategy 4, and UpPerformanceLevel may still postpone
                // them until enough requests have accumulated.
                UpPerformanceLevel();
            }   
        }
    }
    /// <summary>
    /// 画质降档提示
    /// </summary>
    public void DownPerformanceTip()
    {
        ((MonoBehaviour)Singleton<GlobalDelegate>.Instance.View).StartCoroutine(WaitForTenSeconds());
        string message1 = Singleton<UIText>.Instance.GetTextValue("系统检测到您的游戏不够流畅，为保证最佳体验已自动调整画质，您也可以去游戏设置界面手动调整");
        // OK lowers the level immediately and records that the tip was shown. Clearing
        // msgBoxInstance tells the pending WaitForTenSeconds not to act.
        msgBoxInstance = MsgBox.Show(message1, MsgBoxType.OK_ONLY, delegate(MsgBoxEvent e) {
                    
        if (e == MsgBoxEvent.OK)
        {
            DownPerformanceLevel();
            ((MonoBehaviour)Singleton<GlobalDelegate>.Instance.View).StopCoroutine(WaitForTenSeconds());
            msgBoxInstance = null;
            bShouldDownLevel = false;
            GlobalConfig.IsHasDownPerformanceLevelTip = true;
        }
        });
    }
    /// <summary>
    /// Started on the MonoBehaviour behind GlobalDelegate's View, since this class cannot run
    /// coroutines itself. If the box is still open after 10 seconds, it is dismissed and the same
    /// downgrade as OK is applied.
    /// </summary>
    IEnumerator WaitForTenSeconds()
    {
        yield return new WaitForSeconds(10f);
        if (msgBoxInstance != null)
        {
            msgBoxInstance.Dismiss();
            bShouldDownLevel = false;
            GlobalConfig.IsHasDownPerformanceLevelTip = true;
            DownPerformanceLevel();
        }
    }
    /// <summary>
    /// 降低效果
    /// </summary>
    private void DownPerformanceLevel()
    {
        // A saved AutoAdjust value caps the new level: current level 4 with AutoAdjust 2 gives 2
        // rather than 3. An AutoAdjust of 0 means no cap.
        int autoAdjstCount = UnityEngine.PlayerPrefs.GetInt("AutoAdjust", 0);
        int tLevel = Singleton<PerformanceLevelManager>.Instance.CurrentLevel - 1;

        if (tLevel > autoAdjstCount && autoAdjstCount != 0)
        {
            tLevel = autoAdjstCount;
        }

        // Level 1 is the floor, so nothing changes when the target falls below it.
        if (tLevel >= 1)
        {
            UnityEngine.PlayerPrefs.SetInt("AutoAdjust", tLevel);
            Singleton<PerformanceLevelManager>.Instance.ApplyLevel(tLevel);
            Singleton<PerformanceLevelManager>.Instance.CurrentLevel = tLevel;
            // After any automatic downgrade the saved strategy is forced to 4, so later statistics
            // are handled automatically rather than through the tip.
            string performanceLevelStr = UnityEngine.PlayerPrefs.GetString("configPerformanType");
            //切换为适配策略 4 自动调节档位
            if (string.IsNullOrEmpty(performanceLevelStr) || performanceLevelStr.ToInt32() != 4)
            {
                UnityEngine.PlayerPrefs.SetString("configPerformanType", 4.ToString());
                Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.performanType = 4;
            }
        }
    }
    /// <summary>
    /// 升级
    /// </summary>
    private void UpPerformanceLevel()
    {
        // An upgrade never goes above the configured xmlPerformanLevel.
        int UpLevel = Singleton<PerformanceLevelManager>.Instance.CurrentLevel + 1;       //预期升级额档位

        int xmlPerfomanceLevel = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.xmlPerformanLevel;
      
        if (UpLevel <= xmlPerfomanceLevel)
        {
            // AutoAdjustUpCount is stored in PlayerPrefs and resets only on an actual upgrade.
            // With referenceUpCount 3, the first two requests only count and the third raises the
            // level by one.
            int tCount = UnityEngine.PlayerPrefs.GetInt("AutoAdjustUpCount", 0);
            //达到等待次数可以升级
            if (tCount + 1 == GlobalConfig.referenceUpCount)
            {
                UnityEngine.PlayerPrefs.SetInt("AutoAdjust", UpLevel);
                UnityEngine.PlayerPrefs.SetInt("AutoAdjustUpCount", 0);
                Singleton<PerformanceLevelManager>.Instance.ApplyLevel(UpLevel);
                Singleton<PerformanceLevelManager>.Instance.CurrentLevel = UpLevel;
            }
            //未达到次数 继续等待
            else
            {
                UnityEngine.PlayerPrefs.SetInt("AutoAdjustUpCount", tCount + 1);
            }
        }
    }
    /// <summary>
    ///  FPS 展示
    /// </summary>
    public void SetFpsShow()
    {
        #region 策划模式
        RaceMode race = RaceMode.PVP;
        string[] raceText = System.Enum.GetNames(race.GetType());
        for (int race_key = 0; race_key < raceText.Length; race_key++)
        {
            // Each RaceMode name is paired, by its position in the name list, with the key
            // RaceMode plus that index. Non-zero values are written to FPSShower.Messages under
            // the name; zero entries are left untouched.
            int on = PlayerPrefs.GetInt("RaceMode" + race_key.ToString(), 0);
            if (on != 0)
            {
                FPSShower.Messages[raceText[race_key]] = on.ToString();

            }
        }
        #endregion
    }
    /// <summary>
    ///  是否在赛车界面
    /// </summary>
    public bool bInRace()
    {
        // Returns false while no scene is loaded.
        if (Singleton<SceneManager>.Instance.CurrentScene != null)
        {
            return Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.CommonRace;
        }
        return false;
    }
}
