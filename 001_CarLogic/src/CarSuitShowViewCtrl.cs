/*
 * Previews a car with a given set of parts. A 3D model sits under tranCarAnchor and turns when the
 * player drags, and a wrap table shows one row per part slot. UpdateView starts the model load,
 * copies the part ids into cachePartIds and refreshes the labels and table. Rows and clicks read
 * slot i of cachePartIds, where 0 means an empty slot. preCarGenerate and cacheCarId let a later
 * call for the same car swap parts on the loaded model instead of rebuilding it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CarSuitShowViewCtrl : MonoBehaviour
{
    public UILabel labelName;
    public UISprite spriteQua;
    public TextureTemplateViewCtrl ttvcCoolLook;
    public UIWrapTable wrapTable;
    public ShotPlace shotPlace;
    public Transform tranCarAnchor;
    public UITexture texShot;

    BaseGenerate preCarGenerate = null;
    /// <summary>
    /// -1 means no model is loaded; the load callback sets the real id.
    /// </summary>
    int cacheCarId = -1;
    List<int> cachePartIds = new List<int>();

    /// <summary>
    /// Slot labels, indexed by the same position as cachePartIds.
    /// </summary>
    List<string> partName = new List<string>()
    {
        "车头","车身","尾翼","轮胎","座椅"
    };

    /// <summary>
    /// Degrees of yaw per unit of horizontal drag.
    /// </summary>
    public float rotateFactor = 1;

    void Awake()
    {
        UIEventListener.Get(texShot.gameObject).onDrag = OnDrag3DRect;
        wrapTable.OnItemChange = OnItemChange;
    }

    void OnDestroy()
    {
        if (preCarGenerate != null && preCarGenerate.BaseObjectInstance != null)
        {
            preCarGenerate.OnDestory(0f);
        }
        preCarGenerate = null;
        cacheCarId = -1;
        cachePartIds.Clear();
    }

    void OnDisable()
    {
        // Resets the model's yaw so the next opening starts from the same angle.
        tranCarAnchor.localEulerAngles = new Vector3(0, -120, 0);
    }

    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    void OnItemChange(int index, Transform tran)
    {
        TextureTemplateViewCtrl textureTemplate = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();

        // Empty slots show the placeholder sprite and clear the texture, so a recycled row keeps
        // no earlier part image.
        bool isHaveContent = cachePartIds[index] != 0;
        tran.Find("Sprite").gameObject.SetActive(!isHaveContent);
        tran.Find("Label").GetComponent<UILabel>().text = partName[index];

        if (isHaveContent)
        {
            textureTemplate.SetTextureById(cachePartIds[index], true);
        }
        else
        {
            textureTemplate.OwnTexture.mainTexture = null;
        }
    }

    public void OnPartItemClick(Transform tran)
    {
        int index = wrapTable.GetIndexOfItem(tran);
        int partId = cachePartIds[index];
        // Clicks on empty slots do nothing; any other slot opens the item source tips for that
        // part.
        if (partId != 0)
        {
            Singleton<ItemGetPathTips>.Instance.ShowView(null, partId, null);
        }
    }

    public void UpdateView(int carId, List<int> partIds)
    {
        D.Log("==== partIds = " + string.Join(",", partIds.ConvertAll<string>(x => x.ToString()).ToArray()));
        this.gameObject.SetActive(true);
        LoadCarModel(carId, partIds);
        // The cache is filled at once so UpdateUI and the table can read it before the
        // asynchronous model load finishes; the load callbacks later write the same ids again.
        cachePartIds.Clear();
        cachePartIds.AddRange(partIds);
        UpdateUI(carId, cachePartIds);
    }

    void UpdateUI(int carId, List<int> partIds)
    {
        // A temporary CarVO carrying these part ids lets the name, rank icon and cool-look icon be
        // computed for this preview's parts.
        CarVO carVO = new CarVO(carId);
        carVO.equipSuitPartIds = partIds;

        labelName.text = carVO.CarName;
        spriteQua.spriteName = GarageViewModel.Instance.GetCarRankIconName(carVO);

        Singleton<CarSuitConfig>.Instance.SetCoolLookLevelIcon(carVO, ttvcCoolLook);

        wrapTable.UpdateWrapTable(cachePartIds.Count, 0);
    }

    void LoadCarModel(int carId, List<int> partIds)
    {
        Loading.ShowForNet();
        // A new model is built only when none exists or the car id changed, and the old one is
        // destroyed first. For the same car, only the parts are reloaded onto the existing object.
        if (preCarGenerate == null || cacheCarId != carId)
        {
            if (preCarGenerate != null && preCarGenerate.BaseObjectInstance != null)
            {
                preCarGenerate.OnDestory(0f);
            }
            CarGenerate.getInstance().LoadModifyCar(carId, partIds, true, delegate(BaseGenerate bg, object o)
            {
                Loading.DismissSimple();
                GameObject tempGo = bg.BaseObjectInstance;
                tempGo.transform.parent = tranCarAnchor;
                GameObjectTools.Identity(tempGo);
                preCarGenerate = bg;
                // The car id passed as the last load argument comes back as o, so cacheCarId
                // matches the model actually loaded.
                cacheCarId = (int)o;
                cachePartIds.Clear();
                cachePartIds.AddRange(partIds);
            }, false, -1, carId);
        }
        else
        {
            CarGenerate.getInstance().LoadModifyCarPartsByGo(preCarGenerate.BaseObjectInstance, carId, partIds, false, delegate(bool result)
            {
                cachePartIds.Clear();
                cachePartIds.AddRange(partIds);
                Loading.DismissSimple();
            }, -1);
        }
    }

    void OnDrag3DRect(GameObject go, Vector2 delta)
    {
        D.Log("=================== delta = " + delta);
        Vector3 euler = tranCarAnchor.localEulerAngles;
        // Example: a drag with delta.x of 10 and a factor of 1 lowers the anchor's y angle by 10
        // degrees.
        euler.y -= delta.x * rotateFactor;
        tranCarAnchor.localEulerAngles = euler;
    }

    public static void ShowCarSuitPrefab(Transform anchor, Action<Transform> callback)
    {
        UtilsEx.LoadPrefabAsyn("ResUIPrefabs/GarageScene/CarSuitShowPrefab", anchor, callback);
    }
}
