/*
 * Draws a sign-in progress slider with milestone nodes. UiProgressBarCtrlr sets the slider and day
 * label from a signed-day count. It also rebuilds its node list from one flag per day, asking a
 * template UiProgressBarNodeCtrlr to clone itself for each flagged day. Each clone shows the day
 * count and the reward icon. It also shows a quality frame when the reward is a car or car
 * fragment that has a car config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiProgressBarCtrlr : MonoBehaviour
{
    public UILabel _lblDays;

    public UISlider _sldProgressBar;

    public UISprite _sprProgressBarBg;

    public UiProgressBarNodeCtrlr _pbnCntrlr;

    public List<UiProgressBarNodeCtrlr> ListNode;

    public void SetProgressValue(int daysHasSigned)
    {
		float daysHasSignedOnUI = daysHasSigned;
		daysHasSignedOnUI = daysHasSigned % 30;
		D.Log("daysHasSigned:"+daysHasSigned+" daysHasSignedOnUI:"+daysHasSignedOnUI);
        // The slider fills as days / 30, so 15 days gives 0.5. The value taken modulo 30 goes only
        // to the log.
        float p = daysHasSigned / 30f;
        _sldProgressBar.value = p;
        _lblDays.text = string.Format(Singleton<UIText>.Instance.GetTextValue("DailySingin_Times"), daysHasSigned);
    }

    public void SetNodeProgressBar(List<DailySignItem> listSignInItem, List<int> listSpecials)
    {
        int realPos = 0;
        int nodeIndex = -1;
        // The previous nodes are destroyed immediately before the list is rebuilt, so repeated
        // calls don't stack nodes.
        for (int i = 0; ListNode != null && i < ListNode.Count; i++)
        {
            DestroyImmediate(ListNode[i].gameObject);
        }
        ListNode = new List<UiProgressBarNodeCtrlr>();
        // listSpecials holds one flag per day in order, and realPos is the 1-based day. A flag of
        // 1 adds a node at x = background width × realPos / item count, so width 600 with 30 items
        // puts day 7 at 140.
        foreach (int i in listSpecials)
        {
            realPos++;
            if (i == 1)
            {
                // nodeIndex counts only the created nodes, not the days.
                nodeIndex++;
                DailySignItem dsItem = (DailySignItem)listSignInItem[realPos - 1];
                float inWidthPos = _sprProgressBarBg.width * (float)(((float)realPos) / (float)listSignInItem.Count);
                UiProgressBarNodeCtrlr pbnC = _pbnCntrlr.createNodeByDay(nodeIndex, realPos, dsItem, transform, new Vector3(inWidthPos, 0, 0));
                ListNode.Add(pbnC);
            }
        }
    }
}

public class UiProgressBarNodeCtrlr : MonoBehaviour
{
    public UILabel _lblDays;

    public TextureTemplateViewCtrl _txtrAwardIcon;

    public int Index = -1;

    public UISprite SprRank;

    public UISprite SprGoldBorder;

    public int mainId;

    void OnDestroy()
    {
        _lblDays = null;
        _txtrAwardIcon = null;
    }

    public void ShowGoldBorder(bool isShow)
    {
        SprGoldBorder.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Called on a template node. It clones the template, fills the clone and returns the clone's
    /// controller. The clone is kept across scene loads and parented under parent at local position
    /// v3 with unit scale.
    /// </summary>
    public UiProgressBarNodeCtrlr createNodeByDay(int index, int day, DailySignItem dsItem, Transform parent, Vector3 v3)
    {
        Index = index + DailySignBuff.INDEX_CLICK_OFFSET;
        GameObject newNode = Instantiate(gameObject);
        DontDestroyOnLoad(newNode);
        newNode.SetActive(true);
        UiProgressBarNodeCtrlr pbnCntrlr = newNode.GetComponent<UiProgressBarNodeCtrlr>();
        pbnCntrlr._lblDays.text = string.Format(Singleton<UIText>.Instance.GetTextValue("DailySingin_Times"), day);
        pbnCntrlr.mainId = dsItem.itemId;
        pbnCntrlr._txtrAwardIcon.SetTextureById(dsItem.itemId, true);
        MallItemVo itemCfg = ShopDataManager.GetInstance().GetItemInfoByTemplateId(dsItem.itemId);
        CarLevelClass itemClass = itemCfg.Template_itemClass;
        D.Log("itemClass = " + itemClass);
        // A rank frame is considered for items of main type 1 and for Prop/Frag fragments, both
        // only with a positive item class.
        if ((itemCfg.Template_mainItemType == 1 && itemClass > 0)
            || (itemCfg.Template_mainItemType == (int)SubinventoryMainType.Prop
                && itemCfg.Template_subItemType == (int)SubinventoryChildType.Frag
                && itemClass > 0))
        {
            pbnCntrlr.SprRank.gameObject.SetActive(false);
            int _itemId = dsItem.itemId;
            if (itemCfg.Template_mainItemType == (int)SubinventoryMainType.Prop
                && itemCfg.Template_subItemType == (int)SubinventoryChildType.Frag)
            {
                // For a fragment, the car id comes from Template_Value.
                _itemId = itemCfg.Template_Value;                
            }
            // The frame is shown only when a car config exists for that id, and its sprite name
            // embeds the car's quality.
            if (CarItemConfig.GetInstance().GetCarConfigInfoByCarId(_itemId) != null)
            {
                pbnCntrlr.SprRank.gameObject.SetActive(true);
                string srankstr = string.Format("Common_{0}ico_Background_Normal",
                    CarItemConfig.GetInstance().GetCarConfigInfoByCarId(_itemId).m_carQuality);
                D.Log("rank=" + srankstr);
                pbnCntrlr.SprRank.spriteName = srankstr;                
            }
        }
        else
        {
            pbnCntrlr.SprRank.gameObject.SetActive(false);
        }
        Transform trNewNode = newNode.transform;
        trNewNode.parent = parent;
        trNewNode.localPosition = v3;
        trNewNode.localScale = Vector3.one;
        return pbnCntrlr;
    }
}
