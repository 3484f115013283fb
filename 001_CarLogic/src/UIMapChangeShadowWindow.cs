/*
 * Reuses the challenge window but sorts maps with CompareMap, skipping new and recommended
 * priority; its empty row and click overrides mean it never sends a map choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMapChangeShadowWindow : UIMapChangeChallengeWindow
{
    public const string c_FormatAiFileCount = "{0}/{1}";

    protected override List<MapInfo> GetMaps(MapLevel mapLevel)
    {
        var result = MapConfig.GetMap(mapLevel, true);//取出指定的等级地图
        result.Sort(UIMapChangeWindow.CompareMap);
        return result;
    }


    protected override void OnItemChange(int index, Transform target)
    {

    }

    protected override void OnTemplateClick(GameObject target)
    {
    }
}
