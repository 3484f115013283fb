/*
 * Two-pane growth-plan panel with categories in one wrap table and items in the other. Awake uses
 * the config's cateList directly. OnEnable takes the scene's subId as the category to open and
 * selects that row once the first page has loaded. Clicking a category moves the highlight and
 * loads that category's items. The sign category instead opens the sign scene. Clicking an item
 * runs its jump. Update refreshes the category table's anchors for the first few frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrowUpSysViewCtrl : MonoBehaviour
{
    public UIWrapTable wrapTableCate;
    public UIWrapTable wrapTableItem;
    public GameObject gObjTest;
    public UIInput inputStr;
    /// <summary>
    /// Holds the scene's subId only until the first page callback uses it as a category index and
    /// resets it to 0.
    /// </summary>
    private static int SceneSubId = 0;
    private bool HadUpdateAnchor = false;
    private int updateAnchorCount;

    private int curCateIndex = -1;
    private List<GrowUpSysCate> cateList = new List<GrowUpSysCate>();
    private List<GrowUpSysTemplate> itemList = new List<GrowUpSysTemplate>();

    void Awake()
    {
        cateList = GrowUpSysConfig.Instance.cateList;
        wrapTableCate.OnItemChange = OnItemChangeCate;
        wrapTableItem.OnItemChange = OnItemChangeItem;
    }

    void OnEnable()
    {
        SceneSubId = Singleton<SceneManager>.Instance.CurrentScene.subId;
        wrapTableCate.OnLoadFirstPageFinish = () =>
        {
            // The handler removes itself so the automatic selection runs once for each enable.
            wrapTableCate.OnLoadFirstPageFinish = null;

            if (wrapTableCate.ItemCount > 0)
            {
                // The subId is treated as a category position: SceneGrowUpSys pushing index 2
                // selects the third category. A row that has not loaded returns null and is
                // skipped.
                Transform tran = wrapTableCate.GetItemTranByIndex(SceneSubId);
                SceneSubId = 0;
                if (tran != null)
                {
                    OnCateClick(tran);
                }
            }
        };
        wrapTableCate.UpdateWrapTable(cateList.Count);
    }
    void Update()
    {
        // The counter reaches 4 on the fourth frame, so both anchors are refreshed on the first
        // four Update frames and not after.
        if (HadUpdateAnchor == false)
        {
            updateAnchorCount++;
            if (updateAnchorCount > 3)
            {
                HadUpdateAnchor = true;
            }
            wrapTableCate.transform.GetComponent<UIAnchorCamera>().Reflash();
            wrapTableCate.transform.Find("Content").GetComponent<UIAnchorCamera>().Reflash();
        }

    }
    private void OnItemChangeCate(int index, Transform tran)
    {
        GrowUpSysCate cateItem = cateList[index];
        tran.Find("Label").GetComponent<UILabel>().text = cateItem.cateTitle;
    }
    private void OnItemChangeItem(int index, Transform tran)
    {
        GrowUpSysTemplate item = itemList[index];

        TextureTemplateViewCtrl tempIcon = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        string path = Utils.GetIconPath(item.iconName);
        tempIcon.SetTextureByPath(path, true);
        tran.Find("LabelTitle").GetComponent<UILabel>().text = item.contentTitle;
        tran.Find("LabelDes").GetComponent<UILabel>().text = item.desStr;
    }
    /// <summary>
    /// Runs a jump from the typed path with jump type 2, and shows a toast when the jump returns a
    /// title.
    /// </summary>
    public void OnTestJump()
    {
        string jumpPath=inputStr.value.Trim();
        string title = string.Empty;
        UtilsEx.GlobalJumpOrBuy(jumpPath, out title, null, 2);
        if (!string.IsNullOrEmpty(title))
        {
            Toast.MakeText(title, 2, ToastMark.correct);
        }
    }

    public void OnCateClick(Transform tran)
    {
        int index = wrapTableCate.GetIndexOfItem(tran);

        #region 点击签到那行时直接跳转签到面板

        int cateId = cateList[index].cateId;
        // This is checked before the same-index test, so clicking the sign category always opens
        // the sign scene and never becomes the selected row.
        if (GrowUpSysConfig.Instance.cateIdSign != null && cateId == GrowUpSysConfig.Instance.cateIdSign.Value)
        {
            Singleton<SceneManager>.Instance.AutoPush(SceneId.NewSign, 0, false);
            return;
        }
        #endregion
        // Clicking the row that is already selected does nothing.
        if (index == curCateIndex)
        {
            return;
        }

        #region 反勾上次选中
        // Before any selection curCateIndex is -1, and the row lookup may return null, so the old
        // highlight is cleared only when a row is found.
        Transform lastTran = wrapTableCate.GetItemTranByIndex(curCateIndex);
        if (lastTran != null)
        {
            lastTran.Find("SpriteSelect").gameObject.SetActive(false);
        }
        #endregion

        tran.Find("SpriteSelect").gameObject.SetActive(true);
        // 设置当前选中分页
        curCateIndex = index;

        // 刷新右边列表
        GrowUpSysCate cateItem = cateList[index];
        // itemList points at the config's list itself, so the item rows read the shared sorted
        // data.
        itemList = GrowUpSysConfig.Instance.itemsByTypeDic[cateItem.cateId];
        wrapTableItem.UpdateWrapTable(itemList.Count);
    }

    /// <summary>
    /// Uses the clicked item's own jumpPath and jumpType, and shows a toast when the jump returns a
    /// title.
    /// </summary>
    public void OnItemClick(Transform tran)
    {
        int index = wrapTableItem.GetIndexOfItem(tran);
        GrowUpSysTemplate item = itemList[index];
        string title = string.Empty;
        UtilsEx.GlobalJumpOrBuy(item.jumpPath, out title, null, item.jumpType);
        if (!string.IsNullOrEmpty(title))
        {
            Toast.MakeText(title, 2, ToastMark.correct);
        }
    }



}
