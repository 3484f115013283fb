/*
 * Connects the technique system to the race UI. InitUI resets the counter, loads the technique UI
 * prefab asynchronously under the given parent, and caches the praise sprite map. ListenSelfCar
 * adds a TechniqueController to the car when the room allows techniques and routes its completion
 * and clear events to this class. It then builds and registers one technique for each enabled
 * config. The UI handlers do nothing until the prefab has loaded. After that they show each
 * completed technique, plus a praise sprite when the streak hits a mapped count.
 */
using CarLogic;
using System.Collections.Generic;
using UnityEngine;

public class TechniqueManager
{
    protected const string TechniqueUIPath = "ResUIPrefabs/RaceScene/TechniqueUI";

    protected TechniqueUI _techniqueUI;

    protected Dictionary<int, string> _dicPraiseName;
    /// <summary>
    /// parent scale is shrink to (1,1,1)
    /// </summary>
    /// <param name="parent"></param>
    public void InitUI(Transform parent)
    {
        Singleton<TechniqueCounter>.Instance.Init();
        // Loading is async, so _techniqueUI stays null until the callback runs, and a completion
        // before then is not shown.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(TechniqueUIPath, (obj, data) =>
        {
            GameObject o = Object.Instantiate(obj) as GameObject;
            o.transform.parent = parent;
            o.transform.Identity();
            _techniqueUI = o.GetComponent<TechniqueUI>();
        }, null, false, false);
        _dicPraiseName = Singleton<TechniqueConfigManager>.Instance.GetUIPraise();
    }

    public void ListenSelfCar(CarView v)
    {
        if (v == null)
            return;
        if (!Singleton<TechniqueConfigManager>.Instance.IsEnableTechnique())
            return;
        // The component is added here, before the config list is read, so a car gets a controller
        // even if no technique is then built.
        TechniqueController tco = v.gameObject.AddComponent<TechniqueController>();
        tco.AcOnTechniqueComplete -= OnTechniqueComplete;
        tco.AcOnTechniqueComplete += OnTechniqueComplete;
        tco.AcOnUIClear -= OnUIClear;
        tco.AcOnUIClear += OnUIClear;
        TechniqueCfgVo[] cfgvos = Singleton<TechniqueConfigManager>.Instance.GetEnableTechniques();
        if (cfgvos == null)
            return;
        int length = cfgvos.Length;
        for (int i = 0; i < length; ++i)
        {
            TechniqueCfgVo cfgvo = cfgvos[i];
            // An unsupported type returns null. It is logged and skipped, and the remaining
            // configs are still built.
            TechniqueBase tb = BuildTechnique(cfgvo.Type);
            if (tb == null)
            {
                D.LogError("生成技巧失败，type：" + cfgvo.Type);
                continue;
            }
            // Init runs before AddTechnique so the technique already has its car, controller and
            // config when AddTechnique sets its Active state.
            tb.Init(v, tco, cfgvo);
            tco.AddTechnique(tb);
        }
    }

    protected void OnTechniqueComplete(TechniqueCfgVo cfg)
    {
        if (_techniqueUI == null)
            return;
        _techniqueUI.SetShow(cfg);
        // Praise needs an exact key match: a streak of 10 shows the Normal2 sprite, while 11 shows
        // nothing.
        int tmc = Singleton<TechniqueCounter>.Instance.GetMutilTriggerTimes();
        if (_dicPraiseName.ContainsKey(tmc))
        {
            _techniqueUI.ShowPraise(_dicPraiseName[tmc]);
        }
    }

    protected void OnUIClear()
    {
        if (_techniqueUI == null)
            return;
        _techniqueUI.Clear();
    }

    public TechniqueBase BuildTechnique(TechniqueType type)
    {
        // Each TechniqueType maps to a new instance of its class, and any other value yields null.
        switch (type)
        {
            case TechniqueType.AirGas:
                return new TechniqueAirGas();
                
            case TechniqueType.AirQte:
                return new TechniqueAirQte();
            
            case TechniqueType.DirftGas:
                return new TechniqueDirftGas();
            
            case TechniqueType.DirftGasBigGas:
                return new TechniqueDirftGasBigGas();
            
            case TechniqueType.DoubleGas:
                return new TechniqueDoubleGas();
            
            case TechniqueType.DragDirft:
                return new TechniqueDragDirft();

            case TechniqueType.FastSpeed:
                return new TechniqueFastSpeed();
                
            case TechniqueType.GroundCollect:
                return new TechniqueGroundCollect();
            
            case TechniqueType.GroundDirftGas:
                return new TechniqueGroundDirftGas();
            
            case TechniqueType.GroundGas:
                return new TechniqueGroundGas();
            
            case TechniqueType.MutilBigGas:
                return new TechniqueMutilBigGas();
            
            case TechniqueType.MutilRankUp:
                return new TechniqueMutilRankUp();
            
            case TechniqueType.NoCollision:
                return new TechniqueNoCollision();
            
            case TechniqueType.PerfectDirft:
                return new TechniquePerfectDirft();
            
            case TechniqueType.RankUp:
                return new TechniqueRankUp();
            
            case TechniqueType.StartQte:
                return new TechniqueStartQte();
            
            case TechniqueType.SuperAirQte:
                return new TechniqueSuperAirQte();
            default:
                return null;
        }
    }
}
