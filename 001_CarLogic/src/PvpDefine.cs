/*
 * Static helpers for PvP screens. One maps a driver level to a licence background sprite name, and
 * the other turns the player's opened driver level into a map id code.
 */
using UnityEngine;
public class PvpDefine
{
    public static readonly string[] SPRITE_NAME_LICENSE = new string[]{ "Common_Dico_Background_Normal", "Common_Cico_Background_Normal", "Common_Bico_Background_Normal", "Common_Aico_Background_Normal", "Common_Sico_Background_Normal" };

    public static string GetSpriteNameLicense(DriverLevelType driverLevel)
    {
        int idx = -1;
        if (driverLevel == DriverLevelType.ULTIMATE_1)
        {
            idx = (int)DriverLevelType.DICO;
        }
        else
        {
            idx = (int)driverLevel;
        }
        // The index is the level's offset from DICO, so DICO takes the first name. ULTIMATE_1 is
        // first mapped to DICO and so reuses that name.
        return SPRITE_NAME_LICENSE[idx - (int)DriverLevelType.DICO];
    }
    public static int GetRandomMapId()
    {
        // Levels above SICO match no branch and keep this default of 1.
        int nRet = 1;
        DriverLevelType driverLevel = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel;
        if (driverLevel < DriverLevelType.BICO)
        {
            nRet = -2;
        }
        else if (driverLevel < DriverLevelType.AICO)
        {
            nRet = -1;
        }
        else if (driverLevel < DriverLevelType.SICO)
        {
            nRet = 0;
        }
        else if (driverLevel <= DriverLevelType.SICO)
        {
            nRet = -3;
        }
        D.Log("nRet == " + nRet);
        return nRet;
    }
}
