/*
 * Map tile that shows a map's name, stars, background, new or recommended badge and icon. Setting
 * MapId checks the id against MapConfig.Config, clears the cached MapInfo, updates each widget
 * that is assigned and starts an async icon load. The load callback drops its result if the tile
 * has been destroyed or MapId has changed since. DataInfo fetches MapInfo lazily from MapConfig.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMap : MonoBehaviour
{
    public UITexture _texMap;
    public UILabel _lblMapName;
    public UIStars _starLevel;
    public UISprite _sprLock;
    public UISprite _sprBackground;
    public UISprite _sprTip;
    public GameObject _texiao;

    private bool _isLock;
    private MapInfo _DataInfo;
    /// <summary>
    /// -999 marks "no map assigned", and DataInfo logs an error and returns null for it.
    /// </summary>
    private int _MapId = -999;
    public MapInfo DataInfo
    {
        get
        {
            if (MapId == -999)
            {
                D.LogError("未配置地图ID");
                return null;
            }

            if (_DataInfo == null)
            {
                _DataInfo = Singleton<MapConfig>.Instance.GetMap(MapId);
            }


            return _DataInfo;
        }
    }

    public int MapId
    {
        get { return _MapId; }
        set
        {
            // Setting the same id again does nothing, so the icon is not reloaded.
            if (_MapId == value)
            {
                return;
            }

            if (!MapConfig.Config.ContainsKey(value))
            {
                // Unknown ids are logged and ignored, leaving the previous id and display in
                // place.
                D.LogError("地图ID不存在");
                return;
            }

            _MapId = value;
            // Clearing the cache makes DataInfo fetch the new map's info on its next read.
            _DataInfo = null;
            MapInfo data = MapConfig.Config[_MapId];
            if (_lblMapName != null)
            {
                _lblMapName.text = data.mapName;
            }
            if (_starLevel != null)
            {
                _starLevel.Count = data.mapStar;
            }
            if (_sprBackground != null)
            {
                // New and recommended maps share the alternate background.
                if (MapConfig.IsNewMap(data) || MapConfig.IsRecommendMap(data))
                {
                    _sprBackground.spriteName = "PVPScene2_dituxuanzebg_Background_Normal2";
                }
                else
                {
                    _sprBackground.spriteName = "PVPScene2_dituxuanzebg_Background_Normal";
                }
            }
            if (_sprTip != null)
            {
                // A new map takes the badge even if it is also recommended; the effect object is
                // shown with either badge.
                if (MapConfig.IsNewMap(data))
                {
                    _sprTip.spriteName = "ShopScene_newico_Background_Normal";
                    _sprTip.gameObject.SetActive(true);
                    _texiao.gameObject.SetActive(true);
                }
                else if (MapConfig.IsRecommendMap(data))
                {
                    _sprTip.spriteName = "ShopScene_rejiaobiao_Background_Normal";
                    _sprTip.gameObject.SetActive(true);
                    _texiao.gameObject.SetActive(true);
                }
                else
                {
                    _sprTip.gameObject.SetActive(false);
                    _texiao.gameObject.SetActive(false);
                }
            }
            Singleton<ResourcesManager>.Instance.CreatBase(Utils.GetIconPath(data.mapIcon), data.mapIcon, (bg, extra) =>
            {
                // A destroyed Unity object compares equal to null, so the loaded resource is
                // released instead of applied.
                if (this == null)
                {
                    bg.OnDestory();
                    return;
                }
                int mapId = (int)extra;
                // The id passed as extra is compared with the current one, so a slow load for an
                // earlier id cannot overwrite the newer icon.
                if (mapId != _MapId)
                {
                    return;
                }
                if (_texMap != null)
                {
                    _texMap.mainTexture = bg.BaseLoadObject as Texture;
                }
            }, _MapId);
        }
    }

    private void SetIsMapLock(MapInfo info)
    {
        // Always passes unlocked with no message, so the locked branch of SetLockUI is not reached
        // from here.
        bool isLock = false;
        string message = null;
        SetLockUI(isLock, message);
    }

    void SetLockUI(bool isLock, string msg)
    {
        // Without UIToggledObjects on this object, nothing is changed.
        if (transform.GetComponent<UIToggledObjects>() == null)
        {
            return;
        }
        List<GameObject> activates = transform.GetComponent<UIToggledObjects>().activate;
        // Every toggled object is hidden, whatever the lock state.
        foreach (GameObject obj in activates)
        {
            NGUITools.SetActive(obj, false);
        }
        if (_sprLock != null)
        {
            NGUITools.SetActive(_sprLock.gameObject, isLock);
            _isLock = isLock;
            // When locked, the toggle is disabled, a click shows the message stored as the
            // listener's parameter, and the map texture is tinted dark grey.
            if (_isLock)
            {
                transform.GetComponent<UIToggle>().enabled = !isLock;
                UIEventListener ep = transform.GetComponent<UIEventListener>();
                ep.parameter = msg;
                ep.onClick = PritLockMsg;
                Color color = new Color(0.26666668f, 0.26666668f, 0.26666668f);
                _texMap.color = color;
            }      
        }
    }

    void PritLockMsg(GameObject target)
    {
        string msg = target.GetComponent<UIEventListener>().parameter as string;
        Toast.MakeText(msg, 2f, ToastMark.correct);
    }

}
