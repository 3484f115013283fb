/*
 * Wraps the OSS storage SDK in a lazily created single instance. The first read of Instance copies
 * the app key, app id, endpoint and bucket from GameSetting into AliyunSupport, builds the SDK
 * init JSON, initialises the SDK, creates the bucket and creates the Unity message receiver.
 * Download, Upload and DeleteDir pass their arguments straight to AliyunSupport and report
 * completion through the given callback with an AliYunRepCode. GameSetting must therefore hold its
 * values before Instance is first read.
 */
using System;

/// <summary>
/// 阿里云oss工具类,
/// </summary>
public class AliyunUtil
{
    private static AliyunUtil _instance;
    private AliyunUtil()
    {
        // The keys, address and bucket come from the Settings file.
        AliyunSupport.AppKey = GameSetting.Instance.AliyunAppKey;
        AliyunSupport.AppId = GameSetting.Instance.AliyunAppId;
        AliyunSupport.EndPoint = GameSetting.Instance.AliyunEndPoint;
        AliyunSupport.Bucket = GameSetting.Instance.AliyunBucket;
        // The JSON nests AppKey and AppId under SDKInitConfig and endPoint under SDKOtherConfig,
        // and it is passed to InitSDK as one string.
        string initConfigJsonStr = "{\"SDKInitConfig\":{\"AppKey\":\"" + AliyunSupport.AppKey +
                                          "\",\"AppId\":\"" + AliyunSupport.AppId + "\"}," +
                           "\"SDKOtherConfig\":{\"endPoint\":\"" + AliyunSupport.EndPoint + "\"}}";
        AliyunSupport.InitSDK(initConfigJsonStr);
        // 创建bucket
        AliyunSupport.CreateBucket(AliyunSupport.Bucket);
        UnityPlayerMessgeReceiver.Create();
    }

    public static AliyunUtil Instance
    {
        get
        {
            // Only the first read constructs the object and runs the SDK setup; later reads return
            // the stored instance unchanged.
            if (_instance == null)
            {
                _instance = new AliyunUtil();
                return _instance;
            }
            return _instance;
        }
    }

    /// <summary>
    /// 从oss下载文件
    /// </summary>
    /// <param name="rootDir">oss平面化目录</param>
    /// <param name="objKey"> oss上这个文件的相对平面化根目录绝对目录(对象名)</param>
    /// <param name="filePathSave">下载的文件存放地</param>
    public void Download(string rootDir, string objKey, string filePathSave,Action<AliYunRepCode> onDownloadFinish)
    {
        AliyunSupport.Download(rootDir, objKey, filePathSave, onDownloadFinish);
    }
    /// <summary>
    /// 将文件上传到阿里云oss
    /// </summary>
    /// <param name="rootDir">oss平面化目录</param>
    /// <param name="objKey">上传后文件的Key（这个文件的相对平面化根目录绝对目录）</param>
    /// <param name="filePath">上传的文件路径</param>
    public void Upload(string rootDir, string objKey, string filePath, Action<AliYunRepCode> onUploadFinish)
    {
        AliyunSupport.Upload(rootDir, objKey, filePath, onUploadFinish);
    }
    /// <summary>
    /// 删除文件夹
    /// </summary>
    /// <param name="rootDir">oss平面化目录</param>
    /// <param name="nameDir">当前目录的文件夹的名称（目录名称）</param>
    /// <param name="objKeyNotDelete">不删除的文件绝对目录</param>
    /// <param name="onDeleteDirFinish"></param>
    public void DeleteDir(string rootDir, string nameDir, string objKeyNotDelete, Action<AliYunRepCode> onDeleteDirFinish)
    {
        AliyunSupport.DeleteDir(rootDir, nameDir, objKeyNotDelete, onDeleteDirFinish);
    }
}
