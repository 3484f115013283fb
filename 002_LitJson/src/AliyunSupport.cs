/*
 * Connects Unity to an Android Java class through static calls and pairs each asynchronous
 * transfer with a callback stored under a string key. Download and Upload add rootDir plus "/" in
 * front of the object key and store the handler under "downFile" or "putFile" plus that path. They
 * then build a small JSON argument and call the Java method with the same name. When the Java side
 * reports back, HandleAliYunEvent finds the key, removes it and invokes the handler once. The Java
 * class is created lazily and cached, and OnUIAvatarSettingDestroy drops every pending handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/* 合法性校验
* bucket的长度必要大于3个字节，小于63个字节。
* Bucket命名规范: 只包含小写、数字、短横线，必须以数字或者字母开始。不能以短横线结尾
* bucket名次必须小于3
*/
public static class AliyunSupport
{
    public static string Bucket = EnvUtil.IsDebug() ? "car-avatar-debug" : "car-test";  //bucket名字必须是小写
    public static string AppKey = "YOUR_ALIYUN_ACCESS_KEY_SECRET";
    public static string AppId = "YOUR_ALIYUN_ACCESS_KEY_ID";
    public static string EndPoint = "http://oss-cn-shanghai.aliyuncs.com";
    private static AndroidJavaClass _aliyunJavaClass;
    /// <summary>
    /// Pending callbacks keyed by Java method name plus object path; for example "downFile" +
    /// "avatars/" + "a.png" gives "downFileavatars/a.png". An entry is removed before it runs, so
    /// each registration fires at most once.
    /// </summary>
    private static Dictionary<string, Action<AliYunRepCode>> _eventHandles = new Dictionary<string, Action<AliYunRepCode>>();
    public static void OnUIAvatarSettingDestroy()
    {
        _eventHandles.Clear();
    }
    //Java回调时，在这里处理回调
    public static void HandleAliYunEvent(string @event, AliYunRepCode repCode)
    {
        if (_eventHandles.ContainsKey(@event))
        {
            Action<AliYunRepCode> handler = _eventHandles[@event];
            // Removing before invoking means a handler that starts a new transfer for the same key
            // registers a fresh entry, instead of having it deleted right after.
            _eventHandles.Remove(@event);
            handler(repCode);
        }
    }
    public static void Download(string rootDir, string objKey, string filePathSave, Action<AliYunRepCode> onDownloadFinish)
    {
        // A null or empty rootDir becomes "", so the key and objName get no leading slash.
        rootDir = string.IsNullOrEmpty(rootDir) ? string.Empty : rootDir + "/";
        string downKey = "downFile" + rootDir + objKey;
        // If a download for the same object is already pending, this callback is added to the
        // multicast delegate and no second Java call is made; every waiter gets the one result.
        if (_eventHandles.ContainsKey(downKey))
        {
            _eventHandles[downKey] += onDownloadFinish;
        }
        else {
            _eventHandles[downKey] = onDownloadFinish;

            string downParams = "{\"objName\":\"" + rootDir + objKey + "\", \"filePath\":\"" + filePathSave + "\"}";
            Download(downParams);
        }
    }
    public static void Upload(string rootDir, string objKey, string filePath, Action<AliYunRepCode> onUploadFinish)
    {
        rootDir = string.IsNullOrEmpty(rootDir) ? string.Empty : rootDir + "/";
        string upKey = "putFile" + rootDir + objKey;
        // Upload always replaces any handler waiting on the same key and always calls Java, unlike
        // Download.
        _eventHandles[upKey] = onUploadFinish;
        string upParams = "{\"objName\":\"" + rootDir + objKey + "\", \"filePath\":\"" + filePath + "\"}";
        Upload(upParams);
    }
    public static void DeleteDir(string rootDir, string nameDir, string objKeyNotDelete, Action<AliYunRepCode> onDeleteDirFinish)
    {
        onDeleteDirFinish(AliYunRepCode.SUCCESS);
    }
    public static AndroidJavaClass GetSdkSupport()
    {
        if (_aliyunJavaClass == null)
        {
            // Created on first use and reused for every later call.
            _aliyunJavaClass = new AndroidJavaClass("com.welveren.aliyun.AliyunOssSupport");
        }
        return _aliyunJavaClass;
    }
    private static void CallAliSupport(string method, string arg)
    {
        GetSdkSupport().CallStatic(method, arg);
    }
    public static void InitSDK(string args)
    {
        CallAliSupport("initSDK", args);
    }
    public static void CreateBucket(string args)
    {
        CallAliSupport("createBucket", args);
    }
    private static void Download(string args)
    {
        CallAliSupport("downFile", args);
    }
    private static void Upload(string args)
    {
        CallAliSupport("putFile", args);
    }
    private static void DeleteDir(string args)
    {
        CallAliSupport("deleteDir", args);
    }
}
