/*
 * Loads the scene and map background-music name lists from the "SceneBGM" and "MapBGM" table rows,
 * keeping only names whose asset bundle exists. Tracks are then picked by index, or at random
 * without repeating the last pick. All state is static, and Init resets it, so Init must run
 * before the getters.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[TableFile(PK = "id")]
class GameBgmInfo : DUniqueInfo
{
    /// <summary>
    /// The column is split on ';' into the list of track names.
    /// </summary>
    [TableColumn(Name = "names", Sp = ";")]
    public List<string> Names;
}

/// <summary>
/// 游戏音乐配置
/// </summary>
public class GameBgmsConfig
{
    public static void Init()
    {
        _sceneBGM.Clear();
        _mapBGM.Clear();
        _curSceneBgmIndex = -1;
        _curMapBgmIndex = -1;

        GameBgmInfo sceneBGMInfo = TableReader.GetInfo<GameBgmInfo>("SceneBGM");
        List<string> myNames = sceneBGMInfo == null ? null : sceneBGMInfo.Names;
        // The same template is used for both lists, so map tracks are also looked up under the
        // SceneBGM folder.
        string urlTemplate = "Audio/SceneBGM/{0}.assetbundle";
        if (myNames != null) {
            foreach (string bgmName in myNames) {
                // Names whose bundle is not found are dropped from the list.
                if (DownloadAssetUtil.HasAssetsBundle(string.Format(urlTemplate, bgmName), true, false)) {
                    _sceneBGM.Add(bgmName);
                }
            }
        }

        GameBgmInfo mapBGMInfo = TableReader.GetInfo<GameBgmInfo>("MapBGM");
        List<string> mapNames = mapBGMInfo == null ? null : mapBGMInfo.Names;
        if (mapNames != null) {
            foreach (string bgmName in mapNames) {
                if (DownloadAssetUtil.HasAssetsBundle(string.Format(urlTemplate, bgmName), true, false)) {
                    _mapBGM.Add(bgmName);
                }
            }
        }
    }

     /// <summary>
    /// 获取车库指定的音乐名
    /// </summary>
    public static string GetSceneBGM(int index)
    {
        string curBgm = string.Empty;
        // The index wraps, so 5 with 3 names gives 2; a negative index, or an empty list, gives an
        // empty string.
        if (_sceneBGM != null && _sceneBGM.Count > 0 && index >=0) {
            curBgm = _sceneBGM[index % _sceneBGM.Count];
        }
        return curBgm;
    }

    /// <summary>
    /// 随机获取车库音乐名
    /// </summary>
    public static string GetRandomSceneBGM()
    {
        if (_sceneBGM == null || _sceneBGM.Count <= 0) {
            return string.Empty;
        }

        // The integer Random.Range gives 0 to Count-1. If the roll repeats the last pick, it moves
        // one step on; e.g. with 3 names, a last pick of 2 and a roll of 2, the result is 0. With
        // a single name, the same track always comes back.
        int index = Random.Range(0, _sceneBGM.Count) % _sceneBGM.Count;
        if (index == _curSceneBgmIndex) {
            index = (index + 1) % _sceneBGM.Count;
        }
        _curSceneBgmIndex = index;
        return _sceneBGM[index];
    }

    /// <summary>
    /// 随机获取地图音乐名
    /// </summary>
    public static string GetRandomMapBGM()
    {
        if (_mapBGM == null || _mapBGM.Count <= 0) {
            return string.Empty;
        }

        int index = Random.Range(0, _mapBGM.Count) % _mapBGM.Count;

        if (index == _curMapBgmIndex) {
            index = (index + 1) % _mapBGM.Count;
        }
        _curMapBgmIndex = index;
        return _mapBGM[index];
    }

    private static List<string> _sceneBGM = new List<string>();
    private static List<string> _mapBGM = new List<string>();
    /// <summary>
    /// Starting at -1 means the first pick is never shifted.
    /// </summary>
    private static int _curSceneBgmIndex = -1;
    private static int _curMapBgmIndex = -1;
    
    

}
