/*
 * Grows ItemGrid by cloning its first child until there is a child for each info, then fills and
 * shows the first infos.Count children and hides the rest. Children are never destroyed, so a
 * shorter list reuses the extra ones hidden. ItemGrid needs at least one child to serve as the
 * template.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward items of one seven-day mission row, one ItemViewCtrl per item in ItemGrid.
/// </summary>
public class SevenDayActivitiesEachDayItemViewCtrl : MonoBehaviour
{
    public UIGrid ItemGrid;

    public void Init(List<SevenDayActivitiesViewModel.EachDayItemViewInfo> infos)
    {
        Transform template = ItemGrid.transform.GetChild(0);
        // Only missing rows are added: 2 children and 5 infos add 3.
        for (int i = ItemGrid.transform.childCount; i < infos.Count; i++)
        {
            NGUITools.AddChild(ItemGrid.gameObject, template.gameObject);
        }
        for (int i = 0; i < ItemGrid.transform.childCount; i++)
        {
            GameObject item = ItemGrid.transform.GetChild(i).gameObject;
            item.SetActive(i < infos.Count);
            if (i < infos.Count)
            {
                item.GetComponent<ItemViewCtrl>().UpdateAllUI(infos[i].id, infos[i].num, infos[i].time);
            }
        }
        ItemGrid.Reposition();
    }
}
