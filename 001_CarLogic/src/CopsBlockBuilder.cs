/*
 * Builds the scene objects for a cops race on one map: interception lines, mission start markers
 * and block items, each read from the CopsMapCfgVo row found by the map file name. Each public
 * Build method loads a template through ResourcesManager or RaceItemFactory. It then starts a
 * coroutine on the given CarView that creates one object per frame and finally hands the results
 * to the callback. Built objects are tracked per line ID in shared dictionaries, so
 * DestroyBlockArea can remove one area and ReleaseAll can clear everything. _lstDestroyId and
 * _isAllRelease let coroutines that are still running skip areas removed in the meantime, and Init
 * resets them before a new round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopsBlockBuilder : Singleton<CopsBlockBuilder>, IInit
{
    /// <summary>
    /// Resource path of the line template that buildLines loads.
    /// </summary>
    public const string CopsLinePath = "Effects/Sence/CopsLineNode";
    public const string CopsMissionStart = "Effects/Sence/CopsMissionStart";
    /// <summary>
    /// Layer name given to both lines and mission markers.
    /// </summary>
    public const string CopsLineLayer = "AnimationTrigger";
    public const string CopsLineTag = "CopsLine";
    public const string CopsMissionTag = "CopsMission";

    /// <summary>
    /// Pairs a line's config entry with its spawned object, so GetLineObj can find the object by
    /// line ID and type.
    /// </summary>
    public class CopsLineRelative
    {
        public CopsLineData Data;
        public GameObject Obj;

        public CopsLineRelative( CopsLineData data, GameObject go)
        {
            this.Data = data;
            this.Obj = go;
        }
    }

    /// <summary>
    /// Set by ReleaseAll and cleared only by Init. While it is true, the instancing coroutines skip
    /// every remaining entry and block items that finish loading late are destroyed.
    /// </summary>
    protected bool _isAllRelease = false;
    /// <summary>
    /// Maps a line ID to every line built for it. One ID can hold several entries, for example
    /// normal lines and an end line built later.
    /// </summary>
    protected Dictionary<int, List<CopsLineRelative>> _dicBuildedLines = new Dictionary<int, List<CopsLineRelative>>();
    /// <summary>
    /// Maps a line ID to all objects owned by that area, both line instances and loaded block
    /// items; DestroyBlockArea removes one key at a time.
    /// </summary>
    protected Dictionary<int, List<GameObject>> _dicBuildedObjs = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Mission markers are not keyed by line, so only ReleaseAll destroys them.
    /// </summary>
    protected List<GameObject> _lstBuildedMissions = new List<GameObject>();
    /// <summary>
    /// Line IDs already removed by DestroyBlockArea; the coroutines check it so they don't rebuild
    /// an area that was cleared mid-build.
    /// </summary>
    protected List<int> _lstDestroyId = new List<int>();

    /// <summary>
    /// Destroys leftovers first, then resets the flag that ReleaseAll sets, so building can start
    /// again.
    /// </summary>
    public void Init()
    {
        this.ReleaseAll();
        this._isAllRelease = false;
        this._lstDestroyId.Clear();
    }

    /// <summary>
    /// Picks one random variant of each line group in the map's config and builds all its lines
    /// except End lines. If the config is missing, the callback receives null.
    /// </summary>
    public void BuildLines(CarView view, string mapPath, Action<List<CopsLineMono>> finishCallBack = null)
    {
        // Config rows are keyed by the file name without extension, so a path like
        // Scenes/mapA.unity gives mapA.
        string mapId = System.IO.Path.GetFileNameWithoutExtension(mapPath);
        var cfgVo = TableReader.GetInfo<CopsMapCfgVo>(mapId);
        if (cfgVo == null)
        {
            D.LogError("没有找到该地图拦截区的配置, map ： " + mapId);
            if (finishCallBack != null)
            {
                finishCallBack(null);
            }
            return;
        }
        
        List<CopsLineData> lines = new List<CopsLineData>();
        foreach (var pair in cfgVo.Lines)
        {
            // The int overload of Random.Range excludes the upper bound, so with 3 variants the
            // index is 0, 1 or 2.
            int indexRandom = UnityEngine.Random.Range(0, pair.Value.Count);
            lines.AddRange(pair.Value[indexRandom].FindAll(info => info.Type != CopsLineType.End)); //去掉终点线
        }

        this.buildLines(view, lines, delegate(List<CopsLineMono> lst)
        {
            if (finishCallBack != null)
            {
                finishCallBack(lst);
            }
        });
    }

    /// <summary>
    /// Builds only the End-type lines of one stored variant, chosen by lineId and groupId rather
    /// than at random. Unlike BuildLines, a missing config gives the callback an empty list instead
    /// of null.
    /// </summary>
    public void BuildEndLine(CarView view, string mapPath, int lineId, int groupId, Action<List<CopsLineMono>> finishCallBack = null)
    {
        string mapId = System.IO.Path.GetFileNameWithoutExtension(mapPath);
        var cfgVo = TableReader.GetInfo<CopsMapCfgVo>(mapId);
        if (cfgVo == null)
        {
            D.LogError("没有找到该地图拦截区的配置, map ： " + mapId);
            if (finishCallBack != null)
            {
                finishCallBack(new List<CopsLineMono>());
            }
            return;
        }
        
        List<CopsLineData> lines = new List<CopsLineData>();
        // Indexes both levels directly, so a lineId or groupId that is absent from the config
        // throws here.
        lines.AddRange(cfgVo.Lines[lineId][groupId].FindAll(info => info.Type == CopsLineType.End)); //只要终点线
        this.buildLines(view, lines, finishCallBack);
    }

    /// <summary>
    /// Loads the line template, then creates every entry in a coroutine on the view; the list
    /// travels through the loader as its arg.
    /// </summary>
    protected void buildLines(CarView view, List<CopsLineData> lst, Action<List<CopsLineMono>> finishCallBack = null)
    {
        Singleton<ResourcesManager>.Instance.CreatBase(CopsLinePath, delegate(BaseGenerate bg, object arg)
        {
            // If the arg is null or the view is gone, the callback never fires.
            if (arg == null)
            {
                return;
            }
            if (view == null)
            {
                return; 
            }
            List<CopsLineData> arg2 = (List<CopsLineData>)arg;
            // The coroutine runs on the view, so it stops if the view's object is destroyed or
            // disabled.
            view.StartCoroutine(this.AsynInstanceLines(bg.BaseObjectInstance, arg2, finishCallBack));
        }, lst);
    }

    /// <summary>
    /// Spawns one line per frame from the template and registers each one under its ID in both
    /// tracking dictionaries.
    /// </summary>
    public IEnumerator AsynInstanceLines(GameObject go, List<CopsLineData> lst, Action<List<CopsLineMono>> finishCallBack)
    {
        List<CopsLineMono> copsMonos = new List<CopsLineMono>();
        for (int index = 0; index < lst.Count; index++)
        {
            CopsLineData data = lst[index];
            // Entries of a released or destroyed area are skipped but the loop goes on, so the
            // callback still fires with fewer monos.
            if (this._isAllRelease || this._lstDestroyId.Contains(data.ID))
            {
                continue;
            }

            GameObject instance = GameObject.Instantiate(go);
            // The name is the tag plus the enum name, so an End line is named CopsLineEnd.
            instance.name = CopsLineTag + data.Type;
            instance.transform.position = data.Position;
            instance.transform.rotation = Quaternion.Euler(data.Rotation);
            instance.transform.localScale = data.Scale;
            instance.layer = LayerMask.NameToLayer(CopsLineLayer); 
            instance.tag = CopsLineTag;

            CopsLineMono mono = instance.GetComponent<CopsLineMono>(); 
            if (mono == null)
            {
                mono = instance.AddComponent<CopsLineMono>();
            }

            mono.ID= data.ID;
            mono.GroupID = data.GroupID;
            mono.Type = data.Type;
            mono.TextID = data.TextID;
            mono.AudioStr = data.AudioStr;
            // AddRange appends, so any laps the template already carries are kept.
            mono.Laps.AddRange(data.Laps);
            
            copsMonos.Add(mono);
            
            // Only End lines keep their child named Effect.
            if (mono.Type != CopsLineType.End)
            {
                this.RemoveLineEffect(instance); // 除去终点线，其他线去掉特效 
            }
            
            if (!this._dicBuildedObjs.ContainsKey(data.ID))
            {
                this._dicBuildedObjs.Add(data.ID, new List<GameObject>());
            }
            this._dicBuildedObjs[data.ID].Add(instance);
            
            if (!this._dicBuildedLines.ContainsKey(data.ID))
            {
                this._dicBuildedLines.Add(data.ID, new List<CopsLineRelative>());
            }
            this._dicBuildedLines[data.ID].Add(new CopsLineRelative(data, instance));
            
            // Yielding spreads the instancing over frames, one object per frame.
            yield return 0;
        }

        if (finishCallBack != null)
        {
            finishCallBack(copsMonos);
        }
    }

    /// <summary>
    /// Destroys the direct child named Effect if there is one; Find with a plain name looks only at
    /// immediate children.
    /// </summary>
    protected void RemoveLineEffect(GameObject go)
    {
        Transform trans = go.transform;
        Transform effTrans = trans.Find("Effect");
        if (effTrans != null)
        {
            GameObject.Destroy(effTrans.gameObject);
        }
    }
    
    /// <summary>
    /// Loads the mission-start template and places one marker for each configured mission. The
    /// callback takes no arguments and is also called when the config is missing.
    /// </summary>
    public void BuildMissions(CarView view, string mapPath, Action finishCallBack = null)
    {
        string mapId = System.IO.Path.GetFileNameWithoutExtension(mapPath);
        var cfgVo = TableReader.GetInfo<CopsMapCfgVo>(mapId);
        if (cfgVo == null)
        {
            D.LogError("没有找到该地图拦截区的配置, map ： " + mapId);
            if (finishCallBack != null)
            {
                finishCallBack();
            }
            return;
        }

        Singleton<ResourcesManager>.Instance.CreatBase(CopsMissionStart, delegate(BaseGenerate bg, object arg)
        {
            if (arg == null)
            {
                return;
            }
            if (view == null)
            {
                return;
            }
            CopsMapCfgVo vo = (CopsMapCfgVo) arg;
            // The whole config row passes through the loader, and only its Missions list is used.
            view.StartCoroutine(this.AsynInstanceMission(bg.BaseObjectInstance, vo.Missions, finishCallBack));
        }, cfgVo);
    }

    public IEnumerator AsynInstanceMission(GameObject go, List<CopsMissionData> lst, Action finishCallBack)
    {
        for (int index = 0; index < lst.Count; index++)
        {
            CopsMissionData data = lst[index];
            // After ReleaseAll every remaining mission is skipped, but the callback still runs.
            if (this._isAllRelease)
            {
                continue;
            }

            // Configures a fresh copy of the loaded template for each mission entry.
            GameObject instance = GameObject.Instantiate(go);
            instance.name = "CopsMissionStart";
            instance.transform.position = data.Position;
            instance.transform.rotation = Quaternion.Euler(data.Rotation);
            instance.transform.localScale = data.Scale;
            instance.layer = LayerMask.NameToLayer(CopsLineLayer); 
            instance.tag = CopsMissionTag;

            CopsMissionMono mono = instance.GetComponent<CopsMissionMono>(); 
            if (mono == null)
            {
                mono = instance.AddComponent<CopsMissionMono>();
            }
            
            // IDs are one-based list positions, so the first mission gets 1.
            mono.ID = index + 1;
            mono.Lap = data.Lap;
            mono.TextID = data.TextID;
            mono.AudioStr = data.AudioStr;
            
            this._lstBuildedMissions.Add(instance);

            yield return 0;
        }

        if (finishCallBack != null)
        {
            finishCallBack();
        }
    }

    //异步创建item
    public void BuildBlocks(CarView view, string mapPath, int lineId, Action<Dictionary<CopsBlockData, List<GameObject>>> finishCallBack = null)
    {
        // Spawns the block items configured for one line ID through AsynInstanceBlocks. A missing
        // config passes null to the callback.
        string mapId = System.IO.Path.GetFileNameWithoutExtension(mapPath);
        var cfgVo = TableReader.GetInfo<CopsMapCfgVo>(mapId);
        if (cfgVo == null)
        {
            D.LogError("没有找到该地图拦截区的配置, map ： " + mapId);
            if (finishCallBack != null)
            {
                finishCallBack(null);
            }
            return;
        }
        
        // If the line has no blocks, the error is logged and the callback is never called.
        if (!cfgVo.DicBlocks.ContainsKey(lineId))
        {
            D.LogError("对应的拦截带并没有拦截道具，拦截带id："+lineId);
            return;
        }
        List<CopsBlockData> blocks = cfgVo.DicBlocks[lineId];
        // The coroutine is started directly on the view, so view must be non-null here, unlike in
        // the loader callbacks that check it.
        view.StartCoroutine(this.AsynInstanceBlocks(view, blocks, finishCallBack));
    }

    /// <summary>
    /// For each block entry, picks one of its allowed types at random, asks RaceItemFactory for
    /// that item, and collects the loaded objects, hidden, under their entry.
    /// </summary>
    public IEnumerator AsynInstanceBlocks(CarView view, List<CopsBlockData> blocks, Action<Dictionary<CopsBlockData,List<GameObject>>> finishCallBack)
    {
        Dictionary<CopsBlockData, List<GameObject>> items = new Dictionary<CopsBlockData, List<GameObject>>(); 
        for (int index = 0; index < blocks.Count; index++)
        {
            CopsBlockData data = blocks[index];
            // Block entries are filtered by their LineID, the same key that DestroyBlockArea uses.
            if (this._isAllRelease || this._lstDestroyId.Contains(data.LineID))
            {
                continue;
            }
            
            if (data.Types.Count == 0)
            {
                D.LogError("有一个拦截道具类型数据有问题："+data);
                continue;
            }
            // A uniform pick among Types, so with two types each has a one-in-two chance.
            int typeIndex = UnityEngine.Random.Range(0, data.Types.Count);
            
            CopsBlockType type = data.Types[typeIndex]; 
            CarLogic.RaceItemBase item = null;
            // A type with no case leaves item null; nothing is spawned for that entry, but the
            // loop still yields.
            switch (type)
            {
                case CopsBlockType.ItemBlock:
                    item = CarLogic.RaceItemFactory.BuildItemById(CarLogic.RaceItemId.Cops_Block);
                    break;
                case CopsBlockType.ItemCar:
                    item = CarLogic.RaceItemFactory.BuildItemById(CarLogic.RaceItemId.Cops_Car);
                    break;
                case CopsBlockType.ItemNail:
                    item = CarLogic.RaceItemFactory.BuildItemById(CarLogic.RaceItemId.Cops_Nail);
                    break;
                case CopsBlockType.ItemOil:
                    item = CarLogic.RaceItemFactory.BuildItemById(CarLogic.RaceItemId.Cops_Gas);
                    break;
            }
            if (item != null)
            {
                CarLogic.ItemParams p = new CarLogic.ItemParams(null, null, 0, null);
                // Each item gets a fresh race-wide instance ID from the current race manager.
                p.instanceId = CarRaceLogic.RaceManager.CurRaceMgr.buildInstanceId();
                p.position = data.Position;
                p.rotation = data.Rotation;
                p.scale = data.Scale;
                p.targets = new CarLogic.CarState[0];
                p.user = view.carState; // 创建者为玩家
                
                // The handler captures this iteration's data and the shared items dictionary, so
                // it fills the same dictionary that the final callback receives.
                item.LoadFinishCallback += delegate (GameObject go, CarLogic.TriggerData td)
                {
                    // Objects are registered under the entry's LineID, so DestroyBlockArea removes
                    // blocks together with their lines.
                    if (!this._dicBuildedObjs.ContainsKey(data.LineID))
                    {
                        this._dicBuildedObjs.Add(data.LineID, new List<GameObject>());
                    }

                    // If the area was destroyed or everything was released while the item loaded,
                    // the new object is destroyed at once.
                    if (this._isAllRelease || this._lstDestroyId.Contains(data.LineID))
                    {
                        GameObject.Destroy(go);
                        return;
                    }
                    this._dicBuildedObjs[data.LineID].Add(go);
                    if (!items.ContainsKey(data))
                    {
                        items.Add(data, new List<GameObject>()); 
                    }
                    // Objects are handed over inactive; the receiver of the callback decides when
                    // to show them.
                    go.SetActive(false);
                    items[data].Add(go);
                };
                // Toggle starts the item with the filled params; LoadFinishCallback is raised once
                // its object has loaded.
                item.Toggle(p);
            }
            yield return 0;
        }

        if (finishCallBack != null)
        {
            finishCallBack(items);
        }
    }

    /// <summary>
    /// Removes one area: it marks the ID so pending builds skip it, destroys its objects over
    /// several frames, and drops its tracking entries. IDs that were never built are ignored.
    /// </summary>
    public void DestroyBlockArea(CarView car, int lineID)
    {
        if (!this._dicBuildedObjs.ContainsKey(lineID))
        {
            return;
        }
        this._lstDestroyId.Add(lineID);
        // The list reference is passed before the key is removed, so the coroutine still holds the
        // objects.
        car.StartCoroutine(this.AsynDestroyBlocks(this._dicBuildedObjs[lineID]));
        this._dicBuildedObjs.Remove(lineID);

        if (this._dicBuildedLines.ContainsKey(lineID))
        {
            this._dicBuildedLines.Remove(lineID);
        }
        
    }
    /// <summary>
    /// Destroys one object per frame, skipping any already destroyed, then empties the list.
    /// </summary>
    public IEnumerator AsynDestroyBlocks(List<GameObject> lst)
    {
        foreach (var obj in lst)
        {
            if (obj != null)
            {
                GameObject.Destroy(obj);
                yield return 0;
            }
        }
        lst.Clear();
    }

    public void DestroyGameObj(GameObject go)
    {
        GameObject.Destroy(go);
    }

    /// <summary>
    /// Destroys everything at once and sets _isAllRelease, which blocks all building until Init
    /// runs again.
    /// </summary>
    public void ReleaseAll()
    {
        foreach (var pair in this._dicBuildedObjs)
        {
            foreach (var obj in pair.Value)
            {
                if (obj != null)
                {
                    GameObject.Destroy(obj);
                }
            }
        }

        foreach (var obj in this._lstBuildedMissions)
        {
            if (obj != null)
            {
                GameObject.Destroy(obj);
            }
        }
        
        this._dicBuildedObjs.Clear();
        this._lstBuildedMissions.Clear();
        this._dicBuildedLines.Clear();
        this._isAllRelease = true;
    }

    /// <summary>
    /// Returns the first object built for the line ID whose config type matches, or null if there
    /// is none.
    /// </summary>
    public GameObject GetLineObj(int id, CopsLineType type)
    {
        if (this._dicBuildedLines.ContainsKey(id))
        {
            var info = this._dicBuildedLines[id].Find(info2 => { return info2.Data.Type == type; });
            if (info != null)
            {
                return info.Obj;
            }
        }
        return null;
    }
}
