using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源加载进度: the loading state of a scene or race load, and the tips shown meanwhile.
/// </summary>
public class ResLoading : Singleton<ResLoading>, IInit
{
    private static float progress;
    private static List<string> tips;

    /// <summary>
    /// 0 to 1; 1 means loaded
    /// </summary>
    public static float Progress
    {
        get { return progress; }
        set { progress = Mathf.Clamp01(value); }
    }

    public static bool IsShowing { get; private set; }

    /// <summary>
    /// Seconds the shown progress takes to reach the simulation target.
    /// </summary>
    public float SimulationTime { get; private set; }
    public float SimulationProgress { get; private set; }

    public static void InitInstance(Action finished)
    {
        var inst = Instance;
        if (finished != null)
            finished();
    }

    public void Init()
    {
        IsShowing = false;
        progress = 0;
    }

    public void ShowLoading(float simulationTime)
    {
        IsShowing = true;
        progress = 0;
        SimulationTime = simulationTime;
        SimulationProgress = 0;
    }

    public void SetSimulationProgress(float target, bool reset)
    {
        if (reset)
            progress = 0;
        SimulationProgress = Mathf.Clamp01(target);
    }

    public static void DismissLoading()
    {
        IsShowing = false;
    }

    /// <summary>
    /// 加载提示, one a line of loading_tips.txt
    /// </summary>
    public static List<string> GetResLoadingTips()
    {
        if (tips == null)
        {
            tips = new List<string>();
            var text = Singleton<CarRaceGlobal.GlobalData>.Instance.XmlLoadingTips;
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var line in text.Split('\n'))
                {
                    if (line.Trim().Length > 0)
                        tips.Add(line);
                }
            }
        }
        return tips;
    }

    public static void ClearLoadingTips()
    {
        tips = null;
    }
}
