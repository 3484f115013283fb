/*
 * Keeps a pool of UIItem copies under a UITable in step with a list. BuildItems clones the hidden
 * template until the pool holds the needed count, or destroys the extras. Each Set overload then
 * fills one item per entry and asks the table to reposition. The string overload feeds
 * semicolon-separated entries to UIItem.Reward. The ItemNetVo overload unpacks id, count and days
 * into arrays for the array overload, which sets id, count, optional time and icon on each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UITable))]
public class UIItemList : MonoBehaviour
{
    public List<UIItem> items = new List<UIItem>();
    public UIItem template = null;
    private UITable table = null;

    #region mono
    private void Awake()
    {
        table = GetComponent<UITable>();
        // Hidden items, the inactive template among them, take no space in the layout.
        table.hideInactive = true;
    }
    #endregion

    private void BuildItems(int count)
    {
        NGUITools.SetActive(template.gameObject, false);
        if (count > items.Count)
        {
            for (int i = items.Count; i < count; i++)
            {
                UIItem item = Instantiate(template) as UIItem;
                item.transform.parent = table.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.transform.localEulerAngles = Vector3.zero;
                NGUITools.SetActive(item.gameObject, true);
                items.Add(item);
            }
        }
        else
        {
            for (int i = count; i < items.Count; i++)
            {
                DestroyImmediate(items[i].gameObject);
            }
            // The extra items are destroyed first, then dropped from the list so indices stay
            // aligned with the entries.
            items.RemoveRange(count, items.Count - count);
        }
    }

    public void Set(string rewards)
    {
        // "1001:3;1002:1" builds two items. A trailing ';' adds an empty entry, which Reward
        // rejects, so that item keeps its old content.
        string[] strAry = rewards.Split(';');
        BuildItems(strAry.Length);
        for (int i = 0, imax = strAry.Length; i < imax; i++)
        {
            string itemStr = strAry[i];
            items[i].Reward = itemStr;
        }
        table.repositionNow = true;
    }

    public void Set(ItemNetVo[] list)
    {
        int len = list.Length;
        int[] ids = new int[len];
        int[] counts = new int[len];
        int[] times = new int[len];
        for (int i = 0; i < len; i++)
        {
            ids[i] = list[i].id;
            counts[i] = list[i].count;
            times[i] = list[i].days;
        }
        // Times are passed on, so the day counts from the network data are shown.
        Set(ids, counts, null, times);
    }
    /// <summary>
    /// 显示物品列表
    /// </summary>
    public void Set(int[] ids, int[] counts, Texture[] buffers = null, int[] time = null)
    {
        // Only a warning; the pool is rebuilt to the new length anyway.
        if (items.Count != ids.Length)
        {
            D.LogWarning("物品列表长度与预制件长度不一致");
        }
        if (template == null)
        {
            D.LogWarning("物品模版为空");
        }

        if (table == null)
        {
            table = GetComponent<UITable>();
            table.hideInactive = true;
        }
        BuildItems(ids.Length);
        // counts, and any time or buffers array given, must be at least as long as ids.
        for (int i = 0; i < items.Count; i++)
        {
            UIItem cur = items[i];
            cur.TemplateId = ids[i];
            cur.TemplateCount = counts[i];
            // A time of 0 is skipped, leaving that item's time label as it was.
            if (time != null && time[i] != 0)
            {
                cur.TemplateTime = time[i];
            }
            if (buffers != null && buffers[i] != null)
            {
                cur.TemplateIcon = buffers[i];
            }
            else
            {
                cur.TemplateIcon = null;
            }
        }
        table.repositionNow = true;
    }
}
