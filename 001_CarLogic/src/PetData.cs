/*
 * Keeps the client's pet state: the pets the player owns, the static pet config tables grouped by
 * evolution phase, and six display seats. Server replies reach HandlePetInfo, which creates or
 * updates a PetNetVo in the owned list and puts it back into a seat from its showPlace. Seat
 * helpers and the SetShowPlace request keep petSeats and each pet's showPlace in step; seat 0 is
 * the chosen main pet and seats 1 to 5 are extra display spots. UI prefabs, pet views and tip
 * bubbles are loaded asynchronously on first use and cached, and DestroyUI and Release tear them
 * down.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

using UnityEngine;

using NetModule;

using CarRaceGlobal;

public class PetData : IData
{
    /// <summary>
    /// When false, ShowGotsWindow returns at once and shows no "got pet" popups.
    /// </summary>
    public bool CanShowGotsWindow = true;

    /// <summary>
    /// Size of petSeats and of the seat range: index 0 is the main pet seat and 1 to 5 are the
    /// extra display seats that the seat helpers scan.
    /// </summary>
    public const int MaxCountSeat = 6;

    public event Action<int> OnGotNewPet;
    /// <summary>
    /// Raises OnGotNewPet with the given id; with no subscribers it does nothing.
    /// </summary>
    public void NotifyGotNewPet(int petId)
    {
        if (this.OnGotNewPet != null)
        {
            this.OnGotNewPet(petId);
        }
    }

    private List<PetNetVo> _OwnedPetList = new List<PetNetVo>();
    /// <summary>
    /// 己拥有的宠物列表
    /// </summary>
    public List<PetNetVo> OwnedPetList
    {
        get
        {
            return this._OwnedPetList;
        }
        set
        {
            this._OwnedPetList = value;
        }
    }

    private List<PetNetVo> _UnOwnedPets;
    /// <summary>
    /// Rebuilt on every read: one placeholder per phase group in PetPhase that has no owned pet in
    /// the same group. Owning any phase of a group hides the whole group from this list. Each
    /// placeholder takes name and id from the group's first (lowest-stage) config and is flagged
    /// not owned. The result is sorted with the same comparer as the owned list.
    /// </summary>
    public List<PetNetVo> UnOwnedPets
    {
        get
        {
            List<string> keys = new List<string>(PetData.PetPhase.Keys);
            List<PetNetVo> owned = _OwnedPetList;

            List<string> keysUnowned = new List<string>();
            for (int i = 0, iMax = keys.Count; i < iMax; ++i)
            {
                string key = keys[i];
                // Matches on the config group key, not the pet id, so an owned stage-2 pet counts
                // for its stage-1 sibling too.
                int index = owned.FindIndex(lhs=> lhs.CfgVo.groupKey == key);
                if (index != -1) { continue; }
                keysUnowned.Add(key);
            }

            List<PetNetVo> unownedPets = new List<PetNetVo>();
            for (int i = 0, iMax = keysUnowned.Count; i < iMax; ++i)
            {
                string key = keysUnowned[i];
                List<PetCfgVo> phases = PetData.PetPhase[key];
                PetCfgVo cfg = phases[0];
                PetNetVo vo = new PetNetVo();
                vo.petName = cfg.petName;
                vo.petId = cfg.petId;
                vo.owened = false;
                unownedPets.Add(vo);
            }

            _UnOwnedPets = unownedPets;
            _UnOwnedPets.Sort(PetComparor);

            return _UnOwnedPets;
        }
    }

    private static Dictionary<string, List<PetCfgVo>> _PetStage = new Dictionary<string, List<PetCfgVo>>();
    /// <summary>
    /// Static and lazy: built on the first read while the table is empty, and built again after
    /// Release clears it. Keys are config group keys. Each value lists every phase config of that
    /// group in ascending petStage order, so index 0 is the first phase and the last index is the
    /// final phase.
    /// </summary>
    public static Dictionary<string, List<PetCfgVo>> PetPhase
    {
        get
        {
            if (_PetStage.Count <= 0)
            {
                List<PetCfgVo> cfgs = TableReader.GetInfos<PetCfgVo>();
                for (int i = 0, iMax = cfgs.Count; i < iMax; ++i)
                {
                    PetCfgVo cfg = cfgs[i];
                    string key = cfg.groupKey;
                    if (!_PetStage.ContainsKey(key)) { _PetStage.Add(key, new List<PetCfgVo>()); }
                    _PetStage[key].Add(cfg);
                }

                // Sorting runs after all configs are grouped, so each group list is complete
                // before it is ordered by stage.
                for (int i = 0, iMax = cfgs.Count; i < iMax; ++i)
                {
                    PetCfgVo cfg = cfgs[i];
                    string key = cfg.groupKey;
                    if (_PetStage[key] != null)
                    {
                        _PetStage[key].Sort(PhaseComparor);
                    }
                }
            }
            return _PetStage;
        }
    }

    /// <summary>
    /// 一些额外的信息，如主界面那的显示位置
    /// - 主界面目前只有休闲一个场景，当前拥有的宠物数量有限，因此用数组来缓存
    /// </summary>
    public PetNetVo[] petSeats = new PetNetVo[MaxCountSeat];
    /// <summary>
    /// Pet views keyed by pet id. GetPetView fills it and DestroyUI releases the views without
    /// removing the entries.
    /// </summary>
    public Dictionary<int, PetView> petViewCaches = new Dictionary<int, PetView>();

    /// <summary>
    /// Owned pets that currently meet both CanPhase rules (level window and upgrade experience).
    /// Built fresh on each read; the message from CanPhase is thrown away.
    /// </summary>
    public PetNetVo[] PhasingPet
    {
        get
        {
            List<PetNetVo> list = new List<PetNetVo>();
            for (int i = 0, iMax = OwnedPetList.Count; i < iMax; ++i)
            {
                PetNetVo vo = OwnedPetList[i];
                string msg = string.Empty;
                if(CanPhase(vo, out msg))
                {
                    list.Add(vo);
                }
            }
            return list.ToArray();
        }
    }

    private UIPetShowPlace _petModel;
    /// <summary>
    /// Hands over the shared pet show-place object. The first call loads the prefab asynchronously,
    /// creates it at (0, 99, 0) with no parent so it sits apart from the scene, adds UIPetShowPlace
    /// and caches it. Later calls get the cached instance at once.
    /// </summary>
    public void petModel(Action<UIPetShowPlace> callback)
    {
        if (_petModel != null)
        {
            callback(_petModel);
        }
        else
        {
            Action<GameObject, object> action = delegate(GameObject asset, object data)
            {
                GameObject go = GameObject.Instantiate(asset) as GameObject;
                go.transform.parent = null;
                go.transform.localPosition = new Vector3(0, 99, 0);
                go.transform.localScale = Vector3.one;
                _petModel = go.AddComponent<UIPetShowPlace>();

                callback(_petModel);
            };
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Pet/PetModel", action);
        }
    }

    private UIPetInfoModel _petInfoModel;
    /// <summary>
    /// Same lazy pattern as petModel, but it creates the info model prefab at (99, 99, 0) so the
    /// two show objects do not overlap.
    /// </summary>
    public void PetInfoModel(Action<UIPetInfoModel> callback)
    {
        if (_petInfoModel != null)
        {
            callback(_petInfoModel);
        }
        else
        {
            Action<GameObject, object> action = delegate(GameObject asset, object data)
            {
                GameObject go = GameObject.Instantiate(asset) as GameObject;
                go.transform.parent = null;
                go.transform.localPosition = new Vector3(99, 99, 0);
                go.transform.localScale = Vector3.one;
                _petInfoModel = go.AddComponent<UIPetInfoModel>();

                callback(_petInfoModel);
            };
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Pet/PetInfoModel", action);
        }                
    }


    private CaptureViewCtrl _CaptureView;
    /// <summary>
    /// Loads the capture view once, under the UI camera of "UIRoot", and caches it. UIPopZ is added
    /// only if the prefab lacks it. CaptureViewCtrl is read from the prefab, not added, so the
    /// prefab has to carry that component.
    /// </summary>
    public void CaptureView(Action<CaptureViewCtrl> callback)
    {
        if (_CaptureView == null)
        {
            Action<GameObject, object> action = delegate (GameObject asset, object data)
            {
                GameObject go = GameObject.Instantiate(asset) as GameObject;
                go.transform.parent = Utils.GetUICamera("UIRoot").transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                UIPopZ popZ = go.GetComponent<UIPopZ>();
                if (popZ == null)
                {
                    popZ = go.AddComponent<UIPopZ>();
                }
                _CaptureView = go.GetComponent<CaptureViewCtrl>();
                callback(_CaptureView);
            };

            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Pet/PetHomeCaptureView", action);
        }
        else
        {
            callback(_CaptureView);
        }       
    }

    /// <summary>
    /// 保存主界面指针
    /// </summary>
    public UIPetMain MainView;
    
    #region ==新增对外事件==
    /// <summary>
    /// Raised by AddPet after a new pet is inserted and the list re-sorted; not raised for
    /// duplicates.
    /// </summary>
    public event Action<int> OnAddPetDelegate;
    /// <summary>
    /// Raised by RemovePet after the pet has left its seat and the owned list.
    /// </summary>
    public event Action<int> OnRemovePetDelegate;
    #endregion

    /// <summary>
    /// Pairs a scene sub-state with the prefab path of its window; wnd can hold the window once it
    /// exists.
    /// </summary>
    private class PetWndLoadVo
    {
        public ScenePetSub sub;
        public string path;
        public UIWindow wnd;
    }

    /// <summary>
    /// One entry per ScenePetSub value. None has an empty path.
    /// </summary>
    private PetWndLoadVo[] loadVos = new PetWndLoadVo[]
    { new PetWndLoadVo(){sub = ScenePetSub.None, path = string.Empty }
        , new PetWndLoadVo(){sub = ScenePetSub.InfoWindow, path = @"ResUIPrefabs/Pet/PetInfoWindow"}
        , new PetWndLoadVo(){sub = ScenePetSub.FeedPanel, path = @"ResUIPrefabs/Pet/PetFeedPanel"}
        , new PetWndLoadVo(){sub = ScenePetSub.PreviewPanel, path = @"ResUIPrefabs/Pet/PetPreviewPanel"}
        , new PetWndLoadVo(){sub = ScenePetSub.PhasePanel, path = @"ResUIPrefabs/Pet/PetPhasePanel"}
        , new PetWndLoadVo(){sub = ScenePetSub.HelpDetailWindow, path = @"ResUIPrefabs/Pet/PetHelpDetailWindow"}
    };

    #region IData
    //- 返回全局数据
    public static PetData GetData()
    {
        // The PetData instance held by GlobalData; the static helpers use this instance as well.
        return GlobalData.Instance.ThePetData;
    }

    // - 一些基础的成员方法
    public PetData()
    {
    }

    // - 实现IData接口
    public virtual void Init()
    {
 
    }
    // - 实现IData接口
    public virtual void Release()
    {
        //清除UI对象
        DestroyUI();
        // DestroyUI runs first because it reads dictView to destroy the loaded panels. Clearing
        // dictView before it would drop those references and leave the objects alive.
        OwnedPetList.Clear();
        dictView.Clear();
        // PetPhase, dictSkillMax and dictLevelMax are static, so these clears affect every
        // PetData. PetPhase is rebuilt from the table on its next read.
        PetPhase.Clear();
        dictSkillMax.Clear();
        dictLevelMax.Clear();
    }
    /// <summary>
    /// 清除UI对象
    /// </summary>
    public void DestroyUI()
    {
        // The main view reference is nulled, which also turns off seat updates in AddToPlace(vo)
        // and RemoveFromPlace.
        if (MainView != null) { GameObject.Destroy(MainView.gameObject); }
        MainView = null;

        if (petViewCaches != null)
        {
            // A copy of the values is iterated so that Release on a view can run while
            // petViewCaches is being read.
            List<PetView> views = new List<PetView>(petViewCaches.Values);
            for (int i = 0, iMax = views.Count; i < iMax; ++i)
            {
                PetView view = views[i];
                if (view != null)
                {
                    view.Release();
                }
            }
        }
        // The cached fields are not nulled. Unity's overloaded null check reports destroyed
        // objects as null, so petModel and PetInfoModel load a new instance on their next call.
        if (_petModel != null) { GameObject.Destroy(_petModel.gameObject); }
        if (_petInfoModel != null) { GameObject.Destroy(_petInfoModel.gameObject); }

        if (TipObjects != null)
        {
            for (int i = 0, iMax = TipObjects.Length; i < iMax; ++i)
            {
                GameObject go = TipObjects[i];
                if (go != null)
                { GameObject.Destroy(go); }
            }
        }

        if (dictView != null)
        {
            List<GameObject> gos = new List<GameObject>(dictView.Values);
            for (int i = 0, iMax = gos.Count; i < iMax; ++i)
            {
                if (gos[i] != null)
                {
                    GameObject.Destroy(gos[i]);
                }
            }
        }
    }
    #endregion
    #region 基础信息
    public PetNetVo GetMainPet()
    {
        // A player petId of 0 or below means no main pet is chosen. A chosen id that is not in the
        // owned list also gives null, through GetPet.
        int id = GlobalData.Instance.PlayerInfo.petId;
        if (id <= 0)
        {
            return null;
        }
        PetData data = GlobalData.Instance.ThePetData;
        PetNetVo vo = data.GetPet(id);
        return vo;
    }
    #endregion

    #region 宠物集合
    public int CountPet()
    {
        // Gives 0 when the list is null.
        if (OwnedPetList == null) { return 0; }
        return OwnedPetList.Count;
    }
    /// <summary>
    /// 添加宠物
    /// </summary>
    /// <param name="vo"></param>
    public void AddPet(PetNetVo vo)
    {
        // Identity is by petId: adding a second object with an id already in the list is ignored
        // and raises no event.
        int index = OwnedPetList.FindIndex(lhs=> vo.petId == lhs.petId);
        if (index != -1) { return; }

        OwnedPetList.Add(vo);

        // Sorted before the event is raised, so listeners see the list already ordered.
        SortOwnedPets();

        if (OnAddPetDelegate != null) { OnAddPetDelegate(vo.petId); }
    }
    /// <summary>
    /// 移除指定ID的宠信息
    /// </summary>
    /// <param name="petId"></param>
    public void RemovePet(int petId)
    {
        // Does nothing when no owned pet has this id.
        PetNetVo vo = OwnedPetList.Find(lhs=> lhs.petId == petId);
        if (vo == null) { return; }
        this.RemovePet(vo);
    }
    /// <summary>
    /// 移除指定的宠信息
    /// </summary>
    /// <param name="vo"></param>
    public void RemovePet(PetNetVo vo)
    {
        // Looks the pet up by id, so another PetNetVo with the same petId also removes the stored
        // entry.
        int index = OwnedPetList.FindIndex(lhs=> vo.petId == lhs.petId);
        if (index == -1) { return; }

        // Clears the seat before removal; RemoveFromPlace skips this while MainView is null.
        RemoveFromPlace(vo);
        OwnedPetList.RemoveAt(index);

        SortOwnedPets();

        if (OnRemovePetDelegate != null) { OnRemovePetDelegate(vo.petId); }
    }
    /// <summary>
    /// 清除所有宠物
    /// </summary>
    public void ClearPets()
    {
        // Empties the list only: no remove events are raised and petSeats keeps its entries.
        OwnedPetList.Clear();
    }

    public bool HasPet(int petId)
    {
        int index = OwnedPetList.FindIndex(lhs=> lhs.petId == petId);
        return index != -1;
    }

    private int HandleErrorCode(NetPacket pkg)
    {
        // Reads the "result" field, shows the matching toast and gives the code back so callers
        // can branch on 0 for success.
        int ret = pkg.GetField<int>("result");
        HandleErrorCode(ret);
        return ret;
    }

    private void HandleErrorCode(int ret)
    {
        // Codes 0 and 4 and any unlisted code show nothing; 1, 2 and 3 each show a localized toast
        // key about feeding.
        if (ret == 0)
        {
        }
        else if (ret == 1)
        {
            Toast.MakeKeyText("PetFeed_Not_Enough");
        }
        else if (ret == 2)
        {
            Toast.MakeKeyText("PetFeed_Level_Limit");
        }
        else if (ret == 3)
        {
            Toast.MakeKeyText("PetFeed_Stage_Limit");
        }
        else if (ret == 4)
        {
        }
    }

    /// <summary>
    /// Only fields present in the packet are copied, so a partial packet keeps the other values of
    /// an existing pet. The server field "petClass" is stored as petStage.
    /// </summary>
    private void ParsePetBaseInfo(NetPacket pack, ref PetNetVo vo)
    {
        if (pack.HasField("petId")) { vo.petId = pack.GetField<int>("petId"); }
        if (pack.HasField("petName")) { vo.petName = pack.GetField<string>("petName"); }
        if (pack.HasField("petExp")) { vo.petExp = pack.GetField<int>("petExp"); }
        if (pack.HasField("petLevel")) { vo.petLevel = pack.GetField<int>("petLevel"); }
        if (pack.HasField("petClass")) { vo.petStage = pack.GetField<int>("petClass"); }
        if (pack.HasField("petFatige")) { vo.petFatige = pack.GetField<int>("petFatige"); }
        if (pack.HasField("petFatigeMax")) { vo.petFatigeMax = pack.GetField<int>("petFatigeMax"); }
        if (pack.HasField("upgradeExp")) { vo.upgradeExp = pack.GetField<int>("upgradeExp"); }
        if (pack.HasField("showPlace")) { vo.showPlace = pack.GetField<int>("showPlace"); }

        ParsePetSkillInfo(pack, vo);
    }

    private void ParsePetSkillInfo(NetPacket pack, PetNetVo vo)
    {
        // Without a "petSkills" field the existing skills array is kept.
        if (!pack.HasField("petSkills")) { return; }

        NetPacket[] pkgs = pack.GetField<NetPacket[]>("petSkills");
        int count = pkgs.Length;
        vo.skills = new PetSkillNetVo[count];
        for (int i = 0; i < count; ++i)
        {
            NetPacket pkg = pkgs[i];
            vo.skills[i] = new PetSkillNetVo();
            vo.skills[i].skillId = pkg.GetField<int>("skillId");
            vo.skills[i].skillLevel = pkg.GetField<int>("level");
        }

        // Skills are ordered by the pet level at which the config unlocks them, ascending.
        // Example: unlock levels 10, 1 and 5 give the order 1, 5, 10. A skill missing from the
        // config counts as level 1.
        System.Array.Sort(vo.skills, (lhs, rhs) =>
        {
            int lhsLevel = GetSkillInitedLevel(vo, lhs);
            int rhsLevel = GetSkillInitedLevel(vo, rhs);
            return lhsLevel - rhsLevel;
        });
    }

    /// <summary>
    /// Seats are cleared first, and HandlePetInfo then places each returned pet in the seat named
    /// by its showPlace. Pets already in the owned list but absent from the reply stay in the list.
    /// </summary>
    public void ReqPets(Action cb)
    {
        ResetPlace();
        NetPacket pkgSend = new NetPacket();
        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, Protocol.PET_GetPetList, Protocol.PET_GetPetListOk, recPkg =>
        {
            NetPacket[] pkgs = recPkg.GetField<NetPacket[]>("petList");
            for (int i = 0, iMax = pkgs.Length; i < iMax; ++i)
            {
                NetPacket pkg = pkgs[i];
                HandlePetInfo(pkg);
            }

            SortOwnedPets();

            if (cb != null)
            {
                cb();
            }

            return true;
        });
    }

    /// <summary>
    /// Asks for another player's pets through "otherId". The reply goes through the same
    /// HandlePetInfo path, so those pets are merged into this object's owned list and seats.
    /// </summary>
    public void ReqPets(int playerId, Action cb)
    {
        ResetPlace();
        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("otherId", playerId);
        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, 13, 14, recPkg =>
        {
            NetPacket[] pkgs = recPkg.GetField<NetPacket[]>("petList");
            for (int i = 0, iMax = pkgs.Length; i < iMax; ++i)
            {
                NetPacket pkg = pkgs[i];
                HandlePetInfo(pkg);
            }

            SortOwnedPets();

            if (cb != null)
            {
                cb();
            }

            return true;
        });
    }

    /// <summary>
    /// Local seats change before the server is asked: the old pet is hidden (its own request with
    /// place -1), the new pet moves to main seat 0, a show-place request for seat 0 is sent and cb
    /// runs, and only then is the change request sent. Its reply is not inspected.
    /// </summary>
    public void ReqChoicPet(PetNetVo oldPet, PetNetVo newPet, Action cb = null)
    {
        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", newPet.petId);

        if (oldPet != null)
        {
            ReqHidePlace(oldPet, null);
        }

        // SetToMainPlace returns 0, so the new pet's showPlace becomes 0.
        int place = SetToMainPlace(newPet);
        SetShowPlace(newPet, place, cb);

        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, Protocol.PET_ChangeCurrentPet, 6, recPkg =>
        {
            return true;
        });
    }

    /// <summary>
    /// A null pet runs cb at once and sends nothing. Otherwise the pet leaves its seat, cb runs,
    /// and the request goes out without waiting for or checking the reply.
    /// </summary>
    public void ReqUnChoicPet(PetNetVo oldPet, Action cb = null)
    {
        if (oldPet == null)
        {
            if (cb != null) { cb(); }
            return;
        }

        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", oldPet.petId);

        if (oldPet != null)
        {
            ReqHidePlace(oldPet, null);
        }

        if (cb != null) { cb(); }

        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, 17, 18, recPkg =>
        {
            return true;
        });
    }

    /// <summary>
    /// On result 0 the old entry is removed (seat and list) and the evolved pet from the "pet"
    /// field is added as a new entry. cb always runs, with null when the phase-up failed.
    /// </summary>
    public void ReqPhaseUp(PetNetVo vo, Action<PetNetVo> cb)
    {
        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", vo.petId);
        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, 9, 10, recPkg =>
        {
            int ret = HandleErrorCode(recPkg);
            PetNetVo newVo = null;
            if (ret == 0)
            {
                RemovePet(vo);
                NetPacket pkg = recPkg.GetField<NetPacket>("pet");
                newVo = HandlePetInfo(pkg);
                SortOwnedPets();
            }

            if (cb != null) { cb(newVo); }
            return true;
        });
    }

    /// <summary>
    /// The reply's pet is parsed even when result is not 0. cb receives the server's realCount,
    /// multiply, and whether the level went up.
    /// </summary>
    public void ReqFeed(PetNetVo vo, int tempId, int useCount, Action<int, int, bool> cb)
    {
        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", vo.petId);
        pkgSend.SetField("templateId", tempId);
        pkgSend.SetField("useCount", useCount);
        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, 7, 8, recPkg =>
        {
            HandleErrorCode(recPkg);

            // Read before parsing: HandlePetInfo finds this same object by petId and overwrites
            // its level in place. Example: level 4 before and 5 after gives true.
            int oldLevel = vo.petLevel;
            int realCount = recPkg.GetField<int>("realCount");
            int multiply = recPkg.GetField<int>("multiply");
            NetPacket pkg = recPkg.GetField<NetPacket>("pet");
            HandlePetInfo(pkg);
            int newLevel = vo.petLevel;

            if (cb != null) { cb(realCount, multiply, newLevel > oldLevel); }
            return true;
        });
    }

    /// <summary>
    /// Puts the pet in the lowest free seat from 1 upward and reports it. With no free seat, no
    /// MainView or the pet already seated, the place is -1 and the request asks to hide it.
    /// </summary>
    public void ReqShowPlace(PetNetVo vo, Action cb)
    {
        int place = AddToPlace(vo);
        SetShowPlace(vo, place, cb);
    }

    /// <summary>
    /// The seat is cleared locally first, then place -1 is sent to the server.
    /// </summary>
    public void ReqHidePlace(PetNetVo vo, Action cb)
    {
        RemoveFromPlace(vo);
        SetShowPlace(vo, -1, cb);
    }

    /// <summary>
    /// A null pet only runs cb. cb runs right after the request is sent, without waiting for the
    /// reply; the reply only feeds error toasts.
    /// </summary>
    public void SetShowPlace(PetNetVo vo, int placeId, Action cb)
    {
        if (vo == null)
        {
            if (cb != null) { cb(); }
            return;
        }

        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", vo.petId);
        pkgSend.SetField("place", placeId);

        // The packet already holds the requested placeId. Only the local showPlace is set to -1
        // when vo does not already have that place and a seat from 1 upward holds a pet with that
        // place. Seat 0 is never treated as used.
        if (HadUsedPlace(placeId) && vo.showPlace != placeId)
        {
            placeId = -1;
        }
        vo.showPlace = placeId;

        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, 11, 12, recPkg =>
        {
            HandleErrorCode(recPkg);
            return true;
        });

        if (cb != null) { cb(); }
    }

    /// <summary>
    /// Gives null for a packet without "petId". An unknown id first gets a bare PetNetVo holding
    /// only the id and added to the list (so OnAddPetDelegate sees an empty entry), then every pet
    /// is flagged owned and parsed. A showPlace from 0 to 5 puts the pet in that seat; -1 or a
    /// larger value leaves petSeats unchanged.
    /// </summary>
    public PetNetVo HandlePetInfo(NetPacket pack)
    {
        if (!pack.HasField("petId")) { return null; }

        int petId = pack.GetField<int>("petId");
        PetNetVo vo = GetPet(petId);
        if (vo == null)
        {
            vo = new PetNetVo();
            vo.petId = petId;
            AddPet(vo);
        }
        vo.owened = true;

        ParsePetBaseInfo(pack, ref vo);

        int place = vo.showPlace;
        if (place >= 0 && place < petSeats.Length)
        {
            petSeats[place] = vo;
        }

        return vo;
    }

    private void SortOwnedPets()
    {
        this._OwnedPetList.Sort(PetComparor);
    }
    /// <summary>
    /// Orders by the string of PetClass in descending order, then by petId ascending. Example:
    /// classes "A" and "B" give -1 for B against A, so B comes first; two pets of class "A" with
    /// ids 3 and 7 give 3 - 7 = -4, so 3 comes first.
    /// </summary>
    private static int PetComparor(PetNetVo lhs, PetNetVo rhs)
    {
        string lhsClass = lhs.PetClass.ToString();
        string rhsClass = rhs.PetClass.ToString();

        if (lhsClass.CompareTo(rhsClass) < 0) { return 1; }
        else if (lhsClass == rhsClass)
        {
            return lhs.petId - rhs.petId;
        }

        return -1;
    }

    /// <summary>
    /// True when the player owns any pet of the same phase group as petId, not only that exact id.
    /// </summary>
    public static bool IOwnedPet(int petId)
    {
        PetData data = GlobalData.Instance.ThePetData;
        PetCfgVo vo = GetCfgPet(petId);
        int index = data.OwnedPetList.FindIndex(lhs=> lhs.CfgVo.groupKey == vo.groupKey);
        return index != -1;
    }

    public void GetPanel<T>(Action<T> cb) where T : Component
    {
        // Same loader as GetGameObject, limited to components; cb is skipped when null.
        GetGameObject<T>(t => 
        {
            if (cb != null)
            {
                cb(t);
            }
        });
    }

    public void GetView<T>(Action<T> cb = null) where T : UIWindow
    {
        // Same as GetPanel but limited to UIWindow types.
        GetGameObject<T>(t => 
        {
            if (cb != null)
            {
                cb(t);
            }
        });
    }

    /// <summary>
    /// Loaded pet UI objects keyed by the requested component type. A null value means a load has
    /// started or the object is gone.
    /// </summary>
    private Dictionary<Type, GameObject> dictView = new Dictionary<Type, GameObject>();
    /// <summary>
    /// Finds the prefab by the type's simple name. Some types share one prefab: both info window
    /// variants use PetInfoWindow and the shop skill panel uses PetSkillPanel. A type with no path
    /// gets default(T), which is null for these component types.
    /// </summary>
    public void GetGameObject<T>(Action<T> cb) where T : Component
    {
        Type tType = typeof(T);
        string path = string.Empty;
        if (tType.Name == typeof(UIPetInfoWindow).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetInfoWindow";
        }
        else if (tType.Name == typeof(UIPetPortableWindow).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetInfoWindow";
        }
        else if (tType.Name == typeof(UIPetInfoOtherWindow).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetInfoWindow";
        }
        else if (tType.Name == typeof(UIPetHelpDetailWindow).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetHelpDetailWindow";
        }
        else if (tType.Name == typeof(UIPetBasePanel).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetBasePanel";
        }
        else if (tType.Name == typeof(UIPetSkillPanel).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetSkillPanel";
        }
        else if (tType.Name == typeof(UIPetShopSkillPanel).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetSkillPanel";
        }
        else if (tType.Name == typeof(UIPetFeedPanel).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetFeedPanel";
        }
        else if (tType.Name == typeof(UIPetPhasePanel).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetPhasePanel";
        }
        else if (tType.Name == typeof(UIPetPhasePreviewPanel).Name)
        {
            path = @"Assets/RawResources/ResUIPrefabs/Pet/PetPreviewPanel";
        }

        if (string.IsNullOrEmpty(path))
        {
            if (cb != null)
            {
                cb(default(T));
            }

            return;
        }

        // A live cached object is reused and its component read again. Unity's overloaded null
        // check makes a destroyed object fail this test, so it is loaded again.
        if (dictView.ContainsKey(tType) && dictView[tType] != null)
        {
            if(cb != null)
            {
                GameObject go = dictView[tType];
                if(go == null)
                {
                    cb(default(T));
                }

                T t = go.GetComponent<T>();
                cb(t);
            }
            return;
        }

        if(!dictView.ContainsKey(tType))
        {
            dictView.Add(tType, null);
        }

        // Window types are made by the window factory and cast; other components come from a plain
        // prefab load, and the component is added when the prefab lacks it.
        if (tType.IsSubclassOf(typeof(UIWindow)))
        {
            ResourcesManager.Instance.CreateWindow(path, tType, wnd=>
            {
                dictView[tType] = wnd.gameObject;
                if(cb != null)
                {
                    T t = wnd as T;
                    cb(t);
                }
            });
        }
        else
        {
            ResourcesManager.Instance.LoadPrefab(path, go=>
            {
                T t = go.GetComponent<T>();
                if(t == null)
                {
                    t = go.AddComponent<T>();
                }
                dictView[tType] = go;
                if(cb != null)
                {
                    cb(t);
                }
            });
        }
    }

    /// <summary>
    /// Two gates in order: HavePhaseLevel, then upgradeExp must reach the current config's
    /// advancedExp. Example: upgradeExp 80 against advancedExp 100 fails with the experience
    /// message. On success msg is the literal "success".
    /// </summary>
    public static bool CanPhase(PetNetVo pet, out string msg)
    {
        if (!HavePhaseLevel(pet))
        {
            msg = UIText.Instance.GetTextValue("PetPhase_Not_Engouh_Level");
            return false;
        }

        int exp = pet.upgradeExp;
        int curExp = pet.CfgVo.advancedExp;
        if (exp < curExp)
        {
            msg = UIText.Instance.GetTextValue("PetPhase_Not_Engouh_Exp");
            return false;
        }

        msg = "success";
        return true;
    }

    /// <summary>
    /// The level must lie in [current phase levelLimit, final phase levelLimit). Example: current
    /// limit 30 and final limit 90: level 29 fails, 30 passes, 90 fails.
    /// </summary>
    public static bool HavePhaseLevel(PetNetVo pet)
    {
        int id = pet.petId;
        int lvl = pet.petLevel;
        int curLimit = pet.CfgVo.levelLimit;
        int maxLimit = GetPetMaxLevel(id);

        if (lvl >= maxLimit)
        {
            return false;
        }

        if (lvl < curLimit)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region 宠物信息
    /// <summary>
    /// 是否是最高级
    /// </summary>
    /// <param name="pet"></param>
    /// <returns></returns>
    public static bool IsPetMaxLevel(PetNetVo pet)
    {
        // A null pet counts as already at max level.
        if (pet == null) { return true; }
        int id = pet.petId;
        int lvl = pet.petLevel;
        // The cap is the levelLimit of the last phase in the pet's group, not of its current
        // phase.
        int curLimit = GetPetMaxLevel(id);
        return lvl>= curLimit;
    }
    /// <summary>
    /// 根据Id获取信息
    /// 主要用于，查找己拥有列表中的每一项！
    /// </summary>
    /// <param name="petId"></param>
    /// <returns></returns>
    public PetNetVo GetPet(int petId)
    {
        // Searches the owned list only; unowned ids give null.
        return OwnedPetList.Find(lhs=> lhs.petId == petId);
    }
    #endregion

    #region 宠物升级相关
    public PetFeedCfgVo GetFeed(int id)
    {
        PetFeedCfgVo vo = TableReader.GetInfo<PetFeedCfgVo>(id);
        return vo;
    }

    /// <summary>
    /// Ascending petStage, so lower stages sort first.
    /// </summary>
    static int PhaseComparor(PetCfgVo lhs, PetCfgVo rhs)
    {
        return lhs.petStage - rhs.petStage;
    }
    #endregion

    #region 宠物进化
    private List<PersonInfo_BagItemVo> expItems;
    private List<PersonInfo_BagItemVo> stageItems;
    /// <summary>
    /// Scans every item template of the given sub type and keeps those with a feed config row, each
    /// paired with the player's backpack count, which can be 0.
    /// </summary>
    private List<PersonInfo_BagItemVo> GetFoods(int subId)
    {
        Dictionary<int, ItemTemplateInfo> temps = ItemTemplateConfig.GetInstance().m_Defines;
        List<ItemTemplateInfo> allTempt = new List<ItemTemplateInfo>(temps.Values);
        List<PersonInfo_BagItemVo> ret = new List<PersonInfo_BagItemVo>();
        allTempt.ForEach(lhs =>
        {
            if (lhs.m_subItemType == subId)
            {
                int id = lhs.m_templateId;
                PetFeedCfgVo feed = GetFeed(id);
                if (feed != null)
                {
                    PersonInfo_BagItemVo vo = new PersonInfo_BagItemVo();
                    vo.BagItem_itemTemplateId = lhs.m_templateId;
                    vo.BagItem_mainItemType = lhs.m_mainItemType;
                    vo.BagItem_subItemType = lhs.m_subItemType;
                    int temId = vo.BagItem_itemTemplateId;
                    int cnt = BackPackModel.Instance.GetItemCountById(temId);
                    vo.BagItem_count = cnt;
                    ret.Add(vo);
                }
            }
        });
        return ret;
    }
    public List<PersonInfo_BagItemVo> GetExpItems()
    {
        // The previous list is emptied before being replaced, so a caller still holding it sees it
        // empty.
        if (expItems != null)
        {
            expItems.Clear();
        }
        expItems = GetFoods(50);
        return expItems;
    }
    /// <summary>
    /// Same as GetExpItems, for sub type 51.
    /// </summary>
    public List<PersonInfo_BagItemVo> GetStageItems()
    {
        if (stageItems != null)
        {
            stageItems.Clear();
        }
        stageItems = GetFoods(51);
        return stageItems;
    }
    /// <summary>
    /// 是否有下一阶段
    /// </summary>
    /// <returns></returns>
    public static bool HasNextStage(int petId)
    {
        // 现在只对当前阶段和最终阶段做了区分
        // 所以，这个方法的逻辑暂时是可靠的.

        PetCfgVo vo = GetCfgPet(petId);
        // A nextId of 0 or below means the pet has no further stage.
        return vo.nextId > 0;
    }
    /// <summary>
    /// 获取下个阶段的宠物
    /// </summary>
    /// <param name="petId"></param>
    /// <returns></returns>
    public PetCfgVo GetNextStagePet(int petId)
    {
        // 现在只对当前阶段和最终阶段做了区分
        // 所以，这个方法的逻辑暂时是可靠的.

        PetCfgVo vo = GetCfgPet(petId);
        if (vo == null) { return null; }

        int nextId = vo.nextId;
        if (nextId <= 0) { return null; }

        PetCfgVo nextVo = GetCfgPet(nextId);
        return nextVo;
    }

    /// <summary>
    /// 无下一阶段返回0
    /// </summary>
    /// <param name="petId"></param>
    /// <returns></returns>
    public int GetNextPetItemId(int petId)
    {
        // Uses only the first advancedProp entry; 0 when the list is null or empty.
        PetCfgVo vo = GetCfgPet(petId);
        int id = 0;
        if (vo.advancedProp != null && vo.advancedProp.Length > 0)
        {
            id = vo.advancedProp[0];
        }
        return id;
    }

    /// <summary>
    /// 获取特定宠物的道具需求
    /// </summary>
    /// <param name="petId"></param>
    /// <returns></returns>
    public void GetNextPetItemCount(int petId, out int curCount, out int nextCount)
    {
        // curCount is how many of the first advancement item the backpack holds; nextCount is the
        // first advancedNum entry, or 0 when none is configured.
        PetCfgVo vo = GetCfgPet(petId);
        int id = GetNextPetItemId(petId);

        if (id == 0)
        {
            curCount = 0;
            nextCount = 0;
        }

        curCount = BackPackModel.Instance.GetItemCountById(id);
        nextCount = 0;
        if (vo.advancedNum != null && vo.advancedNum.Length > 0)
        {
            nextCount = vo.advancedNum[0];
        }
    }

    /// <summary>
    /// Reads the int field named by curve from the experience row for lvl through reflection. A
    /// missing row gives -1. A missing field or a non-int value throws inside the try and gives 0.
    /// </summary>
    public static int GetExp(int lvl, string curve)
    {
        int exp = 0;
        PetExpCurveCfgVo vo = TableReader.GetInfo<PetExpCurveCfgVo>(lvl);
        if (vo == null) { return -1; }

        try
        {
            System.Type type = vo.GetType();
            FieldInfo info = type.GetField(curve);
            exp = (int)info.GetValue(vo);
        }
        catch (Exception)
        {
        }

        return exp;
    }
    #endregion

    #region 宠物展示
    /// <summary>
    /// Negative place ids are never used. Matching is on the stored pet's showPlace, not on the
    /// seat index.
    /// </summary>
    public bool HadUsedPlace(int placeId)
    {
        if (placeId < 0) { return false; }
        for (int i = 1, iMax = this.petSeats.Length; i < iMax; ++i)
        {
            PetNetVo pet = this.petSeats[i];
            if (pet != null && pet.showPlace == placeId) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Only seats 1 to 5 count; seat 0 is kept for the main pet.
    /// </summary>
    public bool HasPlace()
    {
        for (int i = 1, iMax = this.petSeats.Length; i < iMax; ++i)
        {
            if (this.petSeats[i] == null) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Gives the lowest empty index from 1 to 5. Example: seats 1 and 2 filled and 3 empty gives 3;
    /// all filled gives -1.
    /// </summary>
    public int GetEmptyPlaceId()
    {
        for (int i = 1, iMax = this.petSeats.Length; i < iMax; ++i)
        {
            if (this.petSeats[i] == null) { return i; }
        }
        return -1;
    }

    /// <summary>
    /// Matches by petId across seats 1 to 5 only, so a pet in main seat 0 is reported as not
    /// placed.
    /// </summary>
    public bool ExitInPlace(PetNetVo vo)
    {
        for (int i = 1, iMax = this.petSeats.Length; i < iMax; ++i)
        {
            PetNetVo pet = this.petSeats[i];
            if (pet != null)
            {
                if (vo.petId == pet.petId) { return true; }
            }
        }
        return false;
    }

    /// <summary>
    /// 设置主宠物占位
    /// </summary>
    /// <param name="vo"></param>
    /// <returns></returns>
    public int SetToMainPlace(PetNetVo vo)
    {
        // A pet in a display seat is freed first so it does not hold two seats after moving to
        // seat 0.
        if (this.ExitInPlace(vo))
        { this.RemoveFromPlace(vo); }

        int index = 0;
        // Seat 0 is overwritten without touching the previous occupant's showPlace, so callers
        // hide the old main pet first, as ReqChoicPet does.
        this.AddToPlace(vo, index);

        return index;
    }

    public void AddToPlace(PetNetVo vo, int index)
    {
        // A -1 from GetEmptyPlaceId lands here: the seats-full toast is shown and nothing changes.
        if (index < 0)
        {
            Toast.MakeKeyText("PetInfo_Place_Had_Empty");
            return;
        }

        this.petSeats[index] = vo;
        vo.showPlace = index;
    }

    /// <summary>
    /// Gives -1 and changes nothing when the main view is absent, the pet is null or already in a
    /// display seat. Otherwise it fills the lowest free display seat.
    /// </summary>
    public int AddToPlace(PetNetVo vo)
    {
        // 未进入地图就先不设置了
        if (this.MainView == null || vo == null)
        {
            return -1;
        }

        if (this.ExitInPlace(vo))
        {
            return -1;
        }

        int index = this.GetEmptyPlaceId();
        this.AddToPlace(vo, index);
        return index;
    }

    public void RemoveFromPlace(PetNetVo vo)
    {
        // 未进入地图就先不设置了
        if (this.MainView == null || vo == null)
        {
            return;
        }

        // Searches all six seats including 0, so this also clears the main seat.
        int pos = System.Array.FindIndex(petSeats, lhs => lhs!=null && lhs.petId == vo.petId);
        if (pos == -1)
        {
            return;
        }

        petSeats[pos] = null;

        vo.showPlace = -1;
    }

    /// <summary>
    /// Empties every seat but leaves each pet's showPlace, which HandlePetInfo uses to seat pets
    /// again.
    /// </summary>
    public void ResetPlace()
    {
        for(int i = 0, iMax = petSeats.Length; i < iMax; ++i)
        {
            petSeats[i] = null;
        }
    }

    /// <summary>
    /// A cached view is activated again and given back at once. Otherwise a null placeholder is
    /// stored and the view is loaded; the loaded view is activated, cached under petId, and passed
    /// to cb with the userData the loader returns.
    /// </summary>
    public void GetPetView(int petId, PetPerformer.PerformPlace place, Action<PetView, object> cb, object userData = null)
    {
        if (petViewCaches.ContainsKey(petId) && petViewCaches[petId] != null)
        {
            if (cb != null)
            {
                PetView view = petViewCaches[petId];
                view.gameObject.SetActive(true);
                cb(view, userData);
            }
            return;
        }

        if (!petViewCaches.ContainsKey(petId))
        {
            petViewCaches.Add(petId, null);
        }

        ResourcesManager.Instance.Pet(petId, place, (pet, temp) =>
        {
            pet.gameObject.SetActive(true);
            petViewCaches[petId] = pet;

            if (cb != null)
            {
                cb(pet, temp);
            }
        }, userData);
    }
    #endregion

    #region 宠物技能
    /// <summary>
    /// Null when the pet is not owned or has no skills. Otherwise only skills above level 0 are
    /// kept, in their stored order.
    /// </summary>
    public PetSkillNetVo[] GetEnableSkills(int petId)
    {
        PetNetVo vo = GetPet(petId);
        if (vo == null)
        {
            return null;
        }

        PetSkillNetVo[] skills = vo.skills;
        if(skills == null)
        {
            return null;
        }

        List<PetSkillNetVo> list = new List<PetSkillNetVo>();
        for (int i = 0, iMax = skills.Length; i < iMax; ++i)
        {
            PetSkillNetVo skill = skills[i];
            if (skill != null && skill.skillLevel > 0)
            {
                list.Add(skill);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// A null pet returns without calling cb. A pet that already has skills skips the request and
    /// calls cb at once. Otherwise the reply updates the owned entry through HandlePetInfo.
    /// </summary>
    public void ReqPetDetail(PetNetVo vo, Action cb = null)
    {
        if (vo == null)
        { return; }

        if (vo.skills != null && vo.skills.Length > 0)
        {
            if (cb != null) { cb(); }
            return;
        }

        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", vo.petId);
        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, Protocol.PET_GetPetInfo, Protocol.PET_GetPetInfoOk, recPkg =>
        {
            NetPacket pkg = recPkg.GetField<NetPacket>("pet");
            HandlePetInfo(pkg);

            if (cb != null) { cb(); }
            return true;
        });
    }
    /// <summary>
    /// Always sends the request, with "otherId" naming the player who owns the pet.
    /// </summary>
    public void ReqPetDetail(PetNetVo vo, int otherId, Action cb = null)
    {
        NetPacket pkgSend = new NetPacket();
        pkgSend.SetField("petId", vo.petId);
        pkgSend.SetField("otherId", otherId);
        NetManager.GateWay.Request(pkgSend, Protocol.MAIN_PET, 15, 16, recPkg =>
        {
            NetPacket pkg = recPkg.GetField<NetPacket>("pet");
            HandlePetInfo(pkg);

            if (cb != null) { cb(); }
            return true;
        });
    }

    /// <summary>
    /// One level-1 entry for each skill id that has a level-1 row in the skill table.
    /// </summary>
    public static PetSkillNetVo[] GetDemoSkills()
    {
        List<PetSkillCfgVo> skills = TableReader.GetInfos<PetSkillCfgVo>();
        List<PetSkillNetVo> list = new List<PetSkillNetVo>();
        for (int i = 0, iMax = skills.Count; i < iMax; ++i)
        {
            if (skills[i].skillLevel == 1)
            {
                PetSkillNetVo vo = new PetSkillNetVo();
                vo.skillLevel = 1;
                vo.skillId = skills[i].skillId;
                list.Add(vo);
            }
        }
        return list.ToArray();
    }
    static Dictionary<int, int> dictSkillMax = new Dictionary<int, int>();
    /// <summary>
    /// The max level is the number of table rows for this skill id, cached statically. Example:
    /// five rows give 5.
    /// </summary>
    public static int GetSkillMaxLevel(int skillId)
    {
        if (dictSkillMax.ContainsKey(skillId))
        {
            return dictSkillMax[skillId];
        }
        List<PetSkillCfgVo> cfgs = TableReader.GetInfos<PetSkillCfgVo>(lhs=> lhs.skillId == skillId);
        int max = cfgs.Count;
        dictSkillMax.Add(skillId, max);

        return max;
    }

    /// <summary>
    /// The pet level at which the current config unlocks this skill. A skill missing from the
    /// config shows a debug box and counts as 1.
    /// </summary>
    public static int GetSkillInitedLevel(PetNetVo vo, PetSkillNetVo skill)
    {
        List<PetCfgVo.PetSkillCfgInner> skills = vo.CfgVo.innerSkills;
        PetCfgVo.PetSkillCfgInner inner = skills.Find(lhs => lhs.skillid == skill.skillId);
        if (inner == null) { MsgBox.ShowDebug("找不到PetId = " + vo.petId + "\tSkillId = " + skill.skillId); return 1; }

        return inner.level;
    }

    /// <summary>
    /// Returns the first threshold above the current pet level in the series initLevel, initLevel +
    /// skillUp, initLevel + 2 × skillUp and so on. Example: initLevel 5, skillUp 10, pet level 17
    /// tries 5, 15, 25 and returns 25.
    /// </summary>
    public static int NextNeedPetLevel(PetNetVo vo, PetSkillNetVo skill)
    {
        List<PetCfgVo.PetSkillCfgInner> skills = vo.CfgVo.innerSkills;
        PetCfgVo.PetSkillCfgInner inner = skills.Find(lhs => lhs.skillid == skill.skillId);
        if (inner == null) { MsgBox.ShowDebug("基础表中宠物Id = " + vo.petId + "\t技能ID = " + skill.skillId); return 1; }

        int curSkillId = inner.skillid;
        int skillStep = inner.skillUp;
        int initLevel = inner.level;
        int petLevel = vo.petLevel;

        int times = 0;
        int need = 1;
        do
        {
            need = initLevel + skillStep * times++;
        }
        while (need <= petLevel);

        return need;
    }

    // - 技能特殊状态描述
    public static string GetSkillDes(PetNetVo pet, PetSkillNetVo skill)
    {
        // Order of checks: pet at max level, then skill at max, then locked with the next unlock
        // level, then upgradable with the next level. A skill that is none of these gets an empty
        // string.
        int nextNeedLevel = PetData.NextNeedPetLevel(pet, skill);
        bool maxLevel = IsPetMaxLevel(pet);

        string show = string.Empty;
        if (maxLevel)
        {
            show = UIText.Instance.GetTextValue("PetSkill_Max_Level");
        }
        else if (skill.skillLevel >= skill.skillMaxLevel)
        {
            show = UIText.Instance.GetTextValue("PetSkill_Max_Level");
        }
        else if (skill.IsLocked)
        {
            show = UIText.Instance.GetTextValue("PetSkill_Next_Lock_Level");
            show = string.Format(show, nextNeedLevel);
        }
        else if (skill.skillLevel > 0)
        {
            show = UIText.Instance.GetTextValue("PetSkill_Next_Up_Level");
            show = string.Format(show, nextNeedLevel, skill.skillLevel + 1);
        }

        return show;
    }
    #endregion

    #region 配置表
    /// <summary>
    /// Gives null for an unknown id after logging a warning.
    /// </summary>
    public static PetCfgVo GetCfgPet(int petId)
    {
        PetCfgVo vo = TableReader.GetInfo<PetCfgVo>(petId);
        if (vo == null)
        {
            D.LogWarning("找不到PetId = " + petId + "的配置项");
        }
        return vo;
    }
    /// <summary>
    /// All phases of the pet's group, ordered by stage.
    /// </summary>
    public static List<PetCfgVo> GetPetPhases(int petId)
    {
        PetCfgVo vo = GetCfgPet(petId);
        string key = vo.groupKey;
        return PetData.PetPhase[key];
    }

    static Dictionary<int, int> dictLevelMax = new Dictionary<int, int>();
    public static int GetPetMaxLevel(int petId)
    {
        if (dictLevelMax.ContainsKey(petId))
        {
            return dictLevelMax[petId];
        }

        // The group's final phase is the last entry because PetPhase lists are sorted by stage.
        List<PetCfgVo> cfgs = GetPetPhases(petId);
        int last = cfgs.Count - 1;

        PetCfgVo cfg = cfgs[last];

        return cfg.levelLimit;
    }
    #endregion

    #region for 碰撞助手所写
    /// <summary>
    /// Shows a preview of any configured pet: the PetNetVo is built from config, not from the owned
    /// list, and no player data is attached. An id that is not a pet config shows a debug box and
    /// opens nothing.
    /// </summary>
    public void ShowPortablePetWindow(int petId, Action<UIPetPortableWindow> cb)
    {
        PetCfgVo cfg = PetData.GetCfgPet(petId);
        if (cfg == null)
        {
            MsgBox.ShowDebug("TemplateId = " + petId + "不是一个宠物ID喔。好像是物品类型判断得不对喔!\n请找先找张三老司机，后找李四解决");
            return;
        }

        // The panel is reparented under the UI root's camera and reset to the origin at unit scale
        // before it is filled.
        this.GetPanel<UIPetPortableWindow>(wnd=>
        {
            wnd.transform.parent = Utils.GetUICamera("UIRoot").transform;
            wnd.transform.localScale = Vector3.one;
            wnd.transform.localPosition = Vector3.zero;

            PetNetVo vo = new PetNetVo(cfg);
            wnd.SelectedPet = vo;
            wnd.ThePetData = GlobalData.Instance.ThePetData;
            wnd.ThePlayerData = null;
            wnd.SetVisable(true);

            if (cb != null)
            {
                cb(wnd);
            }
        });
    }
    public void HidePortablePetWindow()
    {
        // Goes through GetPanel, so when the window has not been loaded yet it is loaded and then
        // destroyed at once.
        this.GetPanel<UIPetPortableWindow>(wnd =>
        {
            if (wnd != null)
            {
                GameObject.Destroy(wnd.gameObject);
            }
        });
    }
    #endregion

    #region 宠物提示
    /// <summary>
    /// 在主场景显示Pet信息
    /// </summary>
    /// <param name="target"></param>
    /// <param name="vo"></param>
    public void ShowMainSceneTip(GameObject target, Camera cam, PetNetVo vo)
    {
        // 使用包围盒和UILabel绑定的统一接口，对每种场景的宠物都匹配高度
        Renderer r = target.GetComponentInChildren<Renderer>();
        // The tip anchors at the renderer bounds' minimum x and z with the top y, so the bubble
        // sits at the model's top for any pet size.
        Bounds bds = r.bounds;
        Vector3 pos = bds.min;
        pos.y = bds.max.y;
        pos = cam.WorldToScreenPoint(pos);

        // The phase-up tip wins over the fatigue tip; when neither applies the tip is left as it
        // is. Only tip slot 0 is used.
        if (vo.IsTimeToPhaseUp)
        {
            SetTip(0, UIText.Instance.GetTextValue("PetPhase_Stage_Current_Level_Max_Bubble_Tip"), pos, Vector3.zero);
            SetTipVisable(0, true);
        }
        else if (vo.IsFatigeEmpty)
        {
            SetTip(0, UIText.Instance.GetTextValue("PetFatige_Not_Enough_2"), pos, Vector3.zero);
            SetTipVisable(0, true);
        }

        // Any pending hide is cancelled and a new one scheduled with a delay of 2, so repeated
        // calls keep the tip up.
        GlobalDelegate.Instance.View.StopCallFunc(HideTipTween);
        GlobalDelegate.Instance.View.CallDelay(HideTipTween, 2);
    }

    private void HideTipTween()
    {
        SetTipVisable(0, false);
    }

    /// <summary>
    /// Tip bubble instances by slot, filled lazily by GetTip.
    /// </summary>
    public GameObject[] TipObjects = new GameObject[6];
    public void SetTip(int index, string text, Vector3 screenPos, Vector3 rot)
    {
        // Indexes outside the six slots are ignored.
        if (index < 0 || index >= TipObjects.Length) { return; }

        Camera cam = Utils.GetUICamera("UIRoot").GetComponent<Camera>();

        // The screen point becomes a world point of the UI camera with z set to 0 to keep the
        // bubble on the UI plane.
        Vector3 pos = cam.ScreenToWorldPoint(screenPos);
        pos.z = 0;

        this.GetTip(index, target =>
        {
            target.transform.parent = cam.transform;
            target.transform.position = pos;
            target.transform.localEulerAngles = rot;
            target.transform.localScale = Vector3.one;
            // The tip prefab has to contain children named "Label" and "Background".
            UILabel label = target.transform.Find("Label").GetComponent<UILabel>();
            UISprite sprite = target.transform.Find("Background").GetComponent<UISprite>();

            label.text = text;
            sprite.ResetAnchors();
        });
    }

    /// <summary>
    /// Loads and instantiates the tip prefab for a slot on first use. The slot is checked again
    /// inside the load callback so an instance made in the meantime is not replaced. Any pending
    /// hide is cancelled before the tip is handed over.
    /// </summary>
    private void GetTip(int index, Action<GameObject> callback)
    {
        if (TipObjects[index] == null)
        {
            Action<UnityEngine.GameObject, object> action = delegate(GameObject objInt, object data)
            {
                if (TipObjects[index] == null)
                {
                    TipObjects[index] = GameObject.Instantiate(objInt) as GameObject;
                }

                GlobalDelegate.Instance.View.StopCallFunc(HideTipTween);
                callback(TipObjects[index]);
            };
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Pet/PetEmptyStamina", action);
        }
        else
        {
            GlobalDelegate.Instance.View.StopCallFunc(HideTipTween);
            callback(TipObjects[index]);
        }
    }

    public void SetTipVisable(int index, bool val)
    {
        GetTip(index, target =>
        {
            if (target != null)
            {
                target.SetActive(val);
            }
        });
    }
    #endregion

    #region 宠物得到弹窗相关
    /// <summary>
    /// Queues one popup for each new pet id and shows them one after another: each window's destroy
    /// listener is the next step of the chain. oldPetIds, when given, is read at the same index as
    /// newPetIds, so it has to be at least as long. Popups stay locked until the last window
    /// closes, and onfinish runs just before they unlock.
    /// </summary>
    public static void ShowGotsWindow(int[] oldPetIds, int[] newPetIds, Action onfinish = null)
    {
        if (newPetIds == null)
        {
            return;
        }
        if (!PetData.GetData().CanShowGotsWindow) { return; }

        UtilsEx.LockPop<PetData>("by xiaoming");
        int max = newPetIds.Length;
        // Async.Start gives the head of the chain; every Then adds a step that waits for its
        // predecessor's next call.
        Async cur = Async.Start();
        for (int i = 0, iMax = max; i < iMax; ++i)
        {
            // -1 stands for no previous pet when oldPetIds is null.
            int oldPetId = -1;
            if(oldPetIds != null)
            { oldPetId = oldPetIds[i]; }
            int newPetId = newPetIds[i];

            AsyncDelegateAction.AsyncThenDelegate action = null;
            action = next=>
            {
                ShowGotWindow(oldPetId, newPetId, next);
            };
            cur = cur.Then(action);
        }

        cur.Then(next=>
        {
            if (onfinish != null) { onfinish(); }
            UtilsEx.UnLockPop<PetData>();
            next();
        });
    }
    /// <summary>
    /// 获取一只宠物
    /// </summary>
    /// <param name="newPetId"></param>
    /// <returns></returns>
    public static void ShowGotWindow(int oldPetId, int newPetId, Action onDestroyDel = null)
    {
        // onDestroyDel is what moves ShowGotsWindow to the next popup when this window is
        // destroyed.
        ResourcesManager.Instance.CreateWindow<UIPet3DShowWindow>(@"ResUIPrefabs/Pet/Pet3DShow", wnd=>
        {
            Transform tTrans = wnd.transform;
            GameObject tGo = wnd.gameObject;

            wnd.OldPetId = oldPetId;
            wnd.NewPetId = newPetId;
            wnd.SetVisable(true);

            // 避免重复引用：：
            wnd.OnDestroyListener -= onDestroyDel;
            // Removing before adding keeps the same delegate from being subscribed twice, so the
            // chain advances only once per window.
            wnd.OnDestroyListener += onDestroyDel;
        });
    }
    #endregion
}
