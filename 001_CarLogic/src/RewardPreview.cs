/*
 * Shows a reward preview popup. Show loads the prefab asynchronously behind a loading indicator,
 * creates an instance, fills in the title, the rule text and the item list, and closes the popup
 * on the next scene change. The wrap table requests each visible row through OnItemChangePeep.
 * That method draws the item, its quality background, a car rank badge, and a marker that shows
 * whether the item is permanent or time-limited, all from a RewardPreviewItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardPreview : MonoBehaviour
{
    public UIWrapTable WrapTablePeep;

    List<RewardPreviewItem> _awardPeep
        ;
    const string Path = "ResUIPrefabs/Common/RewardPreview";

    void Awake()
    {
        // Set in Awake so the table already has its row callback when SetInfo calls
        // UpdateWrapTable.
        WrapTablePeep.OnItemChange = OnItemChangePeep;
    }

    void OnDestroy()
    {
        // Unsubscribing here stops the static SceneManager.OnChange event from keeping a reference
        // to a destroyed instance.
        SceneManager.OnChange -= RemoveShowed;
    }

    public void OnClose()
    {
        Destroy(transform.gameObject);
    }

    public void RemoveShowed(SceneGame pre, SceneGame next)
    {
        OnClose();
    }

    void SetInfo(List<RewardPreviewItem> rewardDataPeep, string title, string strRule)
    {
        _awardPeep = rewardDataPeep;
        // title and strRule are text keys resolved through UIText, not literal text.
        transform.Find("BasicView/LabelTitle").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue(title);
        transform.Find("BasicView/LblRuleDesc").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue(strRule);
        transform.gameObject.SetActive(true);
        WrapTablePeep.UpdateWrapTable(rewardDataPeep.Count, 0);
    }

    private void OnItemChangePeep(int index, Transform tran)
    {
        RewardPreviewItem itemdata = _awardPeep[index];

        ItemViewCtrl itemViewCtrl = tran.GetComponent<ItemViewCtrl>();
        itemViewCtrl.UpdateBasicUI(itemdata.TemplateId);
        //显示品质
        string strQuality = "HotScene2_toukanbg_Background_Normal" + itemdata.QualitysForPeep.ToString();
        tran.Find("PeepItem_Bg").GetComponent<UISprite>().spriteName = strQuality;
        UISprite carQua = tran.Find("CarQua").GetComponent<UISprite>();
        ItemTemplateInfo tempInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(itemdata.TemplateId);
        // Main item type 1 gets a car rank badge from a CarVO built on the template id; every
        // other type hides the badge.
        if (tempInfo.m_mainItemType == 1)
        {
            CarVO carVO = new CarVO(itemdata.TemplateId);
            string rankIcon = GarageViewModel.Instance.GetCarRankIconName(carVO);
            carQua.spriteName = rankIcon;
            carQua.gameObject.SetActive(true);
        }
        else
        {
            carQua.gameObject.SetActive(false);
        }
        if (tempInfo.m_mainItemType == 1 || tempInfo.m_mainItemType == 2)
        {
            // Only types 1 and 2 show a duration. A value of 0 means permanent; any other value,
            // including the default -1, shows the limit marker with a formatted time.
            tran.Find("SpriteForever").gameObject.SetActive(0 == itemdata.TimeForPeep);
            tran.Find("SpriteLimit").gameObject.SetActive(0 != itemdata.TimeForPeep);
            if (0 != itemdata.TimeForPeep)
            {
                string strTime = UtilsEx.GetTimeStrOfHourOrDay(itemdata.TimeForPeep);
                tran.Find("SpriteLimit/LabelTime").GetComponent<UILabel>().text = strTime;
            }
        }
        else
        {
            tran.Find("SpriteForever").gameObject.SetActive(false);
            tran.Find("SpriteLimit").gameObject.SetActive(false);
        }
    }

    public static void Show(List<RewardPreviewItem> rewardDataPeep, string title, string strRule, Transform parent, System.Action<RewardPreview> cb = null)
    {
        Loading.ShowSimple(-1, true);
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(Path, (objIns, extra) =>
        {
            GameObject go = Instantiate(objIns) as GameObject;
            RewardPreview item = go.transform.GetComponent<RewardPreview>();
            if (item)
            {
                item.SetInfo(rewardDataPeep, title, strRule);
                // Removing the handler before adding it keeps exactly one subscription per
                // instance.
                SceneManager.OnChange -= item.RemoveShowed;
                SceneManager.OnChange += item.RemoveShowed;
            }

            if (parent)
            {
                // Setting transform.parent keeps the world scale, so localScale is reset to one
                // afterwards.
                go.transform.parent = parent;
            }
            go.transform.localScale = Vector3.one;
            if (cb != null)
            {
                // cb receives null when the prefab has no RewardPreview component.
                cb(item);
            }
            Loading.DismissSimple();
        });
    }
}

public class RewardPreviewItem
{
    public RewardPreviewItem(int id, int count, int day, int effect,
        int isResolve = 0, int orginId = 0, int quality = -1, int time = -1)
    {
        TemplateId = id;
        Count = count;
        Day = day;
        Effect = effect;
        IsResolve = isResolve;
        OrginId = orginId;
        QualitysForPeep = quality;
        TimeForPeep = time;
    }
    public int TemplateId = -1;
    public int Count = -1;
    public int Day = -1;
    public int Effect = -1;
    public int IsResolve = 0;
    public int OrginId = 0;
    public int QualitysForPeep = -1;
    public int TimeForPeep = -1;
}
