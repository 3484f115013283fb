/*
 * Lazily creates a GameObject carrying this component, so plain classes can run coroutines on it;
 * DontDestroyOnLoad keeps it, and the coroutines it runs, across scene loads.
 */
using LitJson;
using UnityEngine;

public class BundleManagerBehaiour : MonoBehaviour
{
    private static BundleManagerBehaiour instance = null;

    public static BundleManagerBehaiour getInstance()
    {
        if (instance == null)
        {
            GameObject managerObj = new GameObject("BundleManagerBehaiour");
            instance = managerObj.AddComponent<BundleManagerBehaiour>();
            GameObject.DontDestroyOnLoad(managerObj);
        }
        return instance;
    }
}
