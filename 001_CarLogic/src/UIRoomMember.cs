/*
 * Shows one member's slot in a PVP room: name and badges, the VIP background, a chat bubble, and
 * 3D car, character and pet models under named roots of shotPlace. Each model is a child of its
 * root, named with its key in one of three dictionaries, so scene children and dictionary entries
 * can be matched by name. Every loader first destroys the children whose name differs from the
 * wanted key. It then reuses a matching child, or loads one asynchronously and parents it under
 * the root. LoadModels runs the three loaders in parallel. Reset clears the visuals, and OnDestroy
 * also leaves the chat channel, unsubscribes and releases the models.
 */
using System;
using System.Collections.Generic;
using AdditionalMethod;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIRoomMember : MonoBehaviour {
    /// <summary>
    /// Child names under shotPlace that hold the character, car and pet models; IsModelLoaded and
    /// ClearModelInvalid look children up by these names.
    /// </summary>
    private const string RootCharactor = "RootCharactor";
    private const string RootCar = "RootCar";
    private const string RootPet = "RootPet";

    public const string PATH_ROOMMEMBER_PREFAB = "ResUIPrefabs/PVPScene/RoomMemberItem";
    /// <summary>
    /// Static, so it is shared by every instance; it must be assigned before CreateRoomMember,
    /// which otherwise logs an error and returns without calling back.
    /// </summary>
    private static Object _prefabLoaded;
    public static Object PrefabLoaded {
        get { return _prefabLoaded; }
        set { _prefabLoaded = value; }
    }
    //头像
    public UISprite spriteBackGroud;
    public UISprite spriteBackGroudVip;
    public GameObject gobjSprBgRed;
    public GameObject gobjSprBgBlue;
    
    public UILabel lblPlayerName;
    public UISprite spriteNameBg;

    public UITexture txtrHead;
    public UITexture txtrCharactorLoading;
    public UITexture txtrCarLoading;
    public UILabel lblLevel;
    public UISprite spriteOnwnerSign;
    public UISprite spritePlayerSelf;
    public UISprite spriteSeatLock;
    public UISprite spriteSignReady;
    public UILabel lblVip;
    public UITable TablePlayerName;


    //人物
    public ShotPlace shotPlace;

    /// <summary>
    /// -1 together with SceneId.None means no channel has been joined yet, so a first
    /// SetChatChannel call with a real scene and room passes its duplicate check.
    /// </summary>
    private int RoomId = -1;
    //聊天
    private SceneId ChatSceneId = SceneId.None;

    /// <summary>
    /// Created on the first chat message from this member and then kept and reused for later
    /// messages.
    /// </summary>
    private UIChatCurrentContent chatContent;
    public Transform tChatContentAnchor;

    private BaseGenerate carBg;
    /// <summary>
    /// Keys equal the child names under each root: CarIdAndParts for cars, the player id string for
    /// characters, the pet id string for pets.
    /// </summary>
    private Dictionary<string, BaseGenerate> CarBaseGens = new Dictionary<string, BaseGenerate>();
    private Dictionary<string, CharacterGenerate> CharactorGens = new Dictionary<string, CharacterGenerate>();
    private Dictionary<string, PetView> PetGens = new Dictionary<string, PetView>();
    [HideInInspector]
    public bool IsCarLoading = false;
    [HideInInspector]
    public bool IsCharactorLoading = false;
    [HideInInspector]
    public bool IsPetLoading = false;
    public object UserData;

    //车辆数据
    public UICarInfo carInfo;
    public UILabel glamourLabel;
    public GameObject glamour;
    public GameObject glamourEffect;

    public UIGuildLogo guildLogo;
    public UISprite spriteHonor;
    public UISprite spriteSvip;
    public UISprite spriteMemberShip;
    public UISprite spriteSeasonIntegral;
    public UIGrid gridLogos;
	public UISprite sprPrivilege;

    public RoomMember RoomMem;

    /// <summary>
    /// The callback runs only when the instance casts to GameObject; on failure nothing is
    /// reported.
    /// </summary>
    public static void CreateRoomMember(Action<GameObject> onCreateSuccess) {
        if (PrefabLoaded == null) {
            D.LogError("PrefabLoaded==null");
            return;
        }

        var itemGo = Instantiate(PrefabLoaded) as GameObject;
        if (itemGo) {
            onCreateSuccess(itemGo);
        }
    }

    /// <summary> 重置(注意:最好不要少了哪个会导致界面管理器方面的BUG)</summary>
    public void Reset() {
        // Each setter gets its empty or hidden argument: level -1 gives an empty label, membership
        // 0 hides its sprite, and SetHonor with the force flag hides the honor sprite. RoomMem is
        // cleared last, so chat messages are ignored until UpdateUI sets a member again.
        SetPlayerName(string.Empty, false);
        SetLblVip(false);
        SetHonor(-1, true);
        SetSignReadyVisable(false);
        SetOwnerSignVisable(false);
        SetPlayerSelfVisable(false);
        SetSeatLockVisable(false);
        SetTxtrHeadVisable(false);
        SetSeasonIntegralVisable(false);
        SetLicence(false, DriverLevelType.None);
        SetBgWithoutTeam();
        SetCarInfoVisable(false);
        SetGlamour(false, 0);
        Background();
        SetMemberShip(0);
        SetSvip(new PlayerData());
        SetPlayerLevel(-1);
        RoomMem = null;
    }

    void OnDestroy() {
        // The event is unsubscribed so the receiver stops invoking this handler after destruction.
        // unLoadCount is static, so zeroing it here restarts the unload counting shared by all
        // instances before ReleaseModels.
        Reset();
        ChatSystem.GetInstance().QuitChannel_SeasonRoom();
        ChatCurrent_MsgReceiver.GetInstance().ReceiveNewCurrentMsg -= OnSeasonRoomMsgReceive;

        unLoadCount = 0;
        ReleaseModels();
    }

    public void SetTeamBg(RaceTeam team) {
        // Any team other than BLUE shows the red background.
        gobjSprBgRed.SetActive(RaceTeam.BLUE != team);
        gobjSprBgBlue.SetActive(RaceTeam.BLUE == team);
    }

    public void SetBgWithoutTeam() {
        gobjSprBgRed.SetActive(false);
        gobjSprBgBlue.SetActive(false);
    }

    /// <summary>设置玩家名称，当bgVisable为真时，背景显示金色的</summary>
    public void SetPlayerName(string playerName, bool bgVisable) {
        // NGUI color markup: gold FFD955 when bgVisable, white otherwise; the name background
        // sprite is hidden in both cases.
        lblPlayerName.text = bgVisable ? "[FFD955]" + playerName + "[-]" : "[FFFFFF]" + playerName + "[-]";
        spriteNameBg.gameObject.SetActive(false);
    }

    public void SetGuildLogo(int logoID, float scale) {
        guildLogo.SetUI(logoID, scale);
        // The logo shows only for a positive id; repositionNow makes the grid lay its children out
        // again on its next update, so hidden badges leave no gap.
        guildLogo.gameObject.SetActive(logoID > 0);
        gridLogos.repositionNow = true;
    }

    public void SetHonor(int rankLogo, bool isVisableForce = false) {
        string[] sprite = new string[] { "Common_jinji_Background_Normal", "Common_yinji_Background_Normal", "Common_tongji_Background_Normal" };
        // Only the last two digits count: 102 gives rankType 2 and the second sprite, while 104, 0
        // or -1 (C# remainder -1) hide the sprite. isVisableForce set to true hides it in every
        // case.
        int rankType = rankLogo % 100;
        bool isHonor = (rankType >= 1 && rankType <= 3);
        spriteHonor.gameObject.SetActive(isHonor && !isVisableForce);
        if (isHonor && !isVisableForce) {
            spriteHonor.spriteName = sprite[rankType - 1];
        }
        gridLogos.repositionNow = true;
    }

    public void SetMemberShip(int level) {
        // Levels other than 0, 1 and 2 leave the sprite's visibility and name unchanged.
        switch (level) {
            case 0:
                spriteMemberShip.gameObject.SetActive(false);
                break;
            case 1:
                spriteMemberShip.gameObject.SetActive(true);
                spriteMemberShip.spriteName = MembershipCardData.GetMemberShipIcon(ID_MEMBERSHIP_CARD.MembershipCard);
                break;
            case 2:
                spriteMemberShip.gameObject.SetActive(true);
                spriteMemberShip.spriteName = MembershipCardData.GetMemberShipIcon(ID_MEMBERSHIP_CARD.AdvancedMembershipCard);
                break;
        }
        gridLogos.repositionNow = true;
    }

    public void SetSvip(PlayerData player) {
        // The icon name and the 50x50 size are set even when the sprite is hidden. For another
        // SVIP player the name becomes plain text tinted by SvipNameColor; for the local player it
        // gets gold markup and the tint is left alone. A non-SVIP player only gets the tint reset
        // to white, and the text is untouched.
        spriteSvip.gameObject.SetActive(player.isSvip());
        spriteSvip.spriteName = SvipData.svipIcon(player.SvipGrade, player.Sviplevel);
        spriteSvip.width = 50;
        spriteSvip.height = 50;
        if (player.isSvip()) {
            if (player.PlayerId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId) {
                lblPlayerName.text = player.PlayerName;
                lblPlayerName.color = SvipData.SvipNameColor(SceneId.None);
            }else {
                lblPlayerName.text = "[FFD955]" + player.PlayerName + "[-]";
            }
            
        }
        else {
            lblPlayerName.color = Color.white;
        }
        gridLogos.repositionNow = true;
    }

    public void SetSeasonIntegral(PlayerData player) {
        // Shown only once the player's level reaches the unlock level for season racing; the
        // sprite comes from the season rank derived from qualifyRank.
        spriteSeasonIntegral.gameObject.SetActive((int)player.Level >= UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.SeasonRace));
        spriteSeasonIntegral.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(Singleton<MatchConfig>.Instance.GetSeasonRank(player.qualifyRank));
        gridLogos.repositionNow = true;
    }

    public void SetSeasonIntegralVisable(bool isVisable) {
        spriteSeasonIntegral.gameObject.SetActive(isVisable);
        gridLogos.repositionNow = true;
    }

    public void SetLicence(bool isVisable, DriverLevelType driverLevel) {
    }

    public void SetTxtrHeadVisable(bool isVisable) {
        txtrHead.gameObject.SetActive(isVisable);
    }

    public void SetOwnerSignVisable(bool isVisable) {
        spriteOnwnerSign.gameObject.SetActive(isVisable);
    }

    public void SetPlayerLevel(int level) {
        // A level of 0 or less gives an empty label; Reset passes -1.
        lblLevel.text = level > 0 ? UIText.Str("LV{0}", level) : string.Empty;
    }

    public void SetPlayerSelfVisable(bool isVisable) {
        spritePlayerSelf.gameObject.SetActive(isVisable);
    }

    public void SetSeatLockVisable(bool isVisable) {
        spriteSeatLock.gameObject.SetActive(isVisable);
    }

    public void SetSignReadyVisable(bool isVisable) {
        spriteSignReady.gameObject.SetActive(isVisable);
    }

    public void SetTxtrCharactorLoading(bool isVisable) {
        txtrCharactorLoading.gameObject.SetActive(isVisable);
    }

    public void SetTxtrCarLoading(bool isVisable) {
        txtrCarLoading.gameObject.SetActive(isVisable);
    }

    public void SetLblVip(bool isVisable, int vipLevel = 0) {
        // Visibility is toggled on the label's parent, which also holds the "Sprite" child used
        // for the VIP icon. The table is repositioned now and flagged again for its next update.
        lblVip.transform.parent.gameObject.SetActive(isVisable);
		if(isVisable)
		{
			Vip_Util.SetVipICon(lblVip.transform.parent.Find("Sprite").gameObject,lblVip, vipLevel);
		}

        TablePlayerName.Reposition();
        TablePlayerName.repositionNow = true;
    }

	public void Background(int vipLevel = 0, bool glamourMax = false) {
        //背景魅力值
        glamourEffect.gameObject.SetActive(glamourMax);

        spriteBackGroudVip.gameObject.SetActive(false);
        if (vipLevel <= 0) {
            return;
        }

        //VIP背景                  
        Singleton<VipSuperPowerConfig>.Instance.GetValue<int>(vipLevel, SuperPowerTypes.Vip_BgRoom, (bgRoomFlag) => {
            D.Log("PVP room Vip Level = " + vipLevel + ", bgRoomFlag = " + bgRoomFlag);
            //VIP背景
            bool shouldShowVipBg = (bgRoomFlag > 0);
            spriteBackGroudVip.gameObject.SetActive(shouldShowVipBg);
        });
    }

    //--------------------------------------------------

    public void LoadModels(PlayerData playerData, System.Action<bool> onLoaded = null) {
        // onLoaded always receives true, and only once all three loaders have called next; load
        // failures are logged by the loaders and not reflected in this value.
        Async.Start()
            .Parallel(
                (next) => { LoadCar(playerData.currentCar, next); },
                (next) => { LoadCharactor(playerData, next); },
                (next) => { LoadPet(playerData.petId, next); })
            .Then(() => {
                if (null != onLoaded) {
                    onLoaded(true);
                }
            });
    }

    private string CarIdAndParts(CarVO car) {
        // Example: car 1005 with parts [3, 7] gives "1005,3;7". A different part set gives a
        // different key, so a modified car counts as a new model.
        string carId = String.Format("{0},{1}", car.car_id, String.Join(";", car.equipSuitPartIds.ConvertAll(id => id.ToString()).ToArray()));
        return carId;
    }

    /// <summary>
    /// 清理无效的车辆模型
    /// </summary>
    private void ClearModelInvalid(string keyValid, string rootName, System.Action<string> DestroyBaseGen) {
        // If the root is missing the loop does not run. The callback receives the child name, so
        // it removes entries by key.
        Transform rootResult = shotPlace.transform.Find(rootName);
        for (int i = 0; rootResult != null && i < rootResult.childCount; i++) {
            string keyTemp = rootResult.GetChild(i).name;
            if (keyTemp != keyValid)
                DestroyBaseGen(keyTemp);
        }
    }

    /// <summary>
    /// True when any child of the root carries the key as its name.
    /// </summary>
    private bool IsModelLoaded(string key, string rootName) {
        Transform rootResult = shotPlace.transform.Find(rootName);
        Transform keyResult = rootResult.Find(key);
        return keyResult != null;
    }

    private void DestroyCarBaseGen(string carId) {
        // Counted even when the key is unknown. On devices reporting 1200 MB of memory or less,
        // every fifth call unloads unused assets: calls 1 to 4 do nothing, and the fifth unloads
        // and resets the counter to 0.
        unLoadCount++;
        if (!CarBaseGens.ContainsKey(carId))
            return;

        CarBaseGens[carId].OnDestory();
        CarBaseGens.Remove(carId);

        if (SystemInfo.systemMemorySize <= 1200) {
            if (unLoadCount % 5 == 0) {
                unLoadCount = 0;
                Resources.UnloadUnusedAssets();
            }
        }
    }

    public void LoadCar(CarVO car, Action next = null) {
        // Steps: show the car info, destroy car children with other keys, reuse the model if it is
        // present, otherwise load it. If the callback finds the model already present, added by an
        // overlapping call, the new one is discarded, so each key has at most one child.
        SetCarInfoVisable(true);

        string caridAndParts = CarIdAndParts(car);
        ClearModelInvalid(caridAndParts, RootCar, DestroyCarBaseGen);

        if (IsModelLoaded(caridAndParts, RootCar)) {

            if (next != null) next();
            return;
        }

        IsCarLoading = true;

        SetTxtrCarLoading(true);
		// The pedestal variant is chosen per car id by CanToPerson.
		bool usePedestalCar = CarAnimationCfgVo.CanToPerson(car.car_id);
        CarGenerate.getInstance().LoadModifyCar(car.car_id, car.equipSuitPartIds, usePedestalCar, (bg, obj) => {
            IsCarLoading = false;

            // This check covers the view being destroyed while loading; the loaded generator is
            // then destroyed instead of parented.
            if (shotPlace != null && shotPlace.transform != null) {
                // On this failure path the car loading texture stays visible, because it is only
                // hidden after this check.
                if (bg == null || null == bg.BaseObjectInstance) {
                    D.LogError("UIRoomMember::LoadCar fail bg or bg.BaseObjectInstance is null");
                    if (next != null) next();
                    return;
                }

                SetTxtrCarLoading(false);
                if (IsModelLoaded(caridAndParts, RootCar)) {
                    bg.OnDestory();
                    if (next != null) next();
                    return;
                }

                CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);

                // Naming the object with the key lets IsModelLoaded and ClearModelInvalid find it
                // later; its layer is copied from the root.
                bg.BaseObjectInstance.transform.parent = shotPlace.transform.Find(RootCar);
                bg.BaseObjectInstance.name = caridAndParts;
                // CarView is disabled but still used below for position, rotation and scale and
                // for the lights.
                bg.BaseObjectInstance.GetComponent<CarView>().enabled = false;
                NGUITools.SetLayer(bg.BaseObjectInstance, bg.BaseObjectInstance.transform.parent.gameObject.layer);

                var cv = bg.BaseObjectInstance.GetComponent<CarView>();
                if (cv != null) {
                    Utils.ChangeCarWithPRS(cv, 1f);
                    Utils.LoadCarLight(cv);
                }

                // Local placement: position zero, a rotation of one degree on each axis, and a
                // uniform scale of 360.
                bg.BaseObjectInstance.transform.localPosition = Vector3.zero;
                bg.BaseObjectInstance.transform.localRotation = Quaternion.Euler(Vector3.one);
                bg.BaseObjectInstance.transform.localScale = new Vector3(360, 360, 360);

                // A duplicate key is only logged, and the dictionary keeps the first generator.
                if (CarBaseGens.ContainsKey(caridAndParts))
                    D.Log("加载了重复ID的车模型" + caridAndParts + "," + CarBaseGens.Keys.Count);
                else
                    CarBaseGens.Add(caridAndParts, bg);

                // Hands this car's data to the car info panel.
                carInfo.carInfo = car;
            } else {
                bg.OnDestory();
            }
            if (next != null) next();
        });
    }

    public void SetCarInfoVisable(bool isVisable) {
        carInfo.gameObject.SetActive(isVisable);
    }

    /// <summary>
    /// Unlike the car path, this unloads unused assets on every removal on devices reporting 1200
    /// MB or less; the character path does the same.
    /// </summary>
    private void DestroyPetGen(string petId) {
        if (!PetGens.ContainsKey(petId))
            return;

        PetGens[petId].Release();
        PetGens.Remove(petId);

        if (SystemInfo.systemMemorySize <= 1200)
            Resources.UnloadUnusedAssets();
    }

    private void DestroyCharatorGen(string playerID) {
        if (CharactorGens.ContainsKey(playerID)) {
            CharactorGens[playerID].OnDestory();
            CharactorGens.Remove(playerID);

            if (SystemInfo.systemMemorySize <= 1200)
                Resources.UnloadUnusedAssets();
        }
    }
    //仅仅为了防止内存泄露而已
    private static int unLoadCount = 0;

    private void LoadCharactor(PlayerData player, Action next = null) {
        // The character key is the player id. A present model with the same sex is reused: its
        // clothes are reset and next is passed to ResetClothes. A sex mismatch destroys the
        // ActorView, drops the entry and falls through to a fresh load.
        ClearModelInvalid(player.PlayerId.ToString(), RootCharactor, DestroyCharatorGen);

        if (IsModelLoaded(player.PlayerId.ToString(), RootCharactor)) {
            //2015年4月24日 复用时更新服饰数据
            Transform rootResult = shotPlace.transform.Find(RootCharactor);
            Transform resultCharactor = rootResult.Find(player.PlayerId.ToString());
            
            string[] tempClothes = new string[21];
            ChangeClothesLogic.IdentityClothes(player.PlayerClothes, ref tempClothes);

            var actorO = resultCharactor.GetComponent<ActorView>();
            if ((int)actorO.Sex != player.Sex) {
                actorO.OnDestroy();
                CharactorGens.Remove(player.PlayerId.ToString());
            } else {
                actorO.ResetClothes(player.PlayerClothes, false, next);
                return;
            }
        }

        IsCharactorLoading = true;

        SetTxtrCharactorLoading(true);

        // player is passed as user data and comes back as obj, from which the callback reads the
        // key.
        Singleton<ResourcesManager>.Instance.Character(player.PlayerClothes, (cg, obj) => {
            IsCharactorLoading = false;

            if (shotPlace != null && shotPlace.transform != null) {
                PlayerData playerData = obj as PlayerData;
                if (playerData == null) {
                    D.LogError("人物模型加载参数有问题：null == playData");
                    if (next != null) next();
                    return;
                }

                SetTxtrCharactorLoading(false);
                // An overlapping load already placed this player's model, so this one is
                // discarded.
                if (IsModelLoaded(playerData.PlayerId.ToString(), RootCharactor)) {
                    cg.OnDestory();
                    if (next != null) next();
                    return;
                }

                cg.BaseObjectInstance.transform.parent = shotPlace.transform.Find(RootCharactor);
                cg.BaseObjectInstance.name = playerData.PlayerId.ToString();
                NGUITools.SetLayer(cg.BaseObjectInstance, cg.BaseObjectInstance.transform.parent.gameObject.layer);

                cg.BaseObjectInstance.transform.localPosition = Vector3.zero;
                cg.BaseObjectInstance.transform.localRotation = Quaternion.Euler(Vector3.one);
                cg.BaseObjectInstance.transform.localScale = new Vector3(360, 360, 360);

                if (CharactorGens.ContainsKey(playerData.PlayerId.ToString()))
                    D.Log("重复ID的人物被加载" + playerData.PlayerId.ToString() + "," + CharactorGens.Keys.Count);
                else
                    CharactorGens.Add(playerData.PlayerId.ToString(), cg);

                // The appearance names select which nodes get their shaders swapped, see
                // ChangeShader.
                string[] clothes = playerData.PlayerClothes;

                ChangeShader(cg.BaseObjectInstance, clothes);

                // AnimationPlayer is added if absent and set to the MainScene group.
                AnimationPlayer animUtils = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
                if (animUtils == null) {
                    animUtils = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                }
                animUtils.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene);
                // The VIP config gives "action:key". It must split on ':' into exactly two
                // non-empty parts, or nothing plays; for example "a:b" plays action a in key group
                // b.
                Singleton<VipSuperPowerConfig>.Instance.GetValue<string>((int)(playerData.VipLevel), SuperPowerTypes.Vip_RoomAction, 
                    (actionName) => {
                    // Unity's overloaded == makes this true once the component is destroyed, so a
                    // late callback stops here.
                    if (this == null) {
                        return;
                    }
                    if (string.IsNullOrEmpty(actionName)) {
                        return;
                    }
                    string[] goalActionAndKey = actionName.Split(':');
                    if (goalActionAndKey.Length != 2) {
                        return;
                    }
                    string action = goalActionAndKey[0];
                    string key = goalActionAndKey[1];
                    if (!string.IsNullOrEmpty(action) && !string.IsNullOrEmpty(key)) {
                        if (null != animUtils) {
                            animUtils.PlayAnimationByKeyGroup(action, key);
                        }
                    }
                    
                });
            } else {
                cg.OnDestory();
            }
            if (next != null) next();
        }, player);
    }

    private void LoadPet(int petId, Action next = null) {
        // With petId 0 or less the key matches no pet child, so every existing pet is destroyed
        // and the method returns. Pets show no loading texture.
        ClearModelInvalid(petId.ToString(), RootPet, DestroyPetGen);

        //2015年9月18日 若petID==0，则直接将宠物消除
        if (petId <= 0) {
            if (next != null) next();
            return;
        }
        if (IsModelLoaded(petId.ToString(), RootPet)) {
            if (next != null) next();
            return;
        }

         IsPetLoading = true;

         Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.PVP, (pv, userData) => {
            IsPetLoading = false;

            if (shotPlace != null && shotPlace.transform != null) {
                // Same discard rule as for the car and character: a pet placed by an overlapping
                // load wins.
                if (IsModelLoaded(petId.ToString(), RootPet)) {
                    pv.OnDestroy();
                    if (next != null) next();
                    return;
                }

                pv.gameObject.transform.parent = shotPlace.transform.Find(RootPet);
                pv.gameObject.name = petId.ToString();
                pv.gameObject.transform.localPosition = Vector3.zero;
                pv.gameObject.transform.localRotation = Quaternion.Euler(Vector3.one);
                pv.gameObject.transform.localScale = new Vector3(360, 360, 360);

                if (PetGens.ContainsKey(petId.ToString()))
                    D.LogError("重复ID的宠物被加载" + petId.ToString() + "," + PetGens.Keys.Count);
                else
                    PetGens.Add(petId.ToString(), pv);
            }
            else {
                pv.OnDestroy();
            }
            if (next != null) next();
        });
    }

    private void ChangeShader(GameObject node, string[] appear) {
        bool bhasPkback = false;
        string pkbackName = string.Empty;

        string faceName = string.Empty;

        // The last entry containing "pkback" and the last containing "pkface" are picked.
        for (int i = 0; i < appear.Length; i++) {
            if (!string.IsNullOrEmpty(appear[i])) {
                if (appear[i].Contains("pkback")) {
                    bhasPkback = true;
                    pkbackName = appear[i];
                }
                else if (appear[i].Contains("pkface")) {
                    faceName = appear[i];
                }
            }
        }

        // Up to three passes: the pkback node only if one was found, then the face node, then the
        // root node by its own name. Unity names instantiated copies with a "(Clone)" suffix; with
        // no face entry the search name is just "(Clone)".
        if (bhasPkback) {
            //描边
            ChangeShader(node, pkbackName + "(Clone)", "Transparent/Cutout/CustomDiffuse", "Transparent/Cutout/Diffuse");
        }
        ChangeShader(node, faceName + "(Clone)", "Diffuse", "Role/RoleRim");
        ChangeShader(node, node.name, "Diffuse", "Role/RoleRim");
    }

    private void ChangeShader(GameObject node, string nodeName, string newShaderName, string oldShaderName) {
        Transform transAppear = null;

        // Depth-first search: a node whose name matches has every skinned renderer in its subtree
        // processed and is not searched further, while other nodes recurse into all children, so
        // every matching node is handled.
        if (node.name == nodeName) {
            transAppear = node.transform;
        }

        if (transAppear) {
            GameObject go = transAppear.gameObject;
            SkinnedMeshRenderer[] skin_target_renders = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skin_target_renders != null) {
                for (int i = 0; i < skin_target_renders.Length; i++) {
                    int length = skin_target_renders[i].materials.Length;
                    for (int j = 0; j < length; j++) {
                        // Only materials using oldShaderName are targeted: a copy of the
                        // renderer's material is made and given the shader found by newShaderName.
                        if (skin_target_renders[i].materials[j].shader.name == oldShaderName) {
                            skin_target_renders[i].materials[j] = new Material(skin_target_renders[i].material);
                            skin_target_renders[i].materials[j].shader = Shader.Find(newShaderName);
                        }
                    }
                }
            }
        }
        else {
            for (int i = 0; i < node.transform.childCount; i++) {
                transAppear = node.transform.GetChild(i);
                if (transAppear) {
                    GameObject go = transAppear.gameObject;
                    ChangeShader(go, nodeName, newShaderName, oldShaderName);
                }
            }
        }
    }

    //--------------------------------------------------

    public void SetGlamour(bool isVisable, int numGlamour) {
        glamour.SetActive(isVisable);
        // The number is written even when the panel is hidden.
        glamourLabel.text = string.Format("{0}", numGlamour);
        gridLogos.repositionNow = true;
    }
    #region 聊天
    public void SetChatChannel(SceneId scId, int roomId) {
        // The same scene and room again returns at once, so repeated calls do not rejoin.
        if (ChatSceneId == scId && RoomId == roomId) {
            return;
        }

        // The values are stored before the scene check, so even an unsupported scene is
        // remembered, and a repeat call with it returns early.
        ChatSceneId = scId;
        RoomId = roomId;
        if (scId == SceneId.SeasonRoom) {
            // Removing before adding keeps a single subscription; quitting before joining switches
            // rooms.
            ChatCurrent_MsgReceiver.GetInstance().ReceiveNewCurrentMsg -= OnSeasonRoomMsgReceive;
            ChatCurrent_MsgReceiver.GetInstance().ReceiveNewCurrentMsg += OnSeasonRoomMsgReceive;
            ChatSystem.GetInstance().QuitChannel_SeasonRoom();
            ChatSystem.GetInstance().JoinChannel_SeasonRoom(RoomId);
        }
        else {
            D.LogError("不可能随便加入频道");
        }
    }

    void OnSeasonRoomMsgReceive(int playerId, string msg, ChannelMsgDefine define) {
        // Only messages from this slot's player are handled. The first one creates the bubble
        // asynchronously, and the lambda clears its own reference once it runs.
        if (RoomMem != null && RoomMem.Player.PlayerId == playerId) {
            if (chatContent == null) {
                Action<UIChatCurrentContent> temp = null;
                temp = (target) => {
                    temp = null;
                    chatContent = target;
                    chatContent.transform.parent = tChatContentAnchor;
                    chatContent.transform.localScale = Vector3.one;
                    chatContent.transform.localPosition = Vector3.zero;
                    UpdatChatMsg(msg, define);
                };
                UIChatCurrentContent.CreateChatCurrentContent(false, temp);
            }
            else {
                UpdatChatMsg(msg, define);
            }

        }
    }

    void UpdatChatMsg(string msg, ChannelMsgDefine define) {
        if (RoomMem == null) {
            D.LogError("PlayerData为空");
            return;
        }
        // The bubble takes the member's sex and the message definition and is shown for 4 seconds.
        chatContent.PlayerSexType = (SexType)RoomMem.Player.Sex;
        chatContent.SetVisibleTime(4f);
        chatContent.SetVisible(true);
        chatContent.MsgDefine = define;
    }
    #endregion
    public void UpdateUI(RoomMember mem) {
        // RoomMem gates chat handling and is required by ReserveModels.
        RoomMem = mem;
    }

    public void DestoryCar() {
        // Every child of the root is passed by name to the car destroyer; names missing from the
        // dictionary only advance the unload counter.
        Transform transCar = shotPlace.transform.Find(RootCar);
        Transform[] childs = transCar.GetChildren();

        for (int i = 0; childs != null && i < childs.Length; i++) {
            string caridAndParts = childs[i].gameObject.name;
            DestroyCarBaseGen(caridAndParts);
        }
    }

    public void DestoryCharactor() {
        // Same pattern for characters: each child name is used as the key to destroy.
        Transform transChar = shotPlace.transform.Find(RootCharactor);
        Transform[] childs = transChar.GetChildren();

        for (int i = 0; childs != null && i < childs.Length; i++) {
            string caridAndParts = childs[i].gameObject.name;
            DestroyCharatorGen(caridAndParts);
        }
    }

    public void DestoryPet() {
        // Same pattern for pets.
        Transform transPet = shotPlace.transform.Find(RootPet);
        Transform[] childs = transPet.GetChildren();

        for (int i = 0; childs != null && i < childs.Length; i++) {
            string caridAndParts = childs[i].gameObject.name;
            DestroyPetGen(caridAndParts);
        }
    }
    public void SetShotPlacePostion(Vector3 pos) {
        // Moves the anchor that holds all three model roots.
        shotPlace.transform.localPosition = pos;
    }

	public void SetPrivilige(Privilege privilege = Privilege.None){
		// Any value other than None shows the sprite, but only Privilege.Ali assigns a sprite
		// name; other values keep whatever name was set before.
		sprPrivilege.gameObject.SetActive(privilege != Privilege.None);
		switch (privilege) {
			case Privilege.Ali:
				sprPrivilege.spriteName = "Common_alilogo_Background_Normal";
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 拿走并发起回调 不销毁宠物车辆和人物
	/// </summary>
	/// <param name="onReserveFinish">当车辆人物宠物拿到时的回调 可能为null</param>
	public void ReserveModels(Action<BaseGenerate, CharacterGenerate, PetView> onReserveFinish) {
		// RoomMem must be set. Models are detached by clearing their parent, but their dictionary
		// entries stay, and a missing model is passed as null. Once detached they are no longer
		// children of the roots, so ReleaseModels does not destroy them and the next load creates
		// new ones.
		string caridAndParts = CarIdAndParts(RoomMem.Player.currentCar);

		#region 车辆
		BaseGenerate bg = CarBaseGens.ContainsKey(caridAndParts) ? CarBaseGens[caridAndParts] : null;
		if (bg != null) {
			bg.BaseObjectInstance.transform.parent = null;
		}
		#endregion

		#region 人物
		var playerId = RoomMem.Player.PlayerId.ToString();
		CharacterGenerate cg = CharactorGens.ContainsKey(playerId) ? CharactorGens[playerId] : null;
		if (cg != null) {
			cg.BaseObjectInstance.transform.parent = null;
		}
		#endregion

		#region 宠物
		var petId = RoomMem.Player.petId.ToString();
		PetView pc = PetGens.ContainsKey(petId) ? PetGens[petId] : null;
		if (pc != null) {
			pc.gameObject.transform.parent = null;
		}
		#endregion

		if (onReserveFinish != null)
			onReserveFinish(bg, cg, pc);
	}

	public void ReleaseModels() {
		// Each destroyer works from the children under its root, so only models still parented
		// there are released.
		DestoryCar();
		DestoryCharactor();
		DestoryPet();
	}
}
