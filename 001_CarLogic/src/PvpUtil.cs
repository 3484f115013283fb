using System;
using UnityEngine;

/// <summary>
/// PVP lobby helpers.
/// </summary>
public static class PvpUtil
{
    /// <summary>
    /// True while the PVP room view is shown.
    /// </summary>
    public static bool IsInPvpRoom()
    {
        GameObject room = PvpUiManager.Instance.pvpGameRoomPrefab;
        return room != null && room.activeInHierarchy;
    }

    /// <summary>
    /// Number of the room type icon: single speed 1, single item 2, team speed 3, team item 4.
    /// </summary>
    public static int GetCodeIconRoomType(GameMode gameMode, RoomMode roomMode)
    {
        return (roomMode == RoomMode.TeamFreendom ? 2 : 0) + (gameMode == GameMode.Item ? 2 : 1);
    }

    /// <summary>
    /// Loads the map's icon and hands it over with the map's stars and name; nothing for an
    /// unknown map.
    /// </summary>
    public static void LoadMapIcon(int mapId, Action<Texture, int, string> onLoad)
    {
        MapInfo map = Singleton<MapConfig>.Instance.GetMap(mapId);
        if (map == null)
        {
            return;
        }
        Singleton<ResourcesManager>.Instance.CreatBase(Utils.GetIconPath(map.mapIcon), map.mapIcon, delegate(BaseGenerate bg, object extra)
        {
            onLoad(bg.BaseLoadObject as Texture, map.mapStar, map.mapName);
        }, mapId, true, false, false, false, false);
    }
}
