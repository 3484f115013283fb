/*
 * Drives a panel that lists the ways to obtain one item. SetTemplateId takes the item's path list
 * from the ItemGetPathTips singleton, building it on first use, and shows a fallback text when the
 * list is empty. It then sets the wrap table's item count, and the table calls OnItemChange to
 * fill each row's labels by scene id, showing a lock when the target scene cannot load.
 * OnGoToClick maps a clicked row back to its entry and either opens a global purchase window or
 * jumps to the scene. OnClose runs the caller's callback, drops the scene-change subscription and
 * hides the panel unless it is nested.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Glow11;
using CarRaceGlobal;

public class GetPathViewCtrl : MonoBehaviour
{
    public UILabel NoPathText;
    public UIWrapTable wrapTable;
    public ItemViewCtrl itemVC;
    [Header("true表示嵌套于其他界面")]
    public bool isNested = false;
    /// <summary>
    /// Assigned by ItemGetPathTips.ShowView; invoked on every OnClose if set.
    /// </summary>
    public Action onCloseEvent;

    /// <summary>
    /// Rows for the current item, holding the same list object stored in
    /// ItemGetPathTips.itemPathList; wrap-table row indexes index into it.
    /// </summary>
    private List<ItemGetPathTips.ItemPathVo> itemPathVoList = new List<ItemGetPathTips.ItemPathVo>();

    /// <summary>
    /// Stays -1 until SetTemplateId accepts an id; OnGoToClick passes it to the global purchase
    /// window.
    /// </summary>
    private int itemTemplateId = -1;


    void Awake()
    {
        // The wrap table calls OnItemChange with a row index and that row's transform to populate
        // it.
        wrapTable.OnItemChange = OnItemChange;
    }

    void OnEnable()
    {
        // Removing before adding keeps a single subscription when the panel is enabled repeatedly.
        SceneManager.OnChange -= RemoveShowed;
        SceneManager.OnChange += RemoveShowed;
    }

    /// <summary>
    /// Any scene change closes the panel.
    /// </summary>
    public void RemoveShowed(SceneGame pre, SceneGame next)
    {
        OnClose();
    }

    public void SetTemplateId(int templateId, Texture texBuf = null)
    {
        // An empty dictionary is taken to mean the path tables were never built, so they are built
        // lazily here.
        if (Singleton<ItemGetPathTips>.Instance.itemPathList.Count == 0)
        {
            Singleton<ItemGetPathTips>.Instance.Init();
        }

        // An unknown id returns early, leaving the previous list and template id in place.
        if (!Singleton<ItemGetPathTips>.Instance.itemPathList.ContainsKey(templateId))
        {
            D.LogError("UIItemGetPathTable.SetTemplate  找不到TempateId = " + templateId + "物品路径");
            return;
        }

        this.itemTemplateId = templateId;


        if (Singleton<ItemGetPathTips>.Instance.itemPathList.ContainsKey(templateId))
        {
            itemPathVoList = Singleton<ItemGetPathTips>.Instance.itemPathList[templateId];
        }
        else
        {
            D.LogError("没有获取途径 id = " + templateId);
        }


        // With no path entries, the per-item description from getPathDesDic is shown if one
        // exists, otherwise the generic localized text.
        if (NoPathText != null)
        {
            if (itemPathVoList.Count <= 0)
            {
                string str = Singleton<UIText>.Instance.GetTextValue("No_access_to_the_article");
                if (Singleton<ItemGetPathTips>.Instance.getPathDesDic.ContainsKey(templateId))
                {
                    str = Singleton<ItemGetPathTips>.Instance.getPathDesDic[templateId];
                }

                NoPathText.text = str;
            }
            NoPathText.gameObject.SetActive(itemPathVoList.Count <= 0);
        }

        if (itemVC != null) itemVC.UpdateAllUI(templateId, 0, 0);
        // Setting the count drives the table; an item with no paths gets zero rows.
        wrapTable.ItemCount = itemPathVoList.Count;
    }


    /// <summary>
    /// The index must lie within itemPathVoList, and the row must have children named
    /// LabelPathName, LabelActionName, SpriteLock and SpriteGlobalBuyBg.
    /// </summary>
    private void OnItemChange(int index, Transform tran)
    {
        ItemGetPathTips.ItemPathVo itemPathVo = itemPathVoList[index];

        UILabel LabelPathName = tran.Find("LabelPathName").GetComponent<UILabel>();
        UILabel LabelActionName = tran.Find("LabelActionName").GetComponent<UILabel>();
        UISprite SpriteLock = tran.Find("SpriteLock").GetComponent<UISprite>();
        GameObject SpriteGlobalBuyBg = tran.Find("SpriteGlobalBuyBg").gameObject;
        // Hidden by default; only the Shop case can turn it back on.
        SpriteGlobalBuyBg.SetActive(false);

        // The scene is looked up by the enum value's name; if none is registered, the row shows
        // the raw id, locked and without an action label.
        SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(itemPathVo.mainId.ToString());
        if (scene == null)
        {
            LabelPathName.text = "不合法途径：" + itemPathVo.mainId;
            SpriteLock.gameObject.SetActive(true);
            LabelActionName.gameObject.SetActive(false);
            return;
        }

        string LabelActionNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_Go");
        string lockReason = string.Empty;
        // A row whose sub-entry cannot load shows the lock sprite instead of the action label;
        // lockReason is not displayed here.
        bool isLock = !scene.Loadable(itemPathVo.subId, out lockReason);

        string LabelPathNameText = string.Empty;
        switch (itemPathVo.mainId)
        {
            case SceneId.Through:
                string PVEFormat = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_PVEFormat");
                int curSection = 0;
                int curLevel = 0;
                // subId is split into a section and a level, which fill the two placeholders of
                // the PVE format text.
                ThroughDefines.GetSection(itemPathVo.subId, out curSection, out curLevel);
                LabelPathNameText = string.Format(PVEFormat, curSection, curLevel);
                break;
            case SceneId.Shop:

                // Shop subId 5 uses the VIP gift text; every other shop subId shares one text.
                if (itemPathVo.subId == 5)
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_ShopVIPGiftFormat");
                }
                else
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_ShopFormat");
                }

                // A global-buy entry relabels the action as buy and shows the extra background;
                // OnGoToClick then opens a purchase window instead of jumping.
                if (itemPathVo.globalBuy)
                {
                    LabelActionNameText = Singleton<UIText>.Instance.GetTextValue("SHOP_BTN_BUY");
                }

                SpriteGlobalBuyBg.SetActive(itemPathVo.globalBuy);
                break;
            case SceneId.Pvp:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_PVPShopFormat");
                break;
            case SceneId.Gamble:

                // Gamble subIds 1 and 0 have their own texts; any other subId shows the raw ids.
                if (itemPathVo.subId == 1)
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_GambleDiamondFormat");
                }
                else if (itemPathVo.subId == 0)
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_GambleCashCouponFormat");
                }
                else
                {
                    LabelPathNameText = itemPathVo.mainId + "  " + itemPathVo.subId.ToString();
                }

                break;
            case SceneId.Task:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("MainScene_Task");
                break;
            case SceneId.Recharge:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("Luckycat_Recharge");
                break;
            case SceneId.ChampionRace:
                // SubIds 1, 2, 3 and 5 each have their own text; any other subId shows the raw
                // ids.
                if (itemPathVo.subId == 1)
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ItemGetPathTips_ChampionShip");
                }
                else if (itemPathVo.subId == 2)
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ChampionRace_RelayText");
                }
                else if (itemPathVo.subId == 3)
                {
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("ChampionRace_RaceText");
                }
                else if (itemPathVo.subId == 5)
                    LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ChampionQualifyingRoom_RootTween_AnchorTop_SpriteTitle_Label");
                else
                    LabelPathNameText = itemPathVo.mainId + "  " + itemPathVo.subId.ToString();
                break;
            case SceneId.Roulette:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("Roulette_Name");
                break;
            case SceneId.Guild:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("Guild_Shop");
                break;
            case SceneId.Rank:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("Champ_ranklist");
                break;
            case SceneId.Activity:
                LabelPathNameText = Singleton<UIText>.Instance.GetTextValue("MainScene_Activity");
                break;

            // Unhandled scene ids show the raw ids and log an error, and debug builds also show a
            // toast.
            default:

                LabelPathNameText = itemPathVo.mainId + "  " + itemPathVo.subId.ToString();
                string str = " 没有对应跳转ID  mainId = " + itemPathVo.mainId + "\tsubId = " + itemPathVo.subId;
                D.LogError(str);
                if (EnvUtil.IsDebug())
                {
                    Toast.MakeText(str, 2.0f, ToastMark.correct);
                }
                break;
        }


        LabelActionName.text = LabelActionNameText;
        LabelPathName.text = LabelPathNameText;

        // The lock sprite and the action label are never both visible.
        SpriteLock.gameObject.SetActive(isLock);
        LabelActionName.gameObject.SetActive(!isLock);
    }

    /// <summary>
    /// Called with a row transform, whose table index selects the entry in itemPathVoList.
    /// </summary>
    public void OnGoToClick(Transform tran)
    {

        int index = wrapTable.GetIndexOfItem(tran);

        ItemGetPathTips.ItemPathVo itemPathVo = itemPathVoList[index];
        SceneId mainId = itemPathVo.mainId;
        int subId = itemPathVo.subId;

        var curScene = Singleton<SceneManager>.Instance.CurrentScene;

        // If the player is already in the target scene or in a child of it, a toast naming the
        // path is shown instead of a jump; e.g. current scene Shop and row mainId Shop.
        if (curScene.Id == mainId || curScene.ParentScene.Id == mainId)
        {
            string LabelPathNameText = tran.Find("LabelPathName").GetComponent<UILabel>().text;

            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("Turn_off_the_interface"), LabelPathNameText), 2.0f, ToastMark.correct);
            return;
        }

        // Rejects config values cast to SceneId that name no enum member.
        if (!Enum.IsDefined(typeof(SceneId), mainId))
        {
            D.LogError("============= SceneId 不包含该值 SceneId = " + mainId);
            Toast.MakeText("SceneId 不包含该值 SceneId = " + mainId, 2.0f, ToastMark.correct);
            return;
        }

        if (mainId == SceneId.Shop && itemPathVo.globalBuy)
        {
            Action callback = () =>
            {
                OnClose();
            };
            // The same close callback is passed for both callback parameters, so either one closes
            // this panel.
            MsgBoxPurchase.CreateGlobalPurchasePropWindow(this.itemTemplateId, null, callback, callback);

        }
        else
        {
            string showReasonText = string.Empty;
            // On failure the reason is shown as a toast and the panel stays open; if the jump
            // changes scene, the OnChange subscription closes it.
            bool retFlag = UtilsEx.JumpToScene(mainId, subId, out showReasonText);
            if (!retFlag)
            {
                Toast.MakeText(showReasonText, 2.0f, ToastMark.correct);
                D.Log("=========== can not jump");
                return;
            }
        }
    }


    public void OnShowWarn()
    {
        // Shows a localized warning toast looked up by key.
        Toast.MakeKeyText("UIRoot_Camera_ItemGetPathTips_SceneNotAllow");
    }



    public void OnClose()
    {
        // Unsubscribing first means a later scene change will not call OnClose again until
        // OnEnable subscribes anew.
        SceneManager.OnChange -= RemoveShowed;

        if (onCloseEvent != null)
        {
            onCloseEvent();
        }

        if (isNested == false && gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }



}
