/*
 * Shows one map's picture, star count and name in the race lobby, and swaps in VIP background
 * sprites when the player's VIP level grants them. Setting MapId schedules a refresh half a second
 * later, restarting the wait on each set, while -100 refreshes at once.
 */
using UnityEngine;

/// <summary>
/// 竞速大厅 地图展示
/// </summary>
public class UIPvpMappathView : MonoBehaviour
{
    //地图星级
    public UIStars stars;
    //地图名称标签
    public UILabel lblMapName;
    //地图显示的贴图
    public UITexture textureMap;
    public UISprite spriteBackGround;
    public UISprite spriteBgTop;
    public UISprite spriteBottom;
    private int mapId = -100;

    [HideInInspector]
    public int MapId{
        set
        {
            D.Log("显示地图ID：" + value);
            mapId = value;
            if (mapId == -100)
            {
                OnMapIdChange();
            }
            else {
                // Example: setting MapId to 3 and then 5 within 0.5 seconds cancels the first
                // wait, so only map 5 loads; Invoke finds the method by its name string.
                CancelInvoke("OnMapIdChange");
                Invoke("OnMapIdChange" ,0.5f);
            }
        } 
    }

    private void OnMapIdChange()
    {
        LoadMap(mapId);
        setVipBg();
    }

    private void LoadMap(int mapId)
    {
        MapInfo info = Singleton<MapConfig>.Instance.GetMap(mapId);
        if (info != null)
        {
            // Texture, stars and name are all written in the load callback, so they change
            // together once the icon arrives.
            Singleton<ResourcesManager>.Instance.CreatBase(Utils.GetIconPath(info.mapIcon),info.mapIcon, (bg,extra)=>{
                textureMap.mainTexture = bg.BaseLoadObject as Texture;
                stars.Count = info.mapStar;
                lblMapName.text = info.mapName;
            } ,mapId, true, false, false, false, false);
        }
        else
        {
            D.LogError("没有找到地图ID=" + mapId);
        }
    }

    private void setVipBg()
    {
        int vipLv = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
        // VIP level 0 leaves the sprites untouched; other levels change them only when the
        // Vip_BgRoom value is positive.
        if (vipLv == 0) return;
        Singleton<VipSuperPowerConfig>.Instance.GetValue<int>(vipLv, SuperPowerTypes.Vip_BgRoom, (int bgRoomFlag) =>
        {
            if (bgRoomFlag > 0)
            {
                spriteBackGround.spriteName = "Common2_VIPchangxingvkuangbg_Background_Normal2";
                spriteBgTop.atlas = spriteBackGround.atlas;
                spriteBgTop.spriteName = "Common2_VIPbiaotizidi_Background_Normal";
                spriteBottom.spriteName = "Common2_VIPchangxingvkuangbg_Background_Normal1";
            }
        });
    }
}
