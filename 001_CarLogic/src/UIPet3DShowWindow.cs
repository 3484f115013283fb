/*
 * Plays a pet reveal. Init calls LockPop and loads a 3D stage prefab asynchronously. Its callback
 * wires the buttons and runs SetVisableShow, which hides the label, buttons and effects and then
 * queues steps on an Async sequence. With a positive OldPetId, the old pet is loaded under
 * anchorPet and shown, followed by a one-second wait. With a positive NewPetId, the new pet is
 * loaded, an effect object is switched on, and the DelayPet coroutine swaps the models and reveals
 * the name and buttons. Release destroys the stage and both pet views, then calls UnLockPop.
 */
using System.Collections;
using UnityEngine;

public class UIPet3DShowWindow : UIWindow
{
    protected UITexture texturePet;

    protected UIMLabel labelPetName;

    protected UIButton buttonShare;

    protected UIButton buttonReward;

    #region 模型

    protected GameObject gongxihuode;
    /// <summary>
    /// Stays null until the Init load callback runs. SetVisable checks it because SetVisableShow
    /// touches objects found inside this instance.
    /// </summary>
    private GameObject pet3dShowModel;
    protected GameObject cWHD_2d;
    protected GameObject weiyang_jinjie;
    protected GameObject anchorPet;
    protected ShotPlace shotPlace;
    #endregion

    /// <summary>
    /// oldPetView is shown first and released by DelayPet once the new pet appears. On a replay,
    /// newPetView replaces the view left from the earlier run.
    /// </summary>
    private PetView oldPetView = null;
    private PetView newPetView = null;
    /// <summary>
    /// Both ids are set by the caller before the window shows, and a value of 0 or below skips that
    /// pet's step.
    /// </summary>
    public int OldPetId = -1;
    public int NewPetId = -1;

    public UIPet3DShowWindow()
    {
    }

    public override void Init()
    {
        // Paired with UnLockPop at the end of Release.
        LockPop();
        texturePet = transform.Find("RootTween/_TexturePet").gameObject.GetComponent<UITexture>();
        labelPetName = transform.Find("RootTween/_LabelPetName").gameObject.GetComponent<UIMLabel>();
        buttonShare = transform.Find("RootTween/_ButtonShare").gameObject.GetComponent<UIButton>();
        gongxihuode = transform.Find("RootTween/_Gongxihuode").gameObject;
        buttonReward = transform.Find("RootTween/_ButtonReward").gameObject.GetComponent<UIButton>();

        // Clicks and the first SetVisableShow are attached only inside this callback, because the
        // effect objects and anchorPet come from the loaded prefab.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Pet/Pet3DShowModel",(GameObject obj, object data) =>
        {
            pet3dShowModel = GameObject.Instantiate(obj);
            pet3dShowModel.transform.parent = null;
            // The stage has no parent and sits at x = 34. Its image reaches the UI through
            // shotPlace.SetUITexture(texturePet) below.
            pet3dShowModel.transform.position = new Vector3(34f, 0, 0);
            pet3dShowModel.transform.localScale = Vector3.one;
            anchorPet = pet3dShowModel.transform.Find("Anchor3DModel/_AnchorPet").gameObject;
            shotPlace = pet3dShowModel.transform.Find("_ShotPlace").gameObject.GetComponent<ShotPlace>();
            cWHD_2d = pet3dShowModel.transform.Find("Anchor3DModel/_AnchorPet/_CWHD_2d").gameObject;
            weiyang_jinjie = pet3dShowModel.transform.Find("Anchor3DModel/_AnchorPet/_weiyang_jinjie").gameObject;
            shotPlace.SetUITexture(texturePet);

            cWHD_2d.SetActive(false);
            weiyang_jinjie.SetActive(false);
            gongxihuode.SetActive(false);
            NGUIEvent.AddClick(buttonReward, OnButtonRewardClick);
            NGUIEvent.AddClick(buttonShare, OnButtonShareClick);
            SetVisableShow();
        });
    }

    public override void Release()
    {
        base.Release();
        if(pet3dShowModel != null)
            GameObject.Destroy(pet3dShowModel);

        if(oldPetView != null)
            oldPetView.OnDestroy();
        oldPetView = null;
        if(newPetView != null)
            newPetView.OnDestroy();
        newPetView = null;
        UnLockPop();
    }

    public override void SetVisable(bool val)
    {
        // Hiding does nothing here. Showing replays the whole sequence, but only once the stage
        // has loaded.
        if (val && pet3dShowModel != null)
        {
            SetVisableShow();
        }
    }

    private void SetVisableShow()
    {
        labelPetName.gameObject.SetActive(false);
        buttonReward.gameObject.SetActive(false);
        buttonShare.gameObject.SetActive(false);
        gongxihuode.gameObject.SetActive(false);
        weiyang_jinjie.SetActive(false);
        cWHD_2d.SetActive(false);
        // Each Then step calls next only inside its pet-load callback, so it hands over after that
        // pet's view exists.
        var seqAsync = Async.Start();
        if (OldPetId > 0)
        {
            seqAsync.Then(next =>
            {
                ShowPet(OldPetId, (petView) =>
                {
                    oldPetView = petView;
                    if (oldPetView != null)
                    {
                        // The anchor is scaled rather than the pet, so this scale stays in place
                        // until DelayPet rescales it for the new pet.
                        float scale = oldPetView.CfgVo.interfaceSize;
                        GameObjectTools.EquiLocalScale(anchorPet, scale);
                        oldPetView.gameObject.SetActive(true);
                    }
                    // next is called even when the load gave null, so the new-pet step still runs.
                    next();
                });
            });
            seqAsync.WaitForSeconds(1f);
        }
        if (NewPetId > 0)
        {
            seqAsync.Then(next =>
            {
                ShowPet(NewPetId, (petView) =>
                {
                    GameObject anim = weiyang_jinjie;
                    // cWHD_2d plays only when OldPetId is negative. An OldPetId of exactly 0 skips
                    // the old pet but still plays weiyang_jinjie.
                    if (OldPetId < 0)
                    {
                        anim = cWHD_2d;
                    }
                    // A view left from an earlier run is released unless the loader returned that
                    // same instance.
                    if (newPetView != null && newPetView != petView)
                    {
                        newPetView.Release();
                    }
                    newPetView = petView;
                    anim.SetActive(true);
                    // Stopping by name first keeps a single DelayPet running when the sequence
                    // replays.
                    StopCoroutine("DelayPet");
                    StartCoroutine("DelayPet");
                    next();
                });
            });
        }
    }

    /// <summary>
    /// Loads the pet view through ResourcesManager, parents it under anchorPet with an identity
    /// transform, and gives it one animation: the standby entry from PetAnimationCfg. A
    /// non-positive id calls cb with null at once.
    /// </summary>
    private void ShowPet(int petId, System.Action<PetView> cb)
    {
        if (petId <= 0)
        {
            D.LogWarning("不合法的宠物ID");
            if (cb != null)
            {
                cb(null);
            }
            return;
        }
        Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.None, (PetView p, object userDat) =>
        {
            Transform parent = p.transform;
            GameObjectTools.SetParentNode(parent, anchorPet, true);
            GameObjectTools.Identity(parent);
            // The view is left inactive so the caller can scale the anchor before revealing it.
            parent.gameObject.SetActive(false);
            PetAnimationCfg info = TableReader.GetInfo<PetAnimationCfg>(petId);
            p.ThePetPerformer.SetAnimationStrategy(new string[]
			{
				info.standby
			});
            if (cb != null)
            {
                cb(p);
            }
        }, null, false);
    }

    private void OnButtonRewardClick()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Loads PetCaptureView under the UIRoot camera and fills in the player's name and avatar. It
    /// assigns shotPlace.MainCamera to camBg and the UIRoot camera to cam3D.
    /// </summary>
    private void OnButtonShareClick()
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Pet/PetCaptureView", (GameObject objIns, object data) =>
        {
            GameObject petCaptureView = GameObject.Instantiate(objIns);
            petCaptureView.AddComponent<UIPopZ>();
            Transform t = petCaptureView.transform;
            Transform uiRootTrans = Utils.GetUICamera("UIRoot").transform;
            GameObjectTools.SetParentNode(petCaptureView, uiRootTrans, true);
            GameObjectTools.Identity(petCaptureView);

            CaptureViewCtrl capture = petCaptureView.GetComponent<CaptureViewCtrl>();
            capture.camBg = shotPlace.MainCamera;
            capture.cam3D = Utils.GetUICamera("UIRoot").GetComponent<Camera>();
            var leftTopAnchor = t.Find("_LeftTopAnchor").GetComponent<UIWidget>();
            var head = t.Find("_TextureHead").GetComponent<UITexture>();
            var playerName = t.Find("_TextureHead/LabelPlayerName").GetComponent<UIMLabel>();
            var playerData = PlayerData.Data;
            playerName.text = playerData.PlayerName;
            AvatarUtil.GetAvatarTexture(playerData, head);

            System.Action toBack = () =>
            {
                if (capture != null)
                    GameObject.Destroy(capture.gameObject);
                capture.gameObject.SetActive(false);
            };
            NGUIEvent.AddClick(leftTopAnchor, toBack);
            // Share settings are the first ShareSdkConfigItem of type Capture whose carId equals
            // NewPetId.
            capture.onShareConfigDelegate = () =>
            {
                ShareSdkConfigItem info = TableReader.GetInfos<ShareSdkConfigItem>(info1 => info1.type == ShareType.Capture && info1.carId == NewPetId).First();
                return info;
            };
            // Reward, share and the overlay are hidden during FullScreenCapture and restored in
            // its callback, which keeps them out of the captured frame.
            buttonReward.gameObject.SetActive(false);
            buttonShare.gameObject.SetActive(false);
            capture.gameObject.SetActive(false);
            capture.FullScreenCapture((tex2d) =>
            {
                buttonReward.gameObject.SetActive(true);
                buttonShare.gameObject.SetActive(true);
                capture.gameObject.SetActive(true);
            });
        });
    }

    /// <summary>
    /// After 0.65 s, the old view is released, the anchor is rescaled for the new pet, and the new
    /// view and gongxihuode appear while the name text is set. At 0.95 s in total, the name label
    /// and both buttons become visible.
    /// </summary>
    private IEnumerator DelayPet()
    {
        yield return new WaitForSeconds(0.65f);
        if (oldPetView != null)
        {
            oldPetView.Release();
        }
        oldPetView = null;
        if (newPetView != null)
        {
            float scale = newPetView.CfgVo.interfaceSize;
            GameObjectTools.EquiLocalScale(anchorPet, scale);
            newPetView.gameObject.SetActive(true);
        }
        if (gongxihuode != null)
        {
            gongxihuode.SetActive(true);
        }
        if (labelPetName != null)
        {
            labelPetName.text = newPetView.CfgVo.petName;
        }
        yield return new WaitForSeconds(0.3f);
        if (labelPetName != null)
        {
            labelPetName.gameObject.SetActive(true);
        }
        if (buttonReward != null)
        {
            buttonReward.gameObject.SetActive(true);
        }
        if (buttonShare != null)
        {
            buttonShare.gameObject.SetActive(true);
        }
    }
}
