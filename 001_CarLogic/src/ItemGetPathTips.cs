/*
 * Singleton that builds, for every item template, a sorted list of places the item can be
 * obtained, and shows the shared get-path popup. BuildConfig reads each template's main and sub
 * source strings into ItemPathVo entries ordered by Priority, and keeps a fallback description for
 * items left with none; GetPathViewCtrl reads both dictionaries. ShowView loads and instantiates
 * the popup prefab, lazily builds the tables, and hands the template id and close callback to the
 * popup's GetPathViewCtrl. ShowMouse and HideMouse manage a separately loaded pointer object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using CarRaceGlobal;

public class ItemGetPathTips : Singleton<ItemGetPathTips>, IInit
{
    /// <summary>
    /// Fallback texts by template id, filled only for items with no path entries and a non-empty
    /// description.
    /// </summary>
    public Dictionary<int, string> getPathDesDic = new Dictionary<int, string>();

    /// <summary>
    /// Template id to sorted path entries; each template gets a key, possibly with an empty list.
    /// An empty dictionary is read elsewhere as not built yet.
    /// </summary>
    public Dictionary<int, List<ItemPathVo>> itemPathList = new Dictionary<int, List<ItemPathVo>>();

    private UnityEngine.Object objAsset;

    private UnityEngine.GameObject View;

    private GetPathViewCtrl getPathViewCtrl;
    private UIScreenPlayTween screenTween;

    public GameObject Mouse;
    public Action CallBackWhenHideGetPath;

    private UnityEngine.Object mouseSource;

    /// <summary>
    /// One way to obtain an item: the target scene, a scene-specific sub-entry, and whether it is
    /// bought through the global purchase window.
    /// </summary>
    public class ItemPathVo
    {
        public SceneId mainId;
        public int subId;
        public bool globalBuy;

        public void Print()
        {
            D.LogError("mainId:\t" + mainId + " subId:\t" + subId);
        }
        public ItemPathVo(SceneId main, int sub = 0, bool globalBuy = false)
        {
            mainId = main;
            subId = sub;
            this.globalBuy = globalBuy;
        }
    }

    /// <summary>
    /// 优先级
    /// </summary>
    public int Priority(ItemPathVo pathData)
    {
        // Lower values sort first. Through entries get (subId - 1) * 20, so subId 1 gives 0 and
        // subId 3 gives 40; from subId 1 up they follow every fixed negative value, Recharge -6
        // through Task -1. Other scenes get 0 and tie with Through subId 1.
        switch (pathData.mainId)
        {
            case SceneId.Through:
                return (pathData.subId - 1) * 20;
            case SceneId.Recharge:
                return -6;
            case SceneId.Pvp:
                return -5;
            case SceneId.GrabParking:
                return -4;
            case SceneId.Shop:
                return -3;
            case SceneId.Gamble:
                return -2;
            case SceneId.Task:
                return -1;
            default:
                return 0;
        }
    }


    /// <summary>
    /// Clears and rebuilds both dictionaries from ItemTemplateConfig; the global-buy flag depends
    /// on the current player's sex, so the result reflects the player at build time.
    /// </summary>
    void BuildConfig()
    {
        getPathDesDic.Clear();
        itemPathList.Clear();

        var itemConfig = ItemTemplateConfig.GetInstance();
        var dic = itemConfig.m_Defines;

        foreach (var item in dic)
        {
            var key = item.Key;
            var value = item.Value;

            List<ItemPathVo> ItemPaths = null;



            if (itemPathList.ContainsKey(key))
            {
                ItemPaths = itemPathList[key];
            }
            else
            {
                var tempList = new List<ItemPathVo>();
                itemPathList[key] = tempList;
                ItemPaths = tempList;
            }


            bool globalBuy = value.m_globalBuy;

            if (globalBuy)
            {
                // A nonzero m_needSex limits global buying to players of that sex; 0 means no
                // limit.
                if (value.m_needSex != 0 && value.m_needSex != Singleton<GlobalData>.Instance.PlayerInfo.Sex)
                {
                    globalBuy = false;
                }
            }


            int[] MainIdList = Utils.StringToIntArray(value.m_mainSource);
            int[] SubIdList = Utils.StringToIntArray(value.m_subSource);
            // Mismatched main and sub counts skip the item, leaving its list empty and recording
            // no fallback description.
            if (MainIdList.Length != SubIdList.Length)
            {
                continue;
            }

            for (int i = 0; i < MainIdList.Length; i++)
            {
                SceneId mainId = (SceneId)MainIdList[i];
                // Entries whose main id is SceneId.None are dropped.
                if (mainId == SceneId.None)
                {
                    continue;
                }

                ItemPaths.Add(new ItemPathVo(mainId, SubIdList[i], globalBuy));
            }

            if (ItemPaths.Count == 0)
            {
                if (!string.IsNullOrEmpty(value.m_getPathDes))
                {
                    getPathDesDic.Add(key, value.m_getPathDes);
                }
                continue;
            }
            else
            {
                // Ascending by Priority; e.g. Task (-1) comes before Through subId 2 (20).
                ItemPaths.Sort((lhs, rhs) =>
                {
                    return Priority(lhs) - Priority(rhs);
                });
            }
        }
    }



    public void Init()
    {
        BuildConfig();
    }

    public void Reset()
    {
        // Only the path lists are cleared; getPathDesDic stays until the next BuildConfig, which
        // ShowView or SetTemplateId trigger because the dictionary is now empty.
        itemPathList.Clear();
    }

    /// <summary>
    /// 显示物品获取路径
    /// </summary>
    /// <param name="texBuf">Tex buf.</param>
    /// <param name="templateId">Template identifier.</param>
    public void ShowView(Texture texBuf, int templateId, Action onClose = null)
    {
        // Runs once the popup instance exists: rebuilds tables if empty, requests the bag list
        // when the hide tween finishes, passes the id and close callback to the controller, then
        // activates the popup.
        Action callBack = () =>
        {
            if (itemPathList.Count == 0)
            {
                Init();
            }
            getPathViewCtrl = View.GetComponent<GetPathViewCtrl>();
            screenTween = View.GetComponent<UIScreenPlayTween>();

            screenTween.onHideTweenFinish = () =>
            {
                PersonInfoSender.RequestBagList();
            };

            getPathViewCtrl.SetTemplateId(templateId, texBuf);
            getPathViewCtrl.onCloseEvent = onClose;
            View.SetActive(true);
        };

        // Without a popup instance, the prefab is loaded asynchronously and the callback runs when
        // it arrives.
        if (this.objAsset == null || View == null)
        {
            if (this.objAsset == null)
            {
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                    "ResUIPrefabs/Common/ItemGetPathTips",
                    (obj, data) =>
                    {
                        // Instantiates only if no popup exists yet when the load completes.
                        if (View == null)
                        {
                            View = UnityEngine.Object.Instantiate(obj) as UnityEngine.GameObject;
                        }
                        callBack();
                    },
                    null, false, false);
            }
            else
            {
                callBack();
            }
        }
        else
        {
            callBack();
        }
    }

    /// <summary>
    /// 显示鼠标
    /// </summary>
    /// <param name="taget">Taget.</param>
    public void ShowMouse(Transform taget)
    {
        // An existing pointer is only reactivated and keeps its first parent; otherwise the prefab
        // is loaded once, cached in mouseSource, and instantiated under taget at local z -30 with
        // unit scale.
        if (Mouse != null)
        {
            Mouse.SetActive(true);
        }
        else
        {
            Action callBack = () =>
           {
               Mouse = UnityEngine.Object.Instantiate(mouseSource) as GameObject;
               Mouse.transform.parent = taget;
               Mouse.transform.localPosition = new Vector3(0, 0, -30.0f);
               Mouse.transform.localScale = Vector3.one;
           };

            if (mouseSource == null)
            {


                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                    "ResUIPrefabs/Common/NewbeeMouse",
                    (obj, data) =>
                    {
                        mouseSource = obj;
                        callBack();
                    },
                    null, true, false);

            }
            else
            {
                callBack();
            }

        }
    }

    /// <summary>
    /// 隐藏鼠标
    /// </summary>
    public void HideMouse()
    {
        if (Mouse != null)
        {
            Mouse.SetActive(false);
        }

        // Hiding the pointer also fires CallBackWhenHideGetPath if it is set.
        if (CallBackWhenHideGetPath!=null)
        {
            CallBackWhenHideGetPath();
        }
    }
}
