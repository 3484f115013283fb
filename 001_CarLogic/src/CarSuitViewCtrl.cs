/*
 * Drives the car suit customisation view, where each car part slot can be set to a part from one
 * of the car's suits and the result is shown on the 3D car. OnEnable snapshots the car's equipped
 * part ids into oldEquipSuitPartIds as the saved state, while currentCarVO.equipSuitPartIds
 * becomes a working copy that tries unowned parts locally. Picking a slot rebuilds the suit-part
 * list, and picking an owned part sends an equip request whose response updates both lists.
 * Closing or disabling copies the saved state back, and a separate preview panel loads a whole
 * suit onto a second car model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarSuitViewCtrl : MonoBehaviour
{
    public UIWrapTable wrapTableCarPart;
    public UIWrapTable wrapTableSuitPart;
    public UIWrapTable wrapTablePreview;

    public UIGrid gridSuitNum;
    public GameObject gObjMask;
    public GameObject gObjPreview;

    public TextureTemplateViewCtrl ttvcSuit;

    public Transform preCarAnchor;
    public UITexture texShot;

    public UIGrid gridAddValue;

    public System.Action callbackOfDisable = null;

    private class SuitPartVO
    {
        public int suitId;
        public int partId;
        public int sortId;
        /// <summary>
        /// Copied from the suit template when the entry is built in UpdateSuitPartUI; nothing else
        /// in this class reads it.
        /// </summary>
        public bool isDefault;  // 是否是默认的
        /// <summary>
        /// True when the part is the saved part for the slot or is in the backpack; it decides
        /// between a local try-on and a server request in OnSuitPartClick.
        /// </summary>
        public bool hasOwn;     // 是否已拥有
        public string suitIconPath = string.Empty;

        public SuitPartVO(int _suitId, int _partId, int _sortId, string iconPath)
        {
            suitId = _suitId;
            partId = _partId;
            sortId = _sortId;
            suitIconPath = iconPath;
        }
    }

    /// <summary>
    /// Starts as an empty lambda so OnSceneChangeToPop can call it without a null check.
    /// </summary>
    public System.Action actionResetCar = () =>
    {
    };

    /// <summary>
    /// Entries for the selected car part slot only, rebuilt and sorted by UpdateSuitPartUI;
    /// curSuitPartIndex indexes into this list.
    /// </summary>
    private List<SuitPartVO> suitPartVO = new List<SuitPartVO>();
    /// <summary>
    /// Set to currentCarVO.AllSuitIds when the preview opens; the preview table and curPreviewIndex
    /// index into it.
    /// </summary>
    private List<int> carAllSuitIds = new List<int>();
    private List<int> oldEquipSuitPartIds = new List<int>();    // 配置的零件对应的套装Id

    private CarVO currentCarVO = null;
    private GameObject gObjCurCar = null;
    private ImageOutline outLine;
    private CarPartToCameraShowPos camAniScript;
    /// <summary>
    /// Index of the selected car part slot, used both as a list index into the equip lists and cast
    /// to CarPart; -1 means nothing is selected.
    /// </summary>
    private int curCarPartIndex = -1;
    /// <summary>
    /// Index into suitPartVO of the part equipped on the selected slot, or -1 when that slot is
    /// empty or its part is not listed.
    /// </summary>
    private int curSuitPartIndex = -1;

    private int curPreviewIndex = -1;
    private BaseGenerate preCarGenerate = null;
    /// <summary>
    /// Set from the load callback's state object in LoadPreviewCarModel and reset to -1 in
    /// OnDestroy.
    /// </summary>
    private int cacheCarId = -1;

    /// <summary>
    /// Height of texShot as laid out, kept so SetShotTexWidth always scales from the original value
    /// and not from an earlier result.
    /// </summary>
    private int oriTexHeight;

    public float rotateFactor = 1f;

    private void Awake()
    {
        oriTexHeight = texShot.height;
        // Drags on the preview texture rotate the preview car; see OnDrag3DRect.
        UIEventListener.Get(texShot.gameObject).onDrag = new UIEventListener.VectorDelegate(OnDrag3DRect);

        Init();
    }

    private void OnEnable()
    {
        outLine.SetCamera(UI3DBgSubViewCtrl.Instance.GetShowCamera());

        UITopWidget.Current.GoBackVisable = false;
        // Removing the handler before adding it keeps a single subscription however often the view
        // is enabled.
        SceneManager.OnChange -= OnSceneChangeToPop;
        SceneManager.OnChange += OnSceneChangeToPop;
        Singleton<SceneManager>.Instance.CurrentScene.OnUpdateConfigEvent -= OnUpdateSceneConfig;
        Singleton<SceneManager>.Instance.CurrentScene.OnUpdateConfigEvent += OnUpdateSceneConfig;

        GarageViewModel.Instance.callbackOfEquipSuitPart -= OnResponseEquipSuitPart;
        GarageViewModel.Instance.callbackOfEquipSuitPart += OnResponseEquipSuitPart;

        // Clears the guard so the exit steps in OnClose and OnDisable can run again for this
        // session.
        isExit = false;
        gObjMask.SetActive(false);
        currentCarVO = GarageViewModel.Instance.ShowCar;

        oldEquipSuitPartIds.Clear();
        // Snapshot of the saved equipment; later try-ons change only
        // currentCarVO.equipSuitPartIds, and this list is copied back on exit.
        oldEquipSuitPartIds.AddRange(currentCarVO.equipSuitPartIds);
        UpdateCarSuitNumUI();
        UpdateAddValues();

        UI3DBgSubViewCtrl.Instance.SetCurrentCemaraEnable(false);
        transform.Find("RootBottom").gameObject.SetActive(true);

        // One-shot handler: once the car part table has drawn its first page, it clears itself and
        // selects the first slot whose SuitPartOpen flag is true.
        wrapTableCarPart.OnLoadFirstPageFinish = () =>
        {
            wrapTableCarPart.OnLoadFirstPageFinish = null;
            int firstEnableIndex = currentCarVO.SuitPartOpen.FindIndex((bool temp) =>
                {
                    return temp;
                });
            if (firstEnableIndex != -1)
            {
                Transform targetTran = wrapTableCarPart.GetItemTranByIndex(firstEnableIndex);
                OnCarPartClick(targetTran);
            }
            else
            {
                D.LogError("========== 没有部位能改炫装 carId = " + currentCarVO.car_id);
            }
        };

        // Reset before refilling the table so OnCarPartClick does not skip the first slot as
        // already selected.
        curCarPartIndex = -1;
        // One table row per equip slot, so SuitPartOpen and the equip lists are expected to be
        // indexed the same way.
        wrapTableCarPart.UpdateWrapTable(currentCarVO.equipSuitPartIds.Count, 0);
    }

    private bool isExit = false;
    private void OnDisable()
    {
        // If OnClose already ran, isExit is true and only the shared cleanup below runs; otherwise
        // this block does the same exit steps without waiting for the camera.
        if (!isExit)
        {
            isExit = true;
            transform.Find("RootBottom").gameObject.SetActive(false);

            outLine.TargetMeshes = null;

            // Throws away any try-on parts by copying the saved ids back into the car's working
            // list.
            currentCarVO.equipSuitPartIds.Clear();
            currentCarVO.equipSuitPartIds.AddRange(oldEquipSuitPartIds);
            UI3DBgSubViewCtrl.Instance.Exit3DView();
            gameObject.SetActive(false);
        }

        if(outLine)
        {
            outLine.gameObject.SetActive(false);
        }
        // Always shuts the preview panel and resets its car anchor rotation.
        OnClosePreview();

        SceneManager.OnChange -= OnSceneChangeToPop;
        Singleton<SceneManager>.Instance.CurrentScene.OnUpdateConfigEvent -= OnUpdateSceneConfig;
        GarageViewModel.Instance.callbackOfEquipSuitPart -= OnResponseEquipSuitPart;

        // Event unsubscriptions above run on every disable, matching the subscriptions made in
        // OnEnable.
        if (callbackOfDisable != null)
        {
            callbackOfDisable();
        }
    }

    private void OnDestroy()
    {
        // Removes the preview car model, if one was loaded, so it does not outlive this view.
        if (preCarGenerate != null && preCarGenerate.BaseObjectInstance != null)
        {
            preCarGenerate.OnDestory(0f);
        }
        preCarGenerate = null;
        cacheCarId = -1;
    }

    private void Init()
    {
        // Caches the outline and camera-position helpers used by every selection and exit step;
        // OnEnable relies on outLine being set here.
        outLine = UI3DBgSubViewCtrl.Instance.outLine;
        camAniScript = UI3DBgSubViewCtrl.Instance.GetCameraShowPos();
        wrapTableCarPart.OnItemChange = new Action<int, Transform>(OnItemChangeCarPart);
        wrapTableSuitPart.OnItemChange = new Action<int, Transform>(OnItemChangeSuitPart);
        wrapTablePreview.OnItemChange = new Action<int, Transform>(OnItemChangePreview);
    }

    private void SetShotTexWidth()
    {
        // Scales the texture height by (16/9) divided by the screen aspect; oriTexHeight 400 on
        // 1920x1080 stays 400, on 2340x1080 it gives 400*16*1080/(9*2340) = 328 after truncation.
        float width = Screen.width;
        float height = Screen.height;
        float scale = width / height;
        int texHeight = (int)(oriTexHeight * 16 * height / (9 * width));
        texShot.height = texHeight;
    }

    private void OnUpdateSceneConfig()
    {
        // Keeps the back button hidden whenever the garage scene refreshes its configuration while
        // this view is subscribed.
        if (Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.Garage)
        {
            UITopWidget.Current.GoBackVisable = false;
        }
    }

    private void OnSceneChangeToPop(SceneGame pre, SceneGame next)
    {
        D.LogError("==== OnSceneChangeToPop: " + next.Id.ToString());
        // On returning to the garage, the car is reset through actionResetCar and the suit list is
        // rebuilt, because ownership may have changed while away.
        if (next.Id == SceneId.Garage)
        {
            actionResetCar();
            UITopWidget.Current.GoBackVisable = false;
            UpdateCurrentSuitPartIndex();
            UpdateSuitPartUI();
        }
    }

    /// <summary>
    /// 返回的时候，重置为原始状态，当然前提是这次没有改变部件
    /// </summary>
    private void UpdateCurrentSuitPartIndex()
    {
        // Runs only while a suit part is selected; curCarPartIndex must then be a valid slot
        // index.
        if (curSuitPartIndex != -1)
        {
            int equippedPartId = currentCarVO.equipSuitPartIds[curCarPartIndex];
            int oldId = oldEquipSuitPartIds[curCarPartIndex];
            // When the working slot holds a try-on part that differs from the saved one and is now
            // in the backpack, the working list is put back to the saved id and the model is
            // reloaded.
            if (oldId != equippedPartId && BackPackModel.Instance.GetItemCountById(equippedPartId) > 0)
            {
                curSuitPartIndex = -1;
                currentCarVO.equipSuitPartIds[curCarPartIndex] = oldId;
                CarGenerate.getInstance().LoadModifyCarPartsByGo(gObjCurCar, currentCarVO.car_id, currentCarVO.equipSuitPartIds, false, (bool result) =>
                    {
                        // After the reload, the outline and dissolve effect are pointed at the
                        // renderers of the selected slot again.
                        MeshRenderer[] renders = Utils.GetRenderersByNames(gObjCurCar.transform.Find("Models"), UtilsEx.GetNameByCarPart((CarPart)curCarPartIndex));
                        outLine.TargetMeshes = renders;
                        Utils.SetCarDissolveEffect((CarPart)curCarPartIndex, renders);
                    });
            }
        }
    }

    public void SetCarGameObject(GameObject gObj)
    {
        gObjCurCar = gObj;
    }

    // 目前只显示两个
    private void UpdateCarSuitNumUI()
    {
        // Counts how many of the saved parts belong to each suit; only saved equipment counts, not
        // try-ons.
        Dictionary<int, int> tempDic = Singleton<CarSuitConfig>.Instance.SuitIdAndNum(oldEquipSuitPartIds);
        // Both slots start hidden and are filled in order, so at most two suits with two or more
        // parts are shown.
        gridSuitNum.transform.GetChild(0).gameObject.SetActive(false);
        gridSuitNum.transform.GetChild(1).gameObject.SetActive(false);
        int shownSuitCount = 0;
        foreach (var kvp in tempDic)
        {
            if (kvp.Value >= 2)
            {
                Transform trans = gridSuitNum.transform.GetChild(shownSuitCount);
                CarSuitTemplate suit = Singleton<CarSuitConfig>.Instance.GetItemById(kvp.Key);
                trans.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureByPath(Utils.GetIconPath(suit.suitIcon));
                // The count is capped at needNum, so 3 parts of a suit needing 2 shows "2/2" and 1
                // part of a suit needing 4 is not shown at all.
                int shownCount = kvp.Value >= suit.needNum ? suit.needNum : kvp.Value;
                trans.Find("Label").GetComponent<UILabel>().text = shownCount.ToString() + "/" + suit.needNum.ToString();
                trans.gameObject.SetActive(true);

                ++shownSuitCount;
            }
            if (shownSuitCount >= 2)
            {
                break;
            }
        }

        gridSuitNum.repositionNow = true;
        // The grid background shows only when at least one suit row is visible.
        gridSuitNum.transform.parent.Find("SpriteGirdBg").gameObject.SetActive(shownSuitCount > 0);
    }

    private void OnItemChangeSuitPart(int index, Transform tran)
    {
        TextureTemplateViewCtrl ttvc = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        // Draws the item texture from the part id.
        ttvc.SetTextureById(suitPartVO[index].partId, true);

        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(suitPartVO[index].partId);
        if (info != null)
        {
            // The small icon name is built from the item's class number, so each item class has
            // its own icon.
            string iconStr = "xuanicon" + ((int)info.m_itemClass).ToString();
            iconStr = Utils.GetIconPath(iconStr.ToLower());
            TextureTemplateViewCtrl iconTemp = tran.Find("SuitIcon").GetComponent<TextureTemplateViewCtrl>();
            iconTemp.SetTextureByPath(iconStr);
        }
        bool isSelected = index == curSuitPartIndex;
        tran.Find("SpriteSelect").gameObject.SetActive(isSelected);
        // The get-path button appears only on parts the player does not have.
        tran.Find("SpriteGetPath").gameObject.SetActive(!suitPartVO[index].hasOwn);
    }

    private void OnItemChangeCarPart(int index, Transform tran)
    {
        // Slot buttons use numbered sprites starting at 1, so index 0 uses "...Normal1".
        string str = "GarageScene_xuanzhuanganniu_Button_Normal" + (index + 1).ToString();
        tran.Find("Sprite").GetComponent<UISprite>().spriteName = str;
        // Slots whose SuitPartOpen flag is false are covered by a mask.
        tran.Find("SpriteMask").gameObject.SetActive(!currentCarVO.SuitPartOpen[index]);
        bool isSelected = index == curCarPartIndex;
        tran.Find("SpriteSelect").gameObject.SetActive(isSelected);
    }
    
    private void OnItemChangePreview(int index, Transform tran)
    {
        CarSuitTemplate suit = Singleton<CarSuitConfig>.Instance.GetItemById(carAllSuitIds[index]);
        tran.Find("Label").GetComponent<UILabel>().text = suit.suitName;
        tran.Find("SpriteSelect").gameObject.SetActive(curPreviewIndex == index);
    }

    private void SuitPartPreview()
    {
    }

    /// <summary>
    /// Owned parts come first, then higher sortId, then higher suitId; for example owned sortId 1
    /// comes before unowned sortId 9, and between two owned parts sortId 5 comes before 3.
    /// </summary>
    private int SortSuitPart(SuitPartVO item1, SuitPartVO item2)
    {
        int order = 0;
        if (item1.hasOwn != item2.hasOwn)
        {
            order = item1.hasOwn ? -1 : 1;
        }
        else if (item1.sortId != item2.sortId)
        {
            order = (item1.sortId > item2.sortId) ? -1 : 1;
        }
        else
        {
            order = (item1.suitId > item2.suitId) ? -1 : 1;
        }
        return order;
    }

    private void UpdateSuitPartUI()
    {
        suitPartVO.Clear();
        for (int i = 0; i < currentCarVO.AllSuitIds.Count; ++i)
        {
            CarSuitTemplate suit = Singleton<CarSuitConfig>.Instance.GetItemById(currentCarVO.AllSuitIds[i]);
            // A suit is listed only if it has a non-zero part id for the selected slot; a 0 in
            // suitPartIds means that suit has no part there.
            if (suit != null && suit.suitPartIds[curCarPartIndex] != 0)
            {
                int partId = suit.suitPartIds[curCarPartIndex];
                string path = Utils.GetIconPath(suit.suitIcon.ToLower());
                SuitPartVO tempVO = new SuitPartVO(suit.suitId, partId, suit.sortValue, path);
                tempVO.isDefault = suit.isDefault;
                // The part saved on this slot counts as owned even if the backpack count is 0.
                tempVO.hasOwn = oldEquipSuitPartIds[curCarPartIndex] == partId || BackPackModel.Instance.GetItemCountById(partId) > 0;
                suitPartVO.Add(tempVO);
            }
        }

        suitPartVO.Sort(SortSuitPart);
        // The selection follows the working list, so a try-on part stays highlighted after a
        // rebuild; if nothing matches it is -1.
        curSuitPartIndex = suitPartVO.FindIndex((SuitPartVO partVO) =>
            {
                return partVO.partId == currentCarVO.equipSuitPartIds[curCarPartIndex];
            });
        wrapTableSuitPart.UpdateWrapTable(suitPartVO.Count, 0);
    }


    private void UpdateAddValues()
    {
        // Child i of the grid is matched to saved slot i, so the grid must not have more children
        // than the car has slots.
        List<Transform> trans = gridAddValue.GetChildList();
        for (int i = 0; i < trans.Count; ++i)
        {
            Transform tran = trans[i];
            int partId = oldEquipSuitPartIds[i];
            if (partId == 0)
            {
                tran.Find("LabelValue").GetComponent<UILabel>().text = "+0%";
            }
            else
            {
                ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(partId);
                if(info != null)
                {
                    // The [60D92B]...[-] markup colours the bonus green; "f0" drops decimals, so
                    // 12.6 is shown as 13.
                    tran.Find("LabelValue").GetComponent<UILabel>().text = "[60D92B]+" + info.m_actorRaise.ToString("f0") + "%[-]";
                }
            }
        }
    }

    /// <summary>
    /// Updates only the selected slot's bonus from the working list; isReal false shows plain text
    /// for an unowned try-on, true shows the green saved style.
    /// </summary>
    private void UpdateAddValueByIndex(bool isReal)
    {
        List<Transform> trans = gridAddValue.GetChildList();
        Transform tran = trans[curCarPartIndex];
        int partId = currentCarVO.equipSuitPartIds[curCarPartIndex];
        if (partId == 0)
        {
            tran.Find("LabelValue").GetComponent<UILabel>().text = "+0%";
        }
        else
        {
            ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(partId);
            if (info != null)
            {
                if (isReal)
                {
                    tran.Find("LabelValue").GetComponent<UILabel>().text = "[60D92B]+" + info.m_actorRaise.ToString("f0") + "%[-]";
                }
                else
                {
                    tran.Find("LabelValue").GetComponent<UILabel>().text = "+" + info.m_actorRaise.ToString("f0") + "%";
                }
            }
        }
    }

    private void OnSetPreviewVisiable(bool isShow)
    {
        gObjPreview.SetActive(isShow);
        if (isShow)
        {
            gObjPreview.transform.Find("BasicView/LabelTitle").GetComponent<UILabel>().text = currentCarVO.CarName;
            gObjPreview.transform.Find("BasicView/SpriteQua").GetComponent<UISprite>().spriteName = GarageViewModel.Instance.GetCarRankIconName(currentCarVO);

            SetShotTexWidth();
            // Assigns the car's own list object, not a copy.
            carAllSuitIds = currentCarVO.AllSuitIds;
            // One-shot handler that selects the first suit once the preview table has drawn, which
            // loads that suit's preview car.
            wrapTablePreview.OnLoadFirstPageFinish = () =>
                {
                    wrapTablePreview.OnLoadFirstPageFinish = null;
                    if (carAllSuitIds.Count > 0)
                    {
                        Transform targetTran = wrapTablePreview.GetItemTranByIndex(0);
                        OnPreviewClick(targetTran);
                    }
                };
            wrapTablePreview.UpdateWrapTable(carAllSuitIds.Count, 0);
        }
    }

    private void LoadPreviewCarModel(CarSuitTemplate suitInfo)
    {
        // The loading overlay is dismissed in the load callback.
        Loading.ShowForNet();

        // Only one preview car is kept; the old one is destroyed before the next suit loads.
        if (preCarGenerate != null && preCarGenerate.BaseObjectInstance != null)
        {
            preCarGenerate.OnDestory(0f);
        }

        CarGenerate.getInstance().LoadModifyCar(currentCarVO.car_id, suitInfo.suitPartIds, true, (BaseGenerate bg, System.Object o) =>
            {
                Loading.DismissSimple();
                // The new model is parented under preCarAnchor and given an identity local
                // transform, so dragging rotates it about the anchor.
                bg.BaseObjectInstance.transform.parent = preCarAnchor;
                GameObjectTools.Identity(bg.BaseObjectInstance);
                preCarGenerate = bg;
                cacheCarId = (int)o;
            }, false, -1, currentCarVO.car_id);
    }

    public void OnClose()
    {
        // isExit makes repeated close calls do nothing until the view is enabled again.
        if (isExit) return;
        isExit = true;
        transform.Find("RootBottom").gameObject.SetActive(false);

        // 主要是为了取消前面的对象外发光 当选中零件含子零件时会有对象外发光
        outLine.TargetMeshes = null;

        UI3DBgSubViewCtrl.Instance.Exit3DView();
        // The view is switched off only after the camera's exit animation time, camAniScript.Time.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
            {
                gameObject.SetActive(false);
            }, camAniScript.Time);

        // Try-on parts are dropped and the 3D car is reloaded with the saved parts.
        currentCarVO.equipSuitPartIds.Clear();
        currentCarVO.equipSuitPartIds.AddRange(oldEquipSuitPartIds);
        Loading.ShowForNet();
        CarGenerate.getInstance().LoadModifyCarPartsByGo(gObjCurCar, currentCarVO.car_id, currentCarVO.equipSuitPartIds, false, (bool result) =>
            {
                // If the front body slot (index 0) was selected, the left front wheel is moved
                // back to the "CarModel" layer that OnCarPartClick changed.
                if (curCarPartIndex == 0)
                {
                    SetWheelLayer("CarModel");
                }

                Loading.DismissSimple();
            });
    }

    public void OnCarPartLock()
    {
        Toast.MakeText("该部位暂未解锁", 1f, ToastMark.correct);
    }

    public void OnCarPartClick(Transform tran)
    {
        int index = wrapTableCarPart.GetIndexOfItem(tran);
        // Clicking the selected slot again does nothing.
        if (index == curCarPartIndex)
        {
            return;
        }

        if (curCarPartIndex != -1)
        {
            wrapTableCarPart.GetItemTranByIndex(curCarPartIndex).Find("SpriteSelect").gameObject.SetActive(false);
        }

        // Both flags are taken before curCarPartIndex changes, because the delayed callback needs
        // the old and new slot.
        bool isFromFrontBody = (curCarPartIndex == 0);
        bool isToFrontBody = (index == 0);

        tran.Find("SpriteSelect").gameObject.SetActive(true);
        curCarPartIndex = index;
        UpdateSuitPartUI();

        // The mask blocks input while the camera moves to the chosen part.
        gObjMask.SetActive(true);
        UI3DBgSubViewCtrl.Instance.ShowCarPartAni((CarPart)curCarPartIndex);

        // 为了保证摄像机移动结束后才出现外发光
        // 前面的对象外发光，当选中零件含子零件时会有对象外发光
        outLine.gameObject.SetActive(false);
        outLine.TargetMeshes = null;

        // Runs after the camera animation time: outlines the slot's renderers, removes the mask
        // and moves the left front wheel to "CarModel" when leaving slot 0 or to "Car" when
        // entering it.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
            {
                MeshRenderer[] renders = Utils.GetRenderersByNames(gObjCurCar.transform.Find("Models"), UtilsEx.GetNameByCarPart((CarPart)curCarPartIndex));
                outLine.TargetMeshes = renders;

                outLine.gameObject.SetActive(true);
                gObjMask.SetActive(false);

                string layerName = string.Empty;
                if (isFromFrontBody)
                {
                    layerName = "CarModel";
                    SetWheelLayer(layerName);
                }
                else if (isToFrontBody)
                {
                    layerName = "Car";
                    SetWheelLayer(layerName);
                }
            }, camAniScript.Time);
    }

    private void SetWheelLayer(string layerName)
    {
        // Of the renderers found for the left front wheel name, only active ones whose object name
        // contains "_LF_" have their layer changed.
        string[] wheelNames = { CAR_MODEL.CarLeftFrontWheel };
        MeshRenderer[] wheelMeshes = Utils.GetRenderersByNames(gObjCurCar.transform.Find("Models"), wheelNames);
        foreach (var mmm in wheelMeshes)
        {
            if (mmm.gameObject.name.Contains("_LF_") && mmm.gameObject.activeInHierarchy)
            {
                mmm.gameObject.layer = LayerMask.NameToLayer(layerName);
            }
        }
    }

    public void OnSuitPartClick(Transform tran)
    {
        int index = wrapTableSuitPart.GetIndexOfItem(tran);
        SuitPartVO suit = suitPartVO[index];
        // Clicking the selected entry again unequips the slot by using part id 0.
        int newPartId = (index == curSuitPartIndex) ? 0 : suit.partId;
        D.Log("======== partId = " + newPartId);
        Loading.ShowForNet();

        // Unowned parts, and going back to the saved part, are handled locally by changing only
        // the working list; any other change on an owned part goes to the server.
        if (!suit.hasOwn || newPartId == oldEquipSuitPartIds[curCarPartIndex])
        {
            currentCarVO.equipSuitPartIds[curCarPartIndex] = newPartId;
            CarGenerate.getInstance().LoadModifyCarPartsByGo(gObjCurCar, currentCarVO.car_id, currentCarVO.equipSuitPartIds, false, (bool result) =>
                {
                    if (result)
                    {
                        // The highlight follows the clicked entry only if the reload succeeded and
                        // the id is not 0; otherwise nothing is highlighted.
                        if (newPartId == 0)
                        {
                            curSuitPartIndex = -1;
                        }
                        else
                        {
                            curSuitPartIndex = index;
                        }
                    }
                    else
                    {
                        curSuitPartIndex = -1;
                    }

                    wrapTableSuitPart.WrapValue();

                    // Unowned try-ons show the bonus in plain style, owned ones in the green saved
                    // style.
                    if (!suit.hasOwn)
                    {
                        UpdateAddValueByIndex(false);
                    }
                    else
                    {
                        UpdateAddValueByIndex(true);
                    }

                    // While the front body slot is selected, the reloaded left front wheel is put
                    // on the "Car" layer again.
                    if (curCarPartIndex == 0)
                    {
                        SetWheelLayer("Car");
                    }

                    MeshRenderer[] renders = Utils.GetRenderersByNames(gObjCurCar.transform.Find("Models"), UtilsEx.GetNameByCarPart((CarPart)curCarPartIndex));
                    outLine.TargetMeshes = renders;
                    Utils.SetCarDissolveEffect((CarPart)curCarPartIndex, renders);
                    Loading.DismissSimple();
                });
        }
        else
        {
            // The loading overlay opened above stays up until OnResponseEquipSuitPart handles the
            // reply.
            RequestEquipSuitPart(currentCarVO.car_id, curCarPartIndex, newPartId);
        }
    }

    public void OnSuitPartGetPath(Transform tran)
    {
        int index = wrapTableSuitPart.GetIndexOfItem(tran);
        int itemId = suitPartVO[index].partId;
        // After the get-path tips close, the list is rebuilt if this view still exists and is
        // active, since the item may have been acquired.
        Singleton<ItemGetPathTips>.Instance.ShowView(null, itemId, () =>
            {
                if (this && gameObject.activeInHierarchy)
                {
                    UpdateCurrentSuitPartIndex();
                    UpdateSuitPartUI();
                }
            });
    }

    public void OnSaveSuitPart(Transform tran)
    {
       
    }

    public void OnShowPreview()
    {
        OnSetPreviewVisiable(true);
    }

    public void OnClosePreview()
    {
        // Resets the preview car anchor to -120 degrees around Y before hiding the panel.
        preCarAnchor.localEulerAngles = new Vector3(0f, -120f, 0f);
        OnSetPreviewVisiable(false);
    }

    public void OnPreviewClick(Transform tran)
    {
        int index = wrapTablePreview.GetIndexOfItem(tran);

        // The bounds check keeps a stale index from a longer earlier list from being used.
        if (curPreviewIndex != -1 && curPreviewIndex < carAllSuitIds.Count)
        {
            wrapTablePreview.GetItemTranByIndex(curPreviewIndex).Find("SpriteSelect").gameObject.SetActive(false);
        }
        tran.Find("SpriteSelect").gameObject.SetActive(true);
        curPreviewIndex = wrapTablePreview.GetIndexOfItem(tran);

        CarSuitTemplate suit = Singleton<CarSuitConfig>.Instance.GetItemById(carAllSuitIds[curPreviewIndex]);
        ttvcSuit.SetTextureByPath(Utils.GetIconPath(suit.suitIcon));
        GameObject suitEffect = ttvcSuit.transform.parent.Find("SpriteEffect").gameObject;
        // Format string filled with the suit's needNum and suitName.
        string str = "装备{0}件{1}炫装激活特效";
        suitEffect.transform.Find("Label").GetComponent<UILabel>().text = string.Format(str, suit.needNum, suit.suitName);
        suitEffect.SetActive(true);

        // 生成预览小车
        LoadPreviewCarModel(suit);
    }

    private void RequestEquipSuitPart(int carId, int carPart, int suitPartId)
    {
        NetModule.NetPacket nop = new NetModule.NetPacket();
        // The request carries the car id, the slot index as "part", and the new part id, where 0
        // unequips.
        nop.SetField("carId", carId);
        nop.SetField("part", carPart);
        nop.SetField("itemId", suitPartId);
        NetManager.Instance.GSend(nop, 71, 65);
    }

    private void OnResponseEquipSuitPart(int result, int suitPartId)
    {
        // Any non-zero result is shown with its code in an OK-only message box and leaves both
        // lists unchanged.
        if (result != 0)
        {
            string tipStr = "不知道错误 rtCode = " + result;
            Loading.DismissSimple();
            MsgBox.Show(tipStr, MsgBoxType.OK_ONLY, (System.Action<MsgBoxEvent>)null);
        }
        else
        {
            if (curSuitPartIndex != -1)
            {
                wrapTableSuitPart.GetItemTranByIndex(curSuitPartIndex).Find("SpriteSelect").gameObject.SetActive(false);
            }

            if (suitPartId != 0)
            {
                // The highlight moves to the entry with the confirmed part id, or to -1 if that id
                // is not in the current list.
                curSuitPartIndex = suitPartVO.FindIndex((SuitPartVO SPVO) =>
                    {
                        return SPVO.partId == suitPartId;
                    });
            }
            else
            {
                curSuitPartIndex = -1;
            }
            // Success updates the saved list as well as the working one, so the new part is kept
            // when the view closes.
            oldEquipSuitPartIds[curCarPartIndex] = suitPartId;
            currentCarVO.equipSuitPartIds[curCarPartIndex] = suitPartId;
            // The suit counts and bonus text are redrawn from the now updated saved state.
            UpdateCarSuitNumUI();
            UpdateAddValueByIndex(true);
            wrapTableSuitPart.WrapValue();
           
            CarGenerate.getInstance().LoadModifyCarPartsByGo(gObjCurCar, currentCarVO.car_id, currentCarVO.equipSuitPartIds, false, (bool resultTemp) =>
                {
                    if (resultTemp)
                    {
                        MeshRenderer[] renders = Utils.GetRenderersByNames(gObjCurCar.transform.Find("Models"), UtilsEx.GetNameByCarPart((CarPart)curCarPartIndex));
                        outLine.TargetMeshes = renders;

                        if (curCarPartIndex == 0)
                        {
                            SetWheelLayer("Car");
                        }

                        Utils.SetCarDissolveEffect((CarPart)curCarPartIndex, renders);
                        Loading.DismissSimple();
                    }
                });
        }
    }

    /// <summary>
    /// Horizontal drag turns the preview car about Y: with rotateFactor 1 and delta.x 10, 240
    /// degrees becomes 230.
    /// </summary>
    private void OnDrag3DRect(GameObject go, Vector2 delta)
    {
        D.Log("=================== delta = " + delta);
        Vector3 vec = preCarAnchor.localEulerAngles;
        vec.y = vec.y - delta.x * rotateFactor;
        preCarAnchor.localEulerAngles = vec;
    }
}
