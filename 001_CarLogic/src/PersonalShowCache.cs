/*
 * Keeps one lazily created, shared set of display models: the player's character, current car and
 * pet, so that screens can reuse them instead of reloading them. Each public Get method starts a
 * coroutine on the global delegate's view. The coroutine compares cached ids, parts or clothes
 * with the player's current data, then reuses, patches or rebuilds the model and hands it to the
 * caller's callback. Per-model loading flags make a second request wait each frame until the first
 * finishes, and loaded objects are marked to survive scene loads. The Destroy methods release a
 * model and reset its id and flag, so the next request loads fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;

public class PersonalShowCache
{
    private static PersonalShowCache _instance = null;

    /// <summary>
    /// Clothing ids last applied to the cached character, one per slot. They are compared slot by
    /// slot with the player's clothes to decide whether to re-dress, and are refreshed with a fixed
    /// copy count of 21.
    /// </summary>
    private string[] cachePlayerDressUp = new string[21];
    private BaseGenerate cacheModelCar;
    private CharacterGenerate cacheModelPlayer;
    private PetView cachePet;
    /// <summary>
    /// Car id of the cached car. It is -1 when no car is loaded or after destruction, and -1 forces
    /// a reload in needLoadCarModel.
    /// </summary>
    private int curCarId = -1;
    /// <summary>
    /// Part ids last fitted to the cached car: five slots, compared position by position with the
    /// player's equipped parts.
    /// </summary>
    private int[] cacheCarPart = new int[5];
    /// <summary>
    /// Sex the cached character was built with. A change makes loadChratacterModel destroy the
    /// character so that it is rebuilt.
    /// </summary>
    private int nSex;
    /// <summary>
    /// Pet id of the cached pet; -1 means no pet is cached.
    /// </summary>
    private int petId = -1;

    /// <summary>
    /// Each flag is set while a load for that model is in flight. Another coroutine for the same
    /// model yields each frame until the flag clears, and the matching Destroy method clears it
    /// too.
    /// </summary>
    private bool isLoadingCharacter = false;
    private bool isLoadingCar = false;
    private bool isLoadingPet = false;

    private PersonalShowCache() { }

    /// <summary>
    /// Created on first access. init reads the player's sex from global data at that moment, so the
    /// player info must already exist.
    /// </summary>
    public static PersonalShowCache Instance {
        get {
            if (_instance == null) {
                _instance = new PersonalShowCache();
                _instance.init();
            }
            return _instance;
        }
    }

    private void init()
    {
        nSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
    }

    public int CarId
    {
        get { return curCarId; }
        set { curCarId = value; }
    }

    public string[] CurDressUp
    {
        get { return cachePlayerDressUp; }
        set { cachePlayerDressUp = value; }
    }

    void CharacterCallback(Action<CharacterGenerate> loadFinish, CharacterGenerate generate)
    {
        if (loadFinish != null)
        {
            loadFinish(generate);
        }
    }
    /// <summary>
    /// Coroutine behind GetCurPlayerModel. Null or empty clothes end it at once with a null result.
    /// Otherwise it first waits out any load in flight. An existing character is then re-dressed if
    /// NeedLoadCharacterModel finds a difference, or returned as it is. With no character, a new
    /// one is built from the clothes.
    /// </summary>
    IEnumerator AsyncLoadCharacter(Action<CharacterGenerate> loadFinish)
    {
        if (Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes == null || Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes.Length == 0)
        {
            D.LogError("[loadChracterModel] clothes should be some lawful value");
            CharacterCallback(loadFinish, null);
            yield break;
        }


        // Waiting here lets two simultaneous requests share one load: the second resumes after the
        // first finishes and then finds the fresh cached model.
        while (isLoadingCharacter)
        {
            D.Log("AsyncLoadCharacter isLoadingCharacter=" + isLoadingCharacter);
            yield return null;
        }
        isLoadingCharacter = true;
     

        if (cacheModelPlayer != null && cacheModelPlayer.BaseObjectInstance != null)
        {
            if (NeedLoadCharacterModel())
            {
                if (cacheModelPlayer == null || cacheModelPlayer.BaseObjectInstance == null)
                {
                    D.LogError("[loadCharacterModel] curCarid and cacheModelPalyer art not match");
                    isLoadingCharacter = false;
                    CharacterCallback(loadFinish, cacheModelPlayer);
                }
                else
                {
                    D.Log("AsyncLoadCharacter 2");
                    ActorView actorView = cacheModelPlayer.BaseObjectInstance.GetComponent<ActorView>();

                    // Clothes and sex are copied into the cache only after ResetClothes completes,
                    // so a comparison made during dressing still sees the old outfit.
                    actorView.ResetClothes(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, false, delegate()
                    {
                        Array.Copy(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, cachePlayerDressUp, 21);
                        nSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;

                        isLoadingCharacter = false;

                        CharacterCallback(loadFinish, cacheModelPlayer);
                    });
                }
            }
            else
            {
                D.Log("AsyncLoadCharacter 1");
                CharacterCallback(loadFinish, cacheModelPlayer);
                isLoadingCharacter = false;
            }
        }
        else
        {
            D.Log("AsyncLoadCharacter ResourcesManager.Instance.Character");
            // Builds a new character. The callback records the model, sex and clothes, clears the
            // flag and keeps the object alive across scene loads.
            Singleton<ResourcesManager>.Instance.Character(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes,
                (cg, o) =>
                {
                    cacheModelPlayer = cg;
                    nSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
                    Array.Copy(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, cachePlayerDressUp, 21);

                    isLoadingCharacter = false;


                    GameObject.DontDestroyOnLoad(cg.BaseObjectInstance);
                    CharacterCallback(loadFinish, cacheModelPlayer);
                },
                null, false, false);
        }
    }

    /// <summary>
    /// A change of sex is not handled by re-dressing: the old character is destroyed first, so
    /// AsyncLoadCharacter takes the build-new path. Without a coroutine host, the current cache,
    /// possibly null, is passed straight to the callback.
    /// </summary>
    void loadChratacterModel(Action<CharacterGenerate> loadCharacterFinish = null)
    {
        if (SexChange() && cacheModelPlayer != null)
        {
            cacheModelPlayer.OnDestory(0f);
            cacheModelPlayer = null;
        }

        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(AsyncLoadCharacter(loadCharacterFinish));
        }
        else
        {
            CharacterCallback(loadCharacterFinish, cacheModelPlayer);
        }
    }

    void loadCarModel(Action<BaseGenerate, object> LoadCarModelFinish = null)
    {
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(AsyncLoadCar(LoadCarModelFinish));
        }
        else
        {
            LoadCarModelFinish(cacheModelCar, curCarId);
        }
    }

    void loadPetModel(Action<PetView, object> LoadPetModelFinish = null)
    {
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(AsyncLoadPet(LoadPetModelFinish));
        }
        else
        {
            LoadPetModelFinish(cachePet, petId);
        }
    }

    /// <summary>
    /// Coroutine behind GetCurCarModel, with three outcomes. It rebuilds when there is no car or
    /// the car id differs, refits parts when only the parts differ, and otherwise returns the
    /// cache. For example, with cached car 101 and the player now on 102, needLoadCarModel is true,
    /// so the old model is destroyed, curCarId becomes -1 and car 102 is loaded.
    /// </summary>
    IEnumerator AsyncLoadCar(Action<BaseGenerate, object> loadFinish)
    {
        CarVO curCarVO = Singleton<GlobalData>.Instance.PlayerInfo.currentCar;
        if (cacheModelCar == null || cacheModelCar.BaseObjectInstance == null || needLoadCarModel())
        {
            while (isLoadingCar)
            {
                yield return null;
            }

            // Re-checked after waiting, because another coroutine may have just loaded the right
            // car; in that case it is returned without a second load.
            if (cacheModelCar != null && cacheModelCar.BaseObjectInstance != null)
            {
                if (needLoadCarModel())
                {
                    cacheModelCar.OnDestory(0f);
                    cacheModelCar = null;
                    curCarId = -1;
                }
                else
                {
                    loadFinish(cacheModelCar, curCarId);
					yield break;
                }
            }

            isLoadingCar = true;
           
            int carId = curCarVO.car_id;
            CarGenerate.getInstance().LoadModifyCar(carId, curCarVO.equipSuitPartIds, true,
                (bg, obj) =>
                {
                    // The loaded id is read back from the callback object, which must hold an int.
                    curCarId = (int)obj;
                    cacheModelCar = bg;

                    // Copies up to five parts. Slots a shorter list does not reach are 0, no part.
                    Array.Clear(cacheCarPart, 0, cacheCarPart.Length);
                    Array.Copy(curCarVO.equipSuitPartIds.ToArray(), cacheCarPart, Math.Min(curCarVO.equipSuitPartIds.Count, cacheCarPart.Length));

                    GameObject.DontDestroyOnLoad(bg.BaseObjectInstance);
                    CarView carView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
                    // The wheels are turned for display on every new car, while the lights and
                    // rear lamps are attached only when a CarView component is found.
                    CarGenerate.getInstance().RotateTheWhellForShow(cacheModelCar.BaseObjectInstance.transform);

                    if (null != carView)
                    {
                        Utils.LoadCarLight(carView);
                        Utils.LoadCarRearLamp(carView);
                    }

                    isLoadingCar = false;

                    loadFinish(bg, obj);
                }, false, -1, carId);
        }
        else if (CarPartChange(curCarVO.equipSuitPartIds))
        {
            //如果车零件变化
            CarGenerate.getInstance().LoadModifyCarPartsByGo(cacheModelCar.BaseObjectInstance, curCarVO.car_id, curCarVO.equipSuitPartIds, false,
                (result) =>
                {
                    // Part ids are stored only when the refit reports success, so after a failed
                    // refit the old ids remain and the next request tries again. CarPartChange
                    // reports a change only for lists of five or more entries, so the five-item
                    // copy has enough source items.
                    if (result)
                    {
                        Array.Copy(curCarVO.equipSuitPartIds.ToArray(), cacheCarPart, cacheCarPart.Length);
                    }

                    loadFinish(cacheModelCar, curCarId);
                });

        }
        else
        {
            loadFinish(cacheModelCar, curCarId);
        }
    }

    /// <summary>
    /// Coroutine behind GetCurPetModel, mirroring the car path. It waits out any load, re-checks
    /// the cache, destroys a pet whose id no longer matches, then creates the player's pet for the
    /// main scene. If the player's pet id has no config entry, the callback receives the current
    /// cache, which is null with id -1 right after a destroy here.
    /// </summary>
    IEnumerator AsyncLoadPet(Action<PetView, object> loadFinish)
    {
        if (null == cachePet || true == needLoadPetModel())
        {
            //try to get live petview
            while (true == isLoadingPet)
            {
                yield return null;
            }
            if (null != cachePet)
            {
                if (true == needLoadPetModel())
                {
                    cachePet.OnDestroy();
                    cachePet = null;
                    petId = -1;
                }
                else
                {
                    loadFinish(cachePet, petId);
                    yield break;
                }
            }
            //create new pet
            int tmpPetId = Singleton<GlobalData>.Instance.PlayerInfo.petId;
            var tmpPetCfo = PetData.GetCfgPet(tmpPetId);
            if (null == tmpPetCfo)
            {
                loadFinish(cachePet, petId);
                yield break;
            }
            // The flag is set only once a real load starts, so a missing config never leaves
            // waiting coroutines stuck.
            isLoadingPet = true;
            Singleton<ResourcesManager>.Instance.Pet(
                tmpPetId,
                PetPerformer.PerformPlace.MainScene,
                (bg, obj) =>
                {
                    petId = (int)obj;
                    cachePet = bg;
                    GameObject.DontDestroyOnLoad(bg);
                    isLoadingPet = false;
                    loadFinish(bg, obj);
                }, tmpPetId);
        }
        else
        {
            loadFinish(cachePet, petId);
        }
    }

    /// <summary>
    /// True when no pet is cached (-1) or when the player has switched pets.
    /// </summary>
    private bool needLoadPetModel()
    {
        if (-1 == petId)
        {
            return true;
        }
        if (petId != Singleton<GlobalData>.Instance.PlayerInfo.petId)
        {
            return true;
        }
        return false;
    }

    private bool needLoadCarModel()
    {
        if (-1 == curCarId)
        {
            return true;
        }
        if (curCarId != Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares slot by slot over the player's clothes array, treating null and empty as equal. For
    /// example, null against "" counts as no change, while "a" against "" counts as a change. Slots
    /// past the player's array length are not compared.
    /// </summary>
    private bool NeedLoadCharacterModel()
    {
        string[] clothes = Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes;
        for (int i = 0; i < clothes.Length; i++)
        {
            if (string.IsNullOrEmpty(clothes[i]) && string.IsNullOrEmpty(cachePlayerDressUp[i])) continue;

            if (clothes[i] != cachePlayerDressUp[i])
            {
                return true;
            }
        }

        return false;
    }

    private bool SexChange()
    {
        int curSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;

        if (curSex != nSex)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true at the first slot whose part id differs from the cache. A null list, or one
    /// with fewer than five entries, is logged and reported as unchanged, so no refit is attempted.
    /// </summary>
    private bool CarPartChange(List<int> carParts)
    {
        bool changed = false;

        if (carParts == null || carParts.Count < 5)
        {
            D.LogError("======== params is wrong");
        }
        else
        {
            for (int i = 0; i < cacheCarPart.Length; i++)
            {
                if (cacheCarPart[i] != carParts[i])
                {
                    changed = true;
                    break;
                }
            }
        }

        return changed;
    }


    //------------------------------- mount model
    //设置模型动画组
    public void SetAnimation(CharacterGenerate cg, AnimationPlayer.AnimationGroup group = AnimationPlayer.AnimationGroup.MainScene, bool bIsMall = false)
    {
        if (cg == null || cg.BaseObjectInstance == null)
        {
            D.LogError("[SetAnimation] Param cg is null, please check!");
            return;
        }
        // Adds an AnimationPlayer when the model has none, so the group can be set on any loaded
        // model.
        AnimationPlayer ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
        if (ap == null)
        {
            ap = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        //默认是主界面动画组
        ap.SetCurAnimGroup(group, bIsMall);
    }

    /// <summary>
    /// Applies the group to the cached character, logging and doing nothing when no character is
    /// cached.
    /// </summary>
    private void SetAnimation(AnimationPlayer.AnimationGroup group, bool bInMall)
    {
        if (cacheModelPlayer == null)
        {
            D.LogError("[SetAnimation] cacheModelPlayer is null");
            return;
        }
        SetAnimation(cacheModelPlayer, group, bInMall);
    }

    /// <summary>
    /// Parents the model with zero local position and rotation and unit scale, then activates it.
    /// By default it also moves the model's whole hierarchy onto the parent's layer.
    /// </summary>
    public void AttachModel(Transform model, Transform parent, bool bIsSetSameLeayer = true)
    {
        if (model == null || parent == null)
        {
            D.LogError("[AttachModel] param model or mountPoint is null");
            return;
        }
        model.parent = parent;
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = Vector3.one;
        model.transform.localEulerAngles = Vector3.zero;
        NGUITools.SetActive(model.gameObject, true);
        if (bIsSetSameLeayer)
        {
            NGUITools.SetLayer(model.gameObject, parent.gameObject.layer);
        }
    }

    public void GetCurPlayerModel(Action<CharacterGenerate> getCharacter)
    {
        if (getCharacter == null)
        {
            D.LogError("[GetCurPlayerModel] param getCharacter is null");
            return;
        }
        loadChratacterModel(getCharacter);
    }

    public void GetCurCarModel(Action<BaseGenerate, object> getCarModel)
    {
        if (getCarModel == null)
        {
            D.LogError("[GetCurCarModel] param getCarModel is null");
            return;
        }
        loadCarModel(getCarModel);
    }

    public void GetCurPetModel(Action<PetView, object> getPetModel)
    {
        if (null == getPetModel)
        {
            D.LogError("[getPetModel] param getPetModel is null");
            return;
        }
        loadPetModel(getPetModel);
    }

    /// <summary>
    /// Starts the character and car loads together and calls loadFinish when both have reported a
    /// usable model, tracked by bit 1 for the character and bit 2 for the car. For example, if the
    /// car arrives first, finishFlag goes from 0 to 2; the character then sets it to 3, which
    /// triggers the call. If either result is null, loadFinish is not called.
    /// </summary>
    public void GetCarAndPlayerModel(Action<BaseGenerate, CharacterGenerate> loadFinish)
    {
        if (loadFinish == null)
        {
            D.LogError("[GetCarAndPlayerModel] param loadFinish is null");
            return;
        }

        BaseGenerate carModel = null;
        CharacterGenerate playerModel = null;
        byte finishFlag = 0;
        D.Log("loadChratacterModel start ");
        loadChratacterModel((characterModel) =>
        {
            D.Log("================= GetPlayerModel call back");
            if (characterModel != null && characterModel.BaseObjectInstance != null)
            {
                D.Log("================= GetPlayerModel call back 1");
                playerModel = characterModel;
                finishFlag |= 0x01;
                if (finishFlag == 0x01 + 0x02 && loadFinish != null)
                {
                    loadFinish(carModel, playerModel);
                }
            }
            else
            {
                D.LogError("================= loadChratacterModel callBack  playerModel is null");
            }
        });
        D.Log("loadCarModel start ");
        loadCarModel((BaseGenerate carCache, object o) =>
        {
            D.Log("================= loadCarModel call back");
            if (carCache != null && carCache.BaseObjectInstance != null)
            {
                D.Log("================= GetPlayerModel call back 2");
                carModel = carCache;
                finishFlag |= 0x02;
                if (finishFlag == 0x01 + 0x02 && loadFinish != null)
                {
                    loadFinish(carModel, playerModel);
                }
            }
            else
            {
                D.LogError("================= loadCarModel callCack  carModel is null");
            }
        });
    }

    /// <summary>
    /// Both visibility properties dereference the cached model, so they need a loaded car or
    /// character respectively.
    /// </summary>
    public bool CarVisibale
    {
        get { return cacheModelCar.BaseObjectInstance.GetActive(); }
        set { cacheModelCar.BaseObjectInstance.SetActive(value); }
    }

    public bool PlayerDressUpVisible
    {
        get { return cacheModelPlayer.BaseObjectInstance.GetActive(); }
        set { cacheModelPlayer.BaseObjectInstance.SetActive(value); }
    }

    /// <summary>
    /// 销毁人物模型
    /// </summary>
    public void DestroyPlayerModel()
    {
        if (cacheModelPlayer != null)
        {
            cacheModelPlayer.OnDestory(0);
            cacheModelPlayer = null;
            cachePlayerDressUp = new string[21];
            // Clearing the flag lets the next request start a load immediately instead of waiting
            // on a load that was dropped.
            isLoadingCharacter = false;
        }
    }

    /// <summary>
    /// 销毁车辆模型
    /// </summary>
    public void DestroyCarModel()
    {
        if (cacheModelCar != null)
        {
            cacheModelCar.OnDestory(0);
            cacheModelCar = null;
            // With the cache cleared and the id at -1, the next GetCurCarModel takes the rebuild
            // path.
            curCarId = -1;
            isLoadingCar = false;
        }
    }

    public void DestroyPetModel()
    {
        if (null != cachePet)
        {
            cachePet.OnDestroy();
            cachePet = null;
            petId = -1;
            isLoadingPet = false;
        }
    }
}
