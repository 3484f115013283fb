using UnityEngine;

/// <summary>
/// 异步管理: a persistent object that runs the download coroutines.
/// </summary>
public class AsyncManager : MonoBehaviour
{
    private static AsyncManager instance;

    public static AsyncManager Instance
    {
        get
        {
            if (instance == null)
                Init();
            return instance;
        }
    }

    public static void Init()
    {
        if (instance != null)
            return;
        var go = new GameObject("AsyncManager");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<AsyncManager>();
    }
}
