/*
 * Creates and initializes the animations config loader for a config type; only ConfigCsv is
 * handled, and any other type logs an error and returns null.
 */
using UnityEngine;

public class AnimationsInfoFactory
{
    public static AnimationsInfoBase CreateInstance(ConfigType type)
    {
        AnimationsInfoBase instance = null;
        switch (type) {
            case ConfigType.ConfigCsv: {
                instance = new AnimationsInfoCsv();
            }
            break;
            default : {
                D.LogError("do not support this configuration type");
            }
            break;
        }

        if(instance != null) {
            instance.Init();
        }

        return instance;
    }
}
