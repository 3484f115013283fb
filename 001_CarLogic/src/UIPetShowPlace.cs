/*
 * Sets up the pet room scene. Awake finds the character anchor, the background camera and the
 * numbered pet seat anchors. OnEnable sets the camera's field of view from the screen aspect.
 * Loaded pets and the player character are then placed under those anchors. Both load
 * asynchronously, so each callback first checks whether this object still exists and destroys what
 * was loaded if it does not. Status bubbles for seat 0 are positioned by projecting the pet's
 * renderer bounds through the background camera and handing the screen point to PetData.
 */
using System;
using CarRaceGlobal;
using UnityEngine;

public class UIPetShowPlace : MonoBehaviour
{
    protected Transform charactorAnchor;
    protected Transform[] petPlacesAnchor;
    protected CharacterGenerate charactorBase;
    public Camera BackgroundCamera;

    void Awake()
    {
        charactorAnchor = transform.Find("UI_CWJY01/Charactor");
        BackgroundCamera = transform.Find("UI_CWJY01/CameraAnchor/PosCenter").GetComponent<Camera>();
        Transform layer = transform.Find("UI_CWJY01/PetShowPlace");
        petPlacesAnchor = new Transform[layer.childCount];
        for (int i = 0, imax = layer.childCount; i < imax; i++)
        {
            // Anchors are looked up by the names "0", "1" and so on, so an index in
            // petPlacesAnchor is the seat number; a child missing from that naming leaves null in
            // its slot.
            Transform anchor = layer.Find(i.ToString());
            petPlacesAnchor[i] = anchor;
        }
    }

    void OnEnable()
    {
        BackgroundCamera.fieldOfView = GetFieldOfViewByAspect();
    }

    public void UpdateSeats(PetData thePetData, PlayerData thePlayerData)
    {
        // Bubble tips are shown only in the local player's own room.
        bool isMyPetRoom = thePlayerData.PlayerId == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;

        PetNetVo[] arr = thePetData.petSeats;
        // Loops over the anchors, so petSeats needs at least as many entries as there are anchors.
        for (int i = 0, imax = petPlacesAnchor.Length; i < imax; i++)
        {
            PetNetVo vo = arr[i];
            Transform anchor = petPlacesAnchor[i];
            Transform shadow = anchor.Find("shadow");
            shadow.gameObject.SetActive(true);

            GameObjectTools.SetActiveChild(anchor, false, obj => { return obj.name != "shadow" || vo == null; });

            if (vo != null)
            {
                // The game object is captured so the callback can use Unity's null check to tell
                // whether this place was destroyed while the pet was loading.
                GameObject destroyCheck = gameObject;
                thePetData.GetPetView(vo.petId, PetPerformer.PerformPlace.None, (PetView pet, object userData) =>
                {
                    if (destroyCheck == null)
                    {
                        // 已经被销毁了
                        if (pet != null) UnityEngine.Object.Destroy(pet.gameObject);
                        return;
                    }
                    // The seat index i, passed as GetPetView's user data, comes back here, so each
                    // pet goes to the anchor it was requested for.
                    int pointId = (int)userData;
                    Transform currentAnchor = petPlacesAnchor[pointId];
                    pet.transform.parent = currentAnchor;
                    pet.transform.localPosition = Vector3.zero;
                    pet.transform.localScale = Vector3.one;
                    GameObjectTools.SetLayer(pet.transform, currentAnchor.gameObject.layer, true);

                    // Only seat 0 in the player's own room gets a tip. Phase-up takes priority
                    // over empty fatigue, and otherwise the tip is hidden.
                    if (pointId == 0 && isMyPetRoom)
                    {
                        if (vo.IsTimeToPhaseUp)
                        {
                            SetTip(thePetData, pointId, pet.transform, Singleton<UIText>.Instance.GetTextValue("PetPhase_Stage_Current_Level_Max_Bubble_Tip"));
                            SetTipVisable(thePetData, pointId, true);
                        }
                        else if (vo.IsFatigeEmpty)
                        {
                            SetTip(thePetData, pointId, pet.transform, Singleton<UIText>.Instance.GetTextValue("PetFatige_Not_Enough"));
                            SetTipVisable(thePetData, pointId, true);
                        }
                        else
                        {
                            SetTipVisable(thePetData, pointId, false);
                        }
                    }

                }, i);
            }
        }
    }

    public void SetCharactor(PlayerData playerData)
    {
        if (charactorBase != null)
        {
            // Releases the previous character before the new one is loaded.
            charactorBase.OnDestory(0f);
        }

        string[] appears = playerData.PlayerClothes;
        UnityEngine.Object destroyCheck = this;
        Singleton<ResourcesManager>.Instance.Character(appears, (CharacterGenerate cg, object o) =>
        {
            if (destroyCheck == null)
            {
                // 已经被销毁了
                if (cg != null) cg.OnDestory(0);
                return;
            }
            charactorBase = cg;
            GameObject obj = charactorBase.BaseObjectInstance;
            obj.transform.parent = charactorAnchor;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
            GameObjectTools.SetLayer(obj.transform, charactorAnchor.gameObject.layer, true);
            AnimationPlayer animationPlayer = charactorBase.BaseObjectInstance.AddComponent<AnimationPlayer>();
            animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, false);

            Utils.ChangeShaderFor3DToTexture(charactorBase.BaseObjectInstance, appears);
        }, null);
    }

    public void SetTip(PetData thePetData, int index, Transform target, string text)
    {
        Vector3 baseScreenPoint = Vector3.zero;
        Vector3 bubbleDirect = Vector3.zero;

        // Seats 4 and 5 turn the bubble 180 degrees around Y.
        if (index == 4 || index == 5)
        {
            bubbleDirect = new Vector3(0f, 180f, 0f);
        }

        // Uses the first renderer under the target; the anchor point takes the bounds' minimum x
        // and z with the maximum y, then is projected to screen space.
        Renderer x = target.GetComponentInChildren<Renderer>();
        Bounds bounds = x.bounds;
        baseScreenPoint = bounds.min;
        baseScreenPoint.y = bounds.max.y;

        baseScreenPoint = BackgroundCamera.WorldToScreenPoint(baseScreenPoint);
        thePetData.SetTip(index, text, baseScreenPoint, bubbleDirect);
        // Also switches the tip on, whatever the caller does next.
        thePetData.SetTipVisable(index, true);
    }

    public void SetTipVisable(PetData thePetData, int index, bool val)
    {
        thePetData.SetTipVisable(index, val);
    }

    #region for test
    /// <summary>
    /// Picks the largest aspect threshold the screen reaches. For example, 1920x1080 gives 1.78,
    /// which reaches 16/9, so the result is 50. 1366x1024 gives 1.334, which reaches 4/3, so the
    /// result is 60. Screens narrower than 5/4 keep the default of 50.
    /// </summary>
    private float GetFieldOfViewByAspect()
    {
        float currA = 5 / 4f;
        float normalA = 4 / 3f;
        float widerA = 3 / 2f;
        float pad1A = 16 / 10f;
        float iphoneA = 16 / 9f;

        int sw = Screen.width;
        int sh = Screen.height;
        float screenA = (float)sw / sh;
        float field = 50f;

        if (screenA >= iphoneA)
        {
            field = 50f;
        }
        else if (screenA >= pad1A)
        {
            field = 53f;
        }
        else if (screenA >= widerA)
        {
            field = 55f;
        }
        else if (screenA >= normalA)
        {
            field = 60f;
        }
        else if (screenA >= currA)
        {
            field = 65f;
        }
        return field;
    }
    #endregion
}
