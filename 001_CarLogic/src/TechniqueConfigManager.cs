/*
 * A singleton that holds the settings for the technique system. Init loads the saved on/off toggle
 * from PlayerPrefs and reads both popup dismiss times from the table row with id -1. The
 * dismiss-time getters therefore return the 2s and 1s defaults until Init runs, and the toggle
 * reads true. The other methods decide whether the current room allows techniques, list the
 * enabled technique configs, and supply fixed values for the speed floor, the update interval and
 * the praise sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;

public class TechniqueConfigManager : Singleton< TechniqueConfigManager>, IInit
{
    /// <summary>
    /// Default seconds, kept until Init reads the table, and set again when that row is missing or
    /// short.
    /// </summary>
    protected float _autoDismissTime = 2.0f;

    protected float _fastDismissTime = 1.0f;

    protected bool _techniqueEnableButton = true;
    public bool TechniqueEnableButton
    {
        get { return _techniqueEnableButton; }
        set
        {
            // PlayerPrefs is written only when the value changes, but the field is assigned either
            // way.
            if (_techniqueEnableButton != value)
            {
                PlayerPrefs.SetInt("TechniqueEnableButton",value ? 1 : 0);
            }
            _techniqueEnableButton = value;
        }
    }

    public void Init()
    {
        if (PlayerPrefs.HasKey("TechniqueEnableButton"))
        {
            _techniqueEnableButton = PlayerPrefs.GetInt("TechniqueEnableButton") == 1;
        }
        TechniqueCfgVo cfg = TableReader.GetInfo<TechniqueCfgVo>(-1);
        // Two parameters are needed: index 0 is the fast dismiss time and index 1 is the auto
        // dismiss time.
        if (cfg == null || cfg.parameters.Length < 2)
        {
            D.LogError("技巧配置表的各种配置错误，id："+-1);
            _autoDismissTime = 2f;
            _fastDismissTime = 1f;
            return;
        }
        // A failed parse leaves the out value at 0, so a bad entry gives 0 seconds rather than the
        // default.
        float.TryParse(cfg.parameters[0], out _fastDismissTime);
        float.TryParse(cfg.parameters[1], out _autoDismissTime);
    }

    public bool IsEnableTechnique()
    {
        if (Singleton<GlobalData>.Instance.RoomDataTmp == null)
            return false;
        RoomHallVo vo = Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo;
        if (vo == null)
            return false;
        // Practice counts only as a single-room speed game, while the other listed race modes
        // count whatever their room or game mode. Even then the player's toggle has the final say.
        if ((vo.raceMode == RaceMode.Practice && vo.roomMode == RoomMode.Single && vo.gameMode == GameMode.Speed)
            || vo.raceMode == RaceMode.PVESpeed || vo.raceMode == RaceMode.MapRank 
            || vo.raceMode == RaceMode.ChampionShip || vo.raceMode == RaceMode.RelayRace
            || vo.raceMode == RaceMode.BountyRace || vo.raceMode == RaceMode.ChampionRace
            || vo.raceMode == RaceMode.QualifyingRace)
        {
            return _techniqueEnableButton;
        }
        return false;
    }

    public TechniqueCfgVo[] GetEnableTechniques()
    {
        List<TechniqueCfgVo> cfgs = TableReader.GetInfos<TechniqueCfgVo>(null);
        // Walking backwards keeps RemoveAt from shifting entries that have not been checked yet.
        for (int i = cfgs.Count - 1; i >= 0; --i)
        {
            if (!cfgs[i].Enable)
            {
                cfgs.RemoveAt(i);
            }
        }
        return cfgs.ToArray();
    }

    public float GetLowerSpeedLimit()
    {
        // The controller compares this against Utils.GetDisplaySpeed of the car's velocity. Below
        // 50 the streak is reset.
        return 50f;
    }

    /// <summary>
    /// 触发一个区域技巧的间隔，这个是为了避免入口和出口刚好都位于技巧触发区域导致
    /// 计数便宜，最好以速度最快的一辆CAR触发一个技巧为间隔。
    /// </summary>
    public float GetUpdateInterval()
    {
        return 0.1f;
    }

    public float GetUIAutoDimissTime()
    {
        return _autoDismissTime;
    }

    public float GetUIFastDimissTime()
    {
        return _fastDismissTime;
    }

    public Dictionary<int, string> GetUIPraise()
    {
        // Keys are streak counts, and a new dictionary is built on every call.
        Dictionary<int, string> dic = new Dictionary<int, string>();
        dic.Add(5, "RaceScene2_zhongyaotxt_Background_Normal1");
        dic.Add(10, "RaceScene2_zhongyaotxt_Background_Normal2");
        dic.Add(15, "RaceScene2_zhongyaotxt_Background_Normal3");
        dic.Add(20, "RaceScene2_zhongyaotxt_Background_Normal4");
        return dic;
    }
}
