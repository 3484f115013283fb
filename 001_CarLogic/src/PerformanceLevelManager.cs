/*
 * Init must run first to fill the level table. LoadDeviceCfg then sets CurrentLevel from the
 * stored setting or, when that is negative, from device detection. SetEffectConfig or ApplyLevel
 * pushes that level's row into QualitySettings, the shader LOD and GlobalConfig. The applied row
 * is kept in _current, which the getters and AutoToSetUIResolution read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the device's performance level from the conditions table (once, then kept in the
/// settings) and applies a level's row of the level config to quality, shader LOD and the
/// GlobalConfig switches. Scenes ask for the UI resolution of the level through
/// AutoToSetUIResolution, which raises OnSetResolutionFinished.
/// </summary>
public class PerformanceLevelManager : Singleton<PerformanceLevelManager>, IInit
{
    private Dictionary<int, PerformanceLevelConfig> _configs = new Dictionary<int, PerformanceLevelConfig>();
    private PerformanceLevelConfig _current;

    public bool IsLoadedConfig;
    public bool WaitForUIResolution;
    public Action OnSetResolutionFinished;
    public int CurrentLevel { get; set; }

    public int CurrentAntiAliasing { get { return _current != null ? _current.AntiAliasing : 0; } }
    public float CopsItemLayerCullScale { get { return _current != null ? _current.CopsItemLayerCullScale : 0f; } }

    public void Init()
    {
        _configs.Clear();
        foreach (PerformanceLevelConfig cfg in TableReader.GetInfos<PerformanceLevelConfig>(null))
        {
            // Rows are keyed by level; a repeated level keeps the last row.
            _configs[cfg.PerformanceLevel] = cfg;
        }
    }

    public void LoadDeviceCfg()
    {
        CarLogic.Settings settings = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings;
        // A negative stored level means none has been chosen, so detection runs only until a level
        // is saved.
        if (settings.xmlPerformanLevel < 0)
        {
            settings.xmlPerformanLevel = DeviceLevel();
        }
        CurrentLevel = settings.xmlPerformanLevel;
    }

    /// <summary>
    /// The highest level whose conditions for this OS the device meets; 1 when none does.
    /// </summary>
    private int DeviceLevel()
    {
        // Every platform other than iPhone, the editor included, is matched against the android
        // rows; the table's OS column is compared in lower case.
        string os = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        List<PerformanceLevelConditions> list = new List<PerformanceLevelConditions>();
        foreach (PerformanceLevelConditionsInfo info in TableReader.GetInfos<PerformanceLevelConditionsInfo>(i => i.OS.ToLower() == os))
        {
            list.Add(new PerformanceLevelConditions(info.PerformanceLevel, info.CpuCoreMin, info.CpuCoreMax, info.CpuFrequencyMin, info.CpuFrequencyMax,
                info.MemorySizeMin, info.MemorySizeMax, info.ResolutionWidthMin, info.ResolutionWidthMax));
        }
        list.Sort();
        foreach (PerformanceLevelConditions cond in list)
        {
            // Conditions are tested in sorted order and the first one met decides. The inputs are
            // core count, CPU frequency in MHz, memory in MB and screen width in pixels.
            if (cond.Satisfied(SystemInfo.processorCount, SystemInfo.processorFrequency, SystemInfo.systemMemorySize, Screen.width))
            {
                return cond.GetLevel();
            }
        }
        return 1;
    }

    public void SetEffectConfig()
    {
        ApplyLevel(CurrentLevel);
    }

    public void ApplyLevel(int level)
    {
        // On an unknown level TryGetValue sets _current to null. The previously applied settings
        // then stay in force, CurrentAntiAliasing and CopsItemLayerCullScale read 0, and
        // AutoToSetUIResolution leaves the resolution alone. CurrentLevel is not changed here.
        if (!_configs.TryGetValue(level, out _current))
        {
            return;
        }
        QualitySettings.SetQualityLevel(_current.QualityLevel);
        Shader.globalMaximumLOD = _current.ShaderLOD;
        GlobalConfig.CarShadow = _current.CarShadow;
        GlobalConfig.RaceLighting = _current.RaceLighting;
        GlobalConfig.RaceFogOn = _current.RaceFog;
        GlobalConfig.LowPhysicsRate = _current.LowPhysicsRate;
        GlobalConfig.LowGasEffect = _current.LowGasEffect;
        GlobalConfig.OtherLowGasEffect = _current.OtherLowGasEffect;
        GlobalConfig.MainSceneMirror = _current.MainSceneMirror;
        GlobalConfig.DynamicBone = _current.DynamicBone;
        GlobalConfig.ItemViewQualityHigh = _current.ItemViewQualityHigh;
        GlobalConfig.RaceShaderLOD = _current.RaceShaderLOD;
        GlobalConfig.RaceOtherShaderLOD = _current.RaceOtherShaderLOD;
        GlobalConfig.HideRacerDressEffects = _current.HideRacerDressEffects;
        GlobalConfig.HideOtherRacerDressEffects = _current.HideOtherRacerDressEffects;
        GlobalConfig.fParticleReduceRate = _current.ParticleReduceRate;
        GlobalConfig.IgnoreCollisionWithWall = _current.IgnoreCollisionWithWall;
        GlobalConfig.HideItemBoxDistance = _current.HideItemBoxDistance;
        GlobalConfig.HideSpeedUpDistance = _current.HideSpeedUpDistance;
        GlobalConfig.MapColorFilter = _current.MapColorFilter;
        GlobalConfig.LayerCullingRatio = _current.LayerCullingRatio;
        GlobalConfig.IsRearMirrorToggleActive = _current.RearMirrorToggle;
        GlobalConfig.IsMotionBlurToggleActive = _current.MotionBlurToggle;
    }

    /// <summary>
    /// Limits the screen width to the level's UI maximum, keeping the aspect ratio.
    /// </summary>
    public void AutoToSetUIResolution()
    {
        if (_current != null && _current.UIResolutionMaxWidth > 0 && Screen.width > _current.UIResolutionMaxWidth)
        {
            // The height is scaled in integer arithmetic, multiplying first: 2400x1080 with a
            // maximum of 1280 gives 1080 * 1280 / 2400 = 576, so the screen becomes 1280x576 full
            // screen.
            Screen.SetResolution(_current.UIResolutionMaxWidth, Screen.height * _current.UIResolutionMaxWidth / Screen.width, true);
        }
        // The wait flag is cleared and the callback raised even when the resolution was left as it
        // was.
        WaitForUIResolution = false;
        if (OnSetResolutionFinished != null)
        {
            OnSetResolutionFinished();
        }
    }
}
