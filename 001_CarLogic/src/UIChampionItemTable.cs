/*
 * Lays out a horizontal row of reward slots, each showing an icon and an amount. Awake makes the
 * uiTemplate object the first slot. AppendItem clones it as needed, writes ids and amounts, hides
 * surplus slots and asks the resource manager to load every icon, passing each slot as the load's
 * extra data. The icon callback fills its slot and keeps the loaded resource so that OnDestroy can
 * release it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIChampionItemTable : MonoBehaviour
{
    /// <summary>
    /// Per-slot state: the slot object plus the id and amount last written, which start at -99 and
    /// -1 until AppendItem writes them.
    /// </summary>
    private class Item
    {
        public GameObject obj;
        public int id = -99;
        public int amount = -1;
    }
    public GameObject uiTemplate;
    private UIGrid grid;
    /// <summary>
    /// Loaded icon resources, collected by the load callback and released in OnDestroy.
    /// </summary>
    private List<BaseGenerate> bgList = new List<BaseGenerate>();

    private List<Item> items = new List<Item>();
    void Awake()
    {

        grid = gameObject.GetComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Horizontal;
        grid.Reposition();

        Item item = new Item();
        item.obj = uiTemplate;
        item.obj.transform.parent = transform;
        item.obj.transform.localScale = Vector3.one;
        item.obj.transform.localPosition = Vector3.zero;

        items.Add(item);
        if (uiTemplate != null)
        {
            uiTemplate.SetActive(true);
        }
    }

    public void OnDestroy()
    {
        if (bgList != null)
        {
            for (int i = 0; i < bgList.Count; ++i)
            {
                if (bgList[i] != null)
                {
                    bgList[i].OnDestory();
                }
                bgList[i] = null;
            }

            bgList.Clear();
        }
    }

    public void AppendItem(int[] templateIds, int[] counts, int[] days)
    {
        if (templateIds == null || counts == null || templateIds.Length <= 0)
            return;

        // Slots are only ever added. Three ids with one existing slot clone two more; a later call
        // with two ids keeps all three slots and hides the third.
        if (templateIds.Length > items.Count)
        {
            int diffCount = templateIds.Length - items.Count;
            while (diffCount-- > 0)
            {
                Item item = new Item();
                item.obj = GameObject.Instantiate(uiTemplate) as GameObject;
                item.obj.transform.parent = transform;
                item.obj.transform.localScale = Vector3.one;
                item.obj.transform.localPosition = Vector3.zero;
                items.Add(item);
            }
        }
        int index = 0;
        for (; index < templateIds.Length; ++index)
        {
            items[index].amount = counts[index];
            items[index].id = templateIds[index];
            items[index].obj.SetActive(true);
        }
        for (; index < items.Count; ++index)
        {
            //超出的项隐藏起来
            items[index].obj.SetActive(false);
        }
        LoadParams[] paramList = new LoadParams[templateIds.Length];

        for (int i = 0; i < paramList.Length; i++)
        {
            // Each slot travels as the load's extra value and comes back in the callback, which is
            // how the callback knows which slot to fill.
            paramList[i] = ResourcesManager.BuildLoadParma(templateIds[i], items[i]);
        }


        Singleton<ResourcesManager>.Instance.LoadIcons(paramList, (bg, extra, finished) =>
        {

            bgList.Add(bg);
            Item item = extra as Item;

            UILabel label = item.obj.transform.Find("Reward_Amount").GetComponent<UILabel>();
            UITexture icon = item.obj.transform.Find("Reward_Icon").GetComponent<UITexture>();

            label.text = item.amount.ToString();
            icon.mainTexture = bg.BaseLoadObject as Texture;
            // The grid is repositioned once, when the load reports it has finished.
            if (finished)
            {
                grid.Reposition();
            }
        });
    }


}
