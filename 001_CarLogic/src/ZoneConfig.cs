/*
 * Fetches the zone's server-list response and builds the URLs the client needs before login.
 * RequestServerList requests ServerListUrl, whose host and zone come from HostUrl and ZoneId. On
 * success, ParseJson keeps the raw JSON in jsonRoot and copies the fields under "data" into
 * properties. GetLoginServerList and GetLoginJsonData read that same jsonRoot later, so they
 * depend on a prior parse. An optional semicolon-separated file under persistentDataPath, read by
 * GetExtraZoneListString, overrides host, zone, channel and ambush URL when present. ConfigUrl
 * switches between the main, second and third config addresses as NextUrl advances slave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CarRaceGlobal;
using LitJson;
using UnityEngine;

using Action = System.Action;

public class ZoneConfig
{
    /// <summary>
    /// Fallback host used in the editor, when the debug IPD choice is set, or when the ZoneList
    /// table has no HostUrl for the current language.
    /// </summary>
    public string DEFAULT_ENTRY_URL = "http://203.0.113.10:30000";


    public string DEFAULT_AmbushUrl_URL = string.Empty;

    private bool isShowNewVersionUI;
    JsonData jsonRoot;
    
    /// <summary>
    /// NextUrl cycles this through 0, 1 and 2, and ConfigUrl maps 2 to configThird.
    /// </summary>
    int slave; // 0 - 表示主站, 1 - 表示备份站

    public JsonData rootNewVersion { get; private set; }
    public List<string> urlsNewVersion { get; private set; }

    private string configMain;
    private string configSlave;
    private string configThird;

    public bool IsVersionPassed = false;
    public bool IsNewResRule;


    /// <summary>
    /// Refilled by ParseJson from data.ads, one AdvertVo per array entry. Being readonly keeps the
    /// list instance fixed while its contents change.
    /// </summary>
    public readonly List<AdvertVo> ImageUrls = new List<AdvertVo>();

    
    public string rtMsg = string.Empty;
    public int rtCode = -1;
    public string urlNewVersion { get; private set; }

    public string UpdateText { get; private set; }

    public string NoticeText { get; private set; }

    public string XmlUrl { get; private set; }

    public string ResUrl { get; private set; }


    // 主从切换
    public string ConfigUrl
    {
        // An empty second or third address is logged and falls back to configMain, so the result
        // is empty only when configMain itself is null or empty.
        get
        {
            string url;
            switch (slave)
            {
                case 0:
                    url = configMain;
                    break;
                case 1:
                    url = configSlave;
                    if (string.IsNullOrEmpty(url))
                    {
                        D.LogError("[配置表]服务器没有配置二号CDN地址!(Slave)");
                    }
                    break;
                case 2:
                    url = configThird;
                    if (string.IsNullOrEmpty(url))
                    {
                        D.LogWarning("[配置表]服务器没有配置三号CDN地址!(Third)");
                    }
                    break;
                default:
                    url = configMain;
                    break;
            }

            if (string.IsNullOrEmpty(url))
            {
                url = configMain;
            }
            return url;
        }
    }

    public int ConfigSize { get; private set; }

    /// <summary>
    /// 配置表MD5校验码, 服务器返回
    /// </summary>
    public string ConfigMd5 { get; private set; }

    public string ConfigVersion { get; private set; }

    public string UpdateUrl { get; private set; }

    public string SdkOrderUrl { get; private set; }

    public string SdkVerifyUrl { get; private set; }

    public string ResMd5 { get; private set; }

    public string PackUrl { get; private set; }

    /// <summary>
    /// 公告的分页数量
    /// </summary>
    public string countPerPage { get; private set; }

    public string name { get; private set; }

    public string IapReceiptUrl
    {
        get
        {
            return Singleton<ServerListConfig>.Instance.GetCurrentServerVo().IapReceiptUrl;
        }
    }

    public string ExceptionLog { get; private set; }

    public string OrderUrl
    {
        get { return Singleton<ServerListConfig>.Instance.GetCurrentServerVo().OrderUrl; }
    }

    public string ShadowUrl
    {
        get { return Singleton<ServerListConfig>.Instance.GetCurrentServerVo().ShadowUrl; }
    }

    /// <summary>
    /// 日志是否需要提交(0 不提交, 1 自动提交)
    /// </summary>
    public int LogSubmitOpen { get; private set; }

    /// <summary>
    /// 日志提交触发大小
    /// </summary>
    public int LogSubmitSize { get; private set; }

    /// <summary>
    /// 日志提交地址
    /// </summary>
    public string LogSubmitUrl { get; private set; }

    /// <summary>
    /// 日志提交延迟(秒)
    /// </summary>
    public int LogSubmitDelay { get; private set; }
    
    /// <summary>
    /// Pre-increment then modulo keeps slave in 0..2. From 2 the next value is 3 % 3 = 0, which
    /// returns to the main address.
    /// </summary>
    public void NextUrl()
    {
        slave = (++slave) % 3;
    }

    /// <summary>
    /// Needs jsonRoot from ParseJson. Returns null when nothing has been parsed or the list is
    /// empty, but an empty array when data or data.list is missing. Reading it also sets
    /// countPerPage and name as a side effect, and the servers keep the JSON order.
    /// </summary>
    public LoginServerVo[] GetLoginServerList
    {
        get
        {
            if (jsonRoot == null)
            {
                MsgBox.ShowDebug("还没有获得服务器列表不要调用GetServerList!");
                return null;
            }

            JsonData data = jsonRoot.GetJsonData("data");
            if (data == null || !data.ContainsKey("list"))
            {
                MsgBox.ShowDebug("没有可用的服务器列表");
                return new LoginServerVo[0];
            }

            countPerPage = data.Get<string>("countPerPage");
            name = data.Get<string>("name");
            JsonArray list = data.Get<JsonArray>("list");
            if (list.Count == 0)
            {
                MsgBox.ShowDebug("服务器列表为空, URL {0}", ServerListUrl);
                return null;
            }
                

            List<LoginServerVo> servers = new List<LoginServerVo>();
            foreach (JsonData item in list)
            {
                var vo = new LoginServerVo();
                vo.Parse(item);
                vo.RandomServers();
                servers.Add(vo);
            }

            return servers.ToArray();
        }
    }

    /// <summary>
    /// Precedence, in order: field 1 of the extra zone list file (needs at least three fields); a
    /// non-empty QuickSDK ZoneID under that SDK; the default zone in the editor or with the debug
    /// IPD choice; a debug zone id; and finally the passport's ZoneId. A missing or "default"
    /// passport value shows an error and yields "unknown".
    /// </summary>
    public string ZoneId
    {
        get
        {
            string[] arr = GetExtraZoneListString();
            if (arr != null && arr.Length >= 3)
            {
                return arr[1];
            }

            //首先取得SDK传过来的ZoneID
            if (EnvUtil.IsSdk() && bellera.BelleRaUtil.getInstance().IsQuickSdk())
            {
                var qsdk = quicksdk.QuickSDKImp.getInstance();
                var ZoneID = qsdk.getConfigValue("ZoneID");
                Debug.Log("QuickSdk ZoneID:" + ZoneID);
                if (!string.IsNullOrEmpty(ZoneID))
                    return ZoneID;
            }
            
            string zoneId;
            if (EnvUtil.IsEditor() || DebugInfo.Instance.getIPDChoose())
            {
                zoneId = GameSetting.Instance.DefaultZone;
            }
            else if (!string.IsNullOrEmpty(DebugInfo.Instance.getZoneid()))
            {
                zoneId = DebugInfo.Instance.getZoneid();
            }
            else
            {
                var sdk = bellera.BelleRaUtil.getInstance();
                JsonData json = sdk.PassportJsonData;
                if (json.ContainsKey("ZoneId") && !json.Get<string>("ZoneId").Equals("default"))
                {
                    zoneId = json.Get<string>("ZoneId");
                }
                else
                {
                    Toast.Error("SDK.conf格式有误, 或未设置正确ZoneId值, 请检查SDK.conf!");
                    zoneId = "unknown";
                    D.LogError("未知大区标识(ZoneId): {0}", zoneId);
                }
            }
            
            return zoneId;
        }
    }

    /// <summary>
    /// Starts at "0", takes the SDK channel on mobile, then a non-empty debug channel id, then
    /// field 2 of the extra zone list file. Each later source overrides the earlier one.
    /// </summary>
    public static string GetChannelId()
    {
        string channelId = "0";

        if(Application.isMobilePlatform)
            channelId = bellera.BelleRaUtil.getInstance().getChannelID();
        
        if(!string.IsNullOrEmpty(DebugInfo.Instance.getChannelID()))
        {
            channelId = DebugInfo.Instance.getChannelID();
        }

        string[] arr = GetExtraZoneListString();
        if (arr != null && arr.Length >= 3)
        {
            channelId = arr[2];
        }

        return channelId;
    }

    /// <summary>
    /// Returns null when the file is absent, otherwise the raw text split on ';'. For example,
    /// "host;zone;channel;ambush" gives four fields. Callers read fields 0–2 only when there are at
    /// least three, and field 3 only when there are four.
    /// </summary>
    public static string[] GetExtraZoneListString()
    {
        string path = ExtraZoneListFilePath;
        if(File.Exists(path))
        {
            string content = File.ReadAllText(path);
            return content.Split(';');
        }
        return null;
    }

    public static string ExtraZoneListFilePath
    {
        get
        {
            // The result is Settings/extrazonelist.welveren inside the writable persistent data
            // folder.
            var readwritePath = PathExtensions.Combine(new string[] { Application.persistentDataPath, "Settings/" });

            return PathExtensions.Combine(new string[] { readwritePath, "extrazonelist.welveren"});
        }
    }

    /// <summary>
    /// Resolution order: field 0 of the extra zone list file; the default entry URL in the editor
    /// or with the debug IPD choice; a debug IPD address; then the HostUrl column of the ZoneList
    /// row whose Id equals the current language name. If that row or value is empty, it falls back
    /// to the default.
    /// </summary>
    public string HostUrl
    {
        get
        {
            string[] arr = GetExtraZoneListString();
            if (arr != null && arr.Length >= 3)
            {
                return arr[0];
            }

            if (EnvUtil.IsEditor() || DebugInfo.Instance.getIPDChoose())
            {
                return DEFAULT_ENTRY_URL;
            }

            if (!string.IsNullOrEmpty(DebugInfo.Instance.getIPD()))
            {
                return DebugInfo.Instance.getIPD();
            }

            // The resource is loaded and parsed again on every read of this property.
            TextAsset textAsset = Resources.Load<TextAsset>("Public/Xml/ZoneList");
            TableData tableData = TableData.LoadFromContent(textAsset.text);
            string Language = GameSetting.Instance.Lang.ToString();
            var dict = tableData.Find("Id", Language);
            if (dict == null || string.IsNullOrEmpty(dict["HostUrl"]))
            {
                D.Log("根据Language没有找到HostUrl, 使用备用地址: {0}", DEFAULT_ENTRY_URL);
                return DEFAULT_ENTRY_URL;
            }
            else
            {
                string hostUrl = dict["HostUrl"];
                D.Log("HostUrl: {0}" , hostUrl);
                return hostUrl;
            }
        }
    }
    

    /// <summary>
    /// Same order as HostUrl, but reads field 3 (so the file needs four fields), the debug ambush
    /// URL and the AmbushUrl column. The editor path returns DEFAULT_AmbushUrl_URL, which starts
    /// empty. A missing row or value returns DEFAULT_ENTRY_URL.
    /// </summary>
    public string AmbushUrl
    {
        get
        {
            string[] arr = GetExtraZoneListString();
            if (arr != null && arr.Length >= 4)
            {
                return arr[3];
            }

            if (EnvUtil.IsEditor() || DebugInfo.Instance.getIPDChoose())
            {
                return DEFAULT_AmbushUrl_URL;
            }

            if (!string.IsNullOrEmpty(DebugInfo.Instance.getAmbushUrl()))
            {
                return DebugInfo.Instance.getAmbushUrl();
            }

            TextAsset textAsset = Resources.Load<TextAsset>("Public/Xml/ZoneList");
            TableData tableData = TableData.LoadFromContent(textAsset.text);
            string Language = GameSetting.Instance.Lang.ToString();
            var dict = tableData.Find("Id", Language);
            if (dict == null || string.IsNullOrEmpty(dict["AmbushUrl"]))
            {
                D.Log("根据Language没有找到HostUrl, 使用备用地址: {0}", DEFAULT_ENTRY_URL);
                return DEFAULT_ENTRY_URL;
            }
            else
            {
                string hostUrl = dict["AmbushUrl"];
                D.Log("AmbushUrl: {0}", hostUrl);
                return hostUrl;
            }
        }
    }

    /// <summary>
    /// Any platform other than Android or iPhone player, the editor included, maps to "PC".
    /// ResUpdateUrl and ResExtendUrl send this as the device parameter.
    /// </summary>
    private string PlaformName
    {
        get
        {
            switch(Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                default:
                    return "PC";
            }
        }
    }

    /// <summary>
    /// Null until ParseJson has set UpdateUrl from data.urls.update. Otherwise appends /resources
    /// with channel, device, installed version, resource version and IMEI as query parameters.
    /// </summary>
    public string ResUpdateUrl
    {
        get
        {
            if(string.IsNullOrEmpty(UpdateUrl))
                return null;

            string channelId = GetChannelId();

            string extInstallVersion = SystemInfoUtil.GetVersionName();
            string extUpdateVersion = SystemInfoUtil.GetResVersion();

            string imei = SystemInfoUtil.GetIMEI();

            string url = string.Format("{0}/resources?channelId={1}&device={2}&appId=com.brinevan.bombspeedtw&extInstallVersion={3}&extUpdateVersion={4}&imei={5}",
                                        UpdateUrl, channelId, PlaformName, extInstallVersion, extUpdateVersion, imei);

            return url;
        }
    }

    public string ResExtendUrl
    {
        get
        {
            if (string.IsNullOrEmpty(UpdateUrl))
                return null;

            string channelId = GetChannelId();

            string extInstallVersion = SystemInfoUtil.GetVersionName();
            string extUpdateVersion = SystemInfoUtil.GetResExtVersion();

            string imei = SystemInfoUtil.GetIMEI();
            // Removes "/resources/" and then "/resources" anywhere in UpdateUrl before the same
            // suffix is appended. For example, "h/resources/" becomes "h", so the result has a
            // single /resources path. This URL sends the extended resource version instead.
            string update = UpdateUrl.Replace("/resources/", string.Empty).Replace("/resources", string.Empty);
            string url = string.Format("{0}/resources?channelId={1}&device={2}&appId=com.brinevan.bombspeedtw&extInstallVersion={3}&extUpdateVersion={4}&imei={5}",
                                        update, channelId, PlaformName, extInstallVersion, extUpdateVersion, imei);

            return url;
        }
    }

    /// <summary>
    /// 获取服务器列表
    /// </summary>
    public string ServerListUrl
    {
        get
        {
            var lChannelId = GetChannelId();
            
            // Every "none" substring in the channel id becomes "0".
            string channel = lChannelId.Replace("none", "0");
            string version = SystemInfoUtil.GetVersionName();
            string resversion = "2.6.10.30";
            Languague language = GameSetting.Instance.Lang;
            String uuid = "8a3c713641c1f1c3efceab9378e33818131a5bc7";
            // HostUrl and ZoneId rerun their full lookup on each read, including the file check
            // and the ZoneList load. account is always 0, and debug is the bool from
            // EnvUtil.IsDebug, formatted as True or False.
            return string.Format("{0}/serverlist/?channel={1}&zone={2}&version={3}&resversion={4}&language={5}&uuid={6}&account={7}&debug={8}",
                                HostUrl, channel, ZoneId, version, resversion, language, uuid, 0, EnvUtil.IsDebug());
        }
    }

    public float CostTime;

    public bool Closed { get; private set; }
    public string CloseMsg { get; private set; }

    public string RedirectZoneId { get; private set; }

    /// <summary>
    /// On any non-success status or empty body it shows a throttled toast and calls itself again
    /// with the same callback, so it keeps requesting until it succeeds. On success it parses
    /// before recording CostTime and only then invokes onSuccess, so the callback sees the filled
    /// properties.
    /// </summary>
    public void RequestServerList(Action onSuccess)
    {
        SystemInfoUtil.QueryUpdate(null);

        D.Log("GameSetting.Instance.ServerListUrl:\t" + Singleton<GlobalData>.Instance.ZoneConfig.ServerListUrl);
        // Taken fresh on each attempt, so CostTime covers the last request plus parsing.
        float startTime = Time.realtimeSinceStartup;
        HttpUtil.LoadWithStatus(Singleton<GlobalData>.Instance.ZoneConfig.ServerListUrl,
            (status, text) =>
            {
                if (status == HttpStatus.Success && !string.IsNullOrEmpty(text))
                {
                    LoggerWritter.Init();
                    D.Log("---★---- AssetUrl.CacheUrl: {0}", AssetUrl.CacheUrl);
                    D.Log("---★---- AssetPath.internalDataPath: {0}", AssetPath.internalDataPath);
                    D.Log("---★---- AssetPath.persistentDataPath: {0}", AssetPath.persistentDataPath);
                    D.Log("---★---- AssetPath.temporaryCachePath: {0}", AssetPath.temporaryCachePath);
                    D.Log("---★---- AssetPath.DownloadBundlePath: {0}", AssetPath.DownloadBundlePath);
                    D.Log("---★---- AssetPath.PackageBundlePath: {0}", AssetPath.PackageBundlePath);
                    D.Log("---★---- AssetUrl.StreamingAssetsUrl: {0}", AssetUrl.StreamingAssetsUrl);
                    
                    ParseJson(text);
                    CostTime = Time.realtimeSinceStartup - startTime;
                    onSuccess();
                }
                else
                {
                    Toast.ThrottleShow("获取服务器列表失败! 重新请求", 5);
                    RequestServerList(onSuccess);
                }
            }, true);
    }

    private void ParseJson(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("SYSTEM_LOGINHTTP_ERROR"), MsgBoxType.OK_ONLY, ev => Application.Quit());
            return;
        }

        // jsonRoot is replaced before any field is read, so GetLoginJsonData and
        // GetLoginServerList see this response from here on.
        jsonRoot = JsonData.Parse(text);

        rtCode = jsonRoot.Get<int>("rtCode");
        rtMsg = jsonRoot.Get<string>("rtMsg");

        // Each GetLoginJsonData call returns the type's default (null, false or 0) when any node
        // on the path is missing, so absent fields reset these properties without an error.
        RedirectZoneId = GetLoginJsonData("data", "zoneid");

        Closed = GetLoginJsonData<bool>("data", "close");
        CloseMsg = GetLoginJsonData("data", "closemsg");
        NoticeText = GetLoginJsonData("data", "notice");
        ExceptionLog = GetLoginJsonData("data", "urls", "exceptionLog");

        configMain = GetLoginJsonData("data", "urls", "config", "file");
        configSlave = GetLoginJsonData("data", "urls", "config", "file_slave");
        configThird = GetLoginJsonData("data", "urls", "config", "file_third"); // 守护这个字段找不到的情况.
        ConfigSize = GetLoginJsonData<int>("data", "urls", "config", "size");
        ConfigMd5 = GetLoginJsonData<string>("data", "urls", "config", "md5");
        ConfigVersion = GetLoginJsonData<string>("data", "urls", "config", "cfg_code");

        LogSubmitOpen = GetLoginJsonData<int>("data", "urls", "log", "open");
        LogSubmitSize = GetLoginJsonData<int>("data", "urls", "log", "size");
        LogSubmitUrl = GetLoginJsonData<string>("data", "urls", "log", "url");
        LogSubmitDelay = GetLoginJsonData<int>("data", "urls", "log", "delay");

        UpdateUrl = GetLoginJsonData("data", "urls", "update");
        SdkOrderUrl = GetLoginJsonData("data", "urls", "sdkorder");
        SdkVerifyUrl = GetLoginJsonData("data", "urls", "sdkverify");

        //Ads URL
        ImageUrls.Clear();
        // Null-checked here because the ads and upnotice reads use dataNode directly rather than
        // going through GetLoginJsonData.
        JsonData dataNode = jsonRoot.GetJsonData("data");
        JsonArray ticket = dataNode != null ? dataNode.GetJsonArray("ads") : null;
        if (ticket != null)
        {
            for (int i = 0; i < ticket.Count; i++)
            {
                JsonData jsonData = ticket[i];
                var info = AdvertVo.ParseJson(jsonData);
                ImageUrls.Add(info);
            }
        }
        
        ResMd5 = "res.md5";

        IsVersionPassed = true;

        // 请检查当前配置表是不是全替换! 避免因为CDN缓存导致的不同步的问题.
        if (!string.IsNullOrEmpty(configSlave) && Path.GetFileName(configMain) != Path.GetFileName(configSlave))
        {
            Toast.Error(string.Format("主从配置表文件不一致: {0} {1}", Path.GetFileName(configMain), Path.GetFileName(configSlave)));
        }

        urlsNewVersion = new List<string>();
        // When data.upnotice exists, its complete value fills urlNewVersion and each entry of its
        // update array is cast to string into urlsNewVersion. Otherwise the list stays empty and
        // urlNewVersion keeps its previous value.
        rootNewVersion = dataNode != null ? dataNode.GetJsonData("upnotice") : null;
        
        if (rootNewVersion != null)
        {
            isShowNewVersionUI = true;
            urlNewVersion = rootNewVersion.Get<string>("complete");

            JsonArray updateUrls  = rootNewVersion.GetJsonArray("update");
            if (updateUrls != null)
            {
                for (int i = 0; i < updateUrls.Count; i++)
                {
                    JsonData jsonData = updateUrls[i];
                    string updateUrl = (string)jsonData;
                    urlsNewVersion.Add(updateUrl);
                }
            }
        }
        else
        {
            isShowNewVersionUI = false;
        }
    }

    private bool VersionPassed()
    {
        int rtCode =jsonRoot.Get<int>("rtCode");
        if (rtCode==0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #region Get Json Data
    string GetLoginJsonData(params string[] nodeNames)
    {
        return GetLoginJsonData<string>(nodeNames);
    }

    /// <summary>
    /// Walks jsonRoot one key per argument. For example, ("data","urls","config","size") goes root,
    /// data, urls, config, size, then converts the last node's ToString text with
    /// ChangeType&lt;T&gt;. A missing key at any depth returns default(T). A null jsonRoot also
    /// shows a debug box naming ServerListUrl.
    /// </summary>
    T GetLoginJsonData<T>(params string[] nodeNames)
    {
        if (jsonRoot == null)
        {
            MsgBox.ShowDebug("地址 {0} 没有返回信息", ServerListUrl);
            return default(T);
        }

        List<string> traversedNodes = new List<string>();
        JsonData node = jsonRoot;
        foreach (string nodeName in nodeNames)
        {
            traversedNodes.Add(nodeName);

            if (node == null || !node.ContainsKey(nodeName))
            {
                return default(T);
            }

            node = node[nodeName];
        }

        return node.ToString().ChangeType<T>();
    }
    #endregion
    /// <summary>
    /// Reads GetLoginServerList, so it needs a parsed jsonRoot and also updates countPerPage and
    /// name. Each server's text is followed by a newline.
    /// </summary>
    public override string ToString()
    {
        string serverList = string.Empty;
        var serverVos = GetLoginServerList;
        if (serverVos != null)
        {
            foreach (var serverVo in serverVos)
            {
                serverList += serverVo + "\n";
            }
        }
        return string.Format("{0}\\n{1}\\n{2}\\n{3}\\n{4}", NoticeText, XmlUrl, ResUrl, UpdateUrl, serverList);
    }
}
