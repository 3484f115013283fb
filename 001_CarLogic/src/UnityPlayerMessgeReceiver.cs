using System;
using UnityEngine;

/// <summary>
/// The object the native plug-ins send their messages to; one is made on first use and kept
/// across scenes.
/// </summary>
public class UnityPlayerMessgeReceiver : MonoBehaviour
{
    private static UnityPlayerMessgeReceiver _instance;

    public Action<string> OnTakePhotoFinish;

    public static UnityPlayerMessgeReceiver Create()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("UnityPlayerMessgeReceiver");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<UnityPlayerMessgeReceiver>();
        }
        return _instance;
    }

    /// <summary>
    /// Native message: the photo taken or chosen was saved at filePath.
    /// </summary>
    public void TakePhotoFinish(string filePath)
    {
        if (OnTakePhotoFinish != null)
        {
            OnTakePhotoFinish(filePath);
        }
    }

    /// <summary>
    /// Native message of the OSS plug-in: "event|code", the event as AliyunSupport keyed it.
    /// </summary>
    public void AliyunEvent(string msg)
    {
        int i = msg.LastIndexOf('|');
        AliyunSupport.HandleAliYunEvent(msg.Substring(0, i), (AliYunRepCode)int.Parse(msg.Substring(i + 1)));
    }
}
