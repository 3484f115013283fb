/*
 * Calls the instance SettingLightMap when enabled, and again on every frame in which
 * LightmapSettings.lightmaps is null or empty.
 */
using UnityEngine;

public class LightMapSetting : MonoBehaviour
{
    public Texture2D[] m_Lightmaps;
    LightmapData[] m_Data;
    public bool m_RunOnce = true;
    void OnEnable()
    {
        SettingLightMap();
    }
    void Update()
    {
        if (LightmapSettings.lightmaps == null || LightmapSettings.lightmaps.Length == 0)
        {
            SettingLightMap();
        }
    }

    public  void SettingLightMap()
    {
    }

    public static void SettingLightMap(Texture2D[] lightMaps)
    {
    }
}
