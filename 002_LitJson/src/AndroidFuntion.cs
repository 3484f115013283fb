/*
 * Bridges to a Java class on Android. Instance creates the AndroidJavaClass on first use and
 * caches it, and each method calls the static Java method of the same name, returning its string
 * result where there is one.
 */
using UnityEngine;

public static class AndroidFuntion
{
    private static AndroidJavaClass AJClass = null;

    public static AndroidJavaClass Instance
    {
        get
        {
            // Created only on first access; every later call reuses the cached handle.
            if (AJClass == null)
            {
                AJClass = new AndroidJavaClass("com.welveren.androidFun.AndroidFuntion");
            }
            return AJClass;
        }
    }

    public static string getSystemLanguage()
    {
        return Instance.CallStatic<string>("getSystemLanguage");
    }

    public static string getAndroidSystemVersion()
    {
        return Instance.CallStatic<string>("getAndroidSystemVersion");
    }

    public static string getHavePermission(string sPermission)
    {
        return Instance.CallStatic<string>("getHavePermission", sPermission);
    }

    /// <summary>
    /// Returns nothing itself; the GameObject name, callback name and permission string are all
    /// handed to the Java side.
    /// </summary>
    public static void getPermission(string gameObjectName, string callbackName, string sPermission)
    {
        Instance.CallStatic("getPermission", gameObjectName, callbackName, sPermission);
    }

    public static string getDeviceId()
    {
        return Instance.CallStatic<string>("getDeviceId");
    }
}
