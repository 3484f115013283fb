/*
 * Holds SDK settings as three string dictionaries (top-level, init and other) plus a list of local
 * notification entries, all filled with built-in defaults at construction. LoadDefault builds one
 * shared instance from SDK.conf text, reading the file from StreamingAssets when no text is
 * passed, and ParseJson overlays the file's scalar values on the defaults. LoadFromEnvironment
 * overlays environment variables. SaveJson writes everything back to SDK.conf through ToJson.
 * CoLoadFile is the asynchronous route that fetches the file from the APK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

public class SdkConfig
{
    /// <summary>
    /// Top-level keys. These defaults survive unless SDK.conf or the environment supplies the same
    /// key.
    /// </summary>
    readonly Dictionary<string, string> SDKConfig = new Dictionary<string, string>()
        {
            { "ZoneId", "hero_cn"}, 
            { "SDKchannelId", "0"},
            { "SDKType", "basic"}
        };

    /// <summary>
    /// Starts empty and gets entries only from the file, the environment or SetSDKInitConfig.
    /// </summary>
    readonly Dictionary<string, string> SDKInitConfig = new Dictionary<string, string>();
    readonly Dictionary<string, string> SDKOtherConfig = new Dictionary<string, string>()
        {
            { "Prefix", "heroQuick_" }, 
            { "isChannelLogin", "true"}, 
            { "isSendPlayerInfo", "false"}, 
            { "isCustomChannelId", "false"},
            { "onExit", "false"}, 
            { "IsNeedPermited", "true"}, 
            {"IsAutoLogin", "true"}
        };

    /// <summary>
    /// ParseJson clears this list, so an instance from LoadDefault saves an empty list unless
    /// AddLocalNotification is called. Only instances from CreateDefault keep these three entries.
    /// </summary>
    readonly List<Dictionary<string, string>> LocalNotificationConfigs = new List<Dictionary<string, string>>()
        {
            new Dictionary<string, string>()
            {
                {"Title", "一起来飞车"}, 
                {"Text", "一起来飞车吧！"}, 
                {"Code", "1"}, 
                {"Number", "1"}, 
                {"Time", "12},00,00"}, 
                {"CycleContent", "everyDay"}, 
                {"PushType", "day"}, 
                {"Weekday", "0"}
            }, 
            new Dictionary<string, string>()
            {
                {"Title", "一起来飞车"}, 
                {"Text", "排位赛开启，你的战车已经饥渴难耐！"}, 
                {"Code", "2"}, 
                {"Number", "1"}, 
                {"Time", "19},00,00"},
                {"CycleContent", "everyDay"}, 
                {"PushType", "day"},
                {"Weekday", "0"}
            }, 
            new Dictionary<string, string>()
            {
                {"Title", "一起来飞车"}, 
                {"Text", " Tonight We Ride."},
                {"Code", "3"},
                {"Number", "1"},
                {"Time", "21},00,00"},
                {"CycleContent", "everyDay"},
                {"PushType", "day"},
                {"Weekday", "0"}
            },
            
        };

    /// <summary>
    /// Private, so instances come only from CreateDefault or LoadDefault.
    /// </summary>
    private SdkConfig()
    {
    }

    // 创建默认的SDK.conf
    public static SdkConfig CreateDefault()
    {
        return new SdkConfig();
    }

    private static SdkConfig m_sdk = null;

    // 载入SDK.conf, js 可以为空, 会自己读选择读取
    public static SdkConfig LoadDefault(string js = null)
    {
        // Only the first call builds the instance. Any js passed on a later call is ignored, and
        // the cached instance is returned.
        if (m_sdk == null)
        {
            var sdk = new SdkConfig();
            if (string.IsNullOrEmpty(js))
            {
                js = readStreamingFile("SDK.conf");
            }
            sdk.ParseJson(js);
            m_sdk = sdk;
        }
        return m_sdk;
    }

    public static IEnumerator CoLoadFile(Action<string> onFinish)
    {
        string filePath=null;
        filePath = "jar:file://" + Application.dataPath + "!/assets/" + "SDK.conf";

        WWW www = new WWW(filePath);
        // Yielding the WWW object resumes the coroutine once the download has completed.
        yield return www;

        // When the text is empty, only an error is logged and onFinish is never called.
        if (string.IsNullOrEmpty(www.text))
        {
            D.LogError("SDK.conf文件内容为空," + filePath);
        }
        else
        {
            // If LoadDefault has already run, this text is not parsed again, yet onFinish still
            // receives it.
            LoadDefault(www.text);
            onFinish(www.text);
        }

        www.Dispose();
        www = null;
    }

    // 加载环境变量
    public void LoadFromEnvironment()
    {
        string zoneId = Environment.GetEnvironmentVariable("ZoneId");
        string channelId = Environment.GetEnvironmentVariable("SDKchannelId");
        string channelId2 = Environment.GetEnvironmentVariable("ChannelId");
        string sdkType = Environment.GetEnvironmentVariable("SDKType");

        if (!string.IsNullOrEmpty(zoneId))
        {
            SDKConfig["ZoneId"] = zoneId;
        }

        // SDKchannelId wins over ChannelId. With SDKchannelId=7 and ChannelId=9, 7 is stored; with
        // only ChannelId=9 set, 9 is stored.
        if (!string.IsNullOrEmpty(channelId))
        {
            channelId2 = channelId;
        }

        if (!string.IsNullOrEmpty(channelId2))
        {
            SDKConfig["SDKchannelId"] = channelId2;
        }
        if (!string.IsNullOrEmpty(sdkType))
        {
            SDKConfig["SDKType"] = sdkType;
        }

        // init 与 other
        IDictionary envs = Environment.GetEnvironmentVariables();
        // A variable named "init.X" is stored as X in the init dictionary, and "other.X" as X in
        // the other dictionary, overwriting any value already there.
        foreach (DictionaryEntry en in envs)
        {
            string key = en.Key.ToString();
            if (key.StartsWith("init."))
            {
                key = key.Substring("init.".Length);
                string value = en.Value.ToString();
                SDKInitConfig[key] = value;
            }
            if (key.StartsWith("other."))
            {
                key = key.Substring("other.".Length);
                string value = en.Value.ToString();
                SDKOtherConfig[key] = value;
            }
        }
    }

    // 把自己保存下来
    public void SaveJson()
    {
        // Writes into StreamingAssets, overwriting any existing SDK.conf.
        string filePath = PathExtensions.Combine(Application.streamingAssetsPath, "SDK.conf");
        string text = ToJson();
        D.Log("-------------------------------------- SDK.conf SaveJson --------------------------------------");
        D.Log(text);
        D.Log("-------------------------------------- SDK.conf SaveJson --------------------------------------");
        File.WriteAllText(filePath, text, Encoding.UTF8);
    }

    public void SetSDKConfig(string name, string value)
    {
        SDKConfig[name] = value;
    }

    public void SetSDKInitConfig(string name, string value)
    {
        SDKInitConfig[name] = value;
    }

    public string GetSDKInitConfig(string name, string valDefault="")
    {
        return SDKInitConfig.ContainsKey(name) ? SDKInitConfig[name] : valDefault;
    }

    public void SetSDKOtherConfig(string name, string value)
    {
        SDKOtherConfig[name] = value;
    }

    public string GetSDKOtherConfig(string name, string valDefault="")
    {
        return SDKOtherConfig.ContainsKey(name) ? SDKOtherConfig[name] : valDefault;
    }

    public void ClearLocalNotification()
    {
        LocalNotificationConfigs.Clear();
    }

    public void AddLocalNotification(string name, Dictionary<string, string> value)
    {
        // Appends the dictionary itself to the list that ToJson serialises.
        LocalNotificationConfigs.Add(value);
    }

    private void ParseJson(string text)
    {
        D.Log("-------------------------------------- SDK.conf ParseJson --------------------------------------");
        D.Log(JsonFormatter.PrettyPrint(text));
        D.Log("-------------------------------------- SDK.conf ParseJson --------------------------------------");
        // Expects an object whose "SDKConfig" value is an array. Only the first element is read,
        // and it must contain "SDKInitConfig" and "SDKOtherConfig" objects.
        JsonData json = JsonData.Parse(text);
        var sdkConfigs = json.Get<JsonArray>("SDKConfig");
        var sdkConfig = sdkConfigs[0];

        var initConfg = sdkConfig.Get<JsonData>("SDKInitConfig");
        var otherConfg = sdkConfig.Get<JsonData>("SDKOtherConfig");

        // Scalar values overwrite defaults by key, and keys absent from the file keep their
        // defaults. Nested objects such as SDKInitConfig are skipped here because their own loops
        // below handle them.
        foreach (var item in sdkConfig.InstObject)
        {
            if (!item.Value.IsObject)
            {
                SDKConfig[item.Key.ToString()] = item.Value.ToString();
            }
        }

        foreach (var item in initConfg.InstObject)
        {
            if (!item.Value.IsObject)
            {
                SDKInitConfig[item.Key.ToString()] = item.Value.ToString();
            }
        }
        foreach (var item in otherConfg.InstObject)
        {
            if (!item.Value.IsObject)
            {
                SDKOtherConfig[item.Key.ToString()] = item.Value.ToString();
            }
        }

        LocalNotificationConfigs.Clear();
    }

    private string ToJson()
    {
        JsonData json = new JsonData();
        JsonData sdk_configs = new JsonData();
        JsonData sdk_initConfig = new JsonData();
        JsonData sdk_otherConfig = new JsonData();
        JsonData local_configs = new JsonData();

        // The output has the shape {"SDKConfig":[{top-level keys, "SDKInitConfig":{...},
        // "SDKOtherConfig":{..., "LocalNotificationConfigs":[...]}}]}, the same layout ParseJson
        // reads.
        foreach (var item in SDKConfig)
        {
            sdk_configs[item.Key] = item.Value;
        }
        json["SDKConfig"] = new JsonData();
        json["SDKConfig"].Add(sdk_configs);

        foreach (var item in SDKInitConfig)
        {
            sdk_initConfig[item.Key] = item.Value;
        }
        sdk_configs["SDKInitConfig"] = sdk_initConfig;

        foreach (var item in SDKOtherConfig)
        {
            sdk_otherConfig[item.Key] = item.Value;
        }
        sdk_configs["SDKOtherConfig"] = sdk_otherConfig;

        foreach (var confs in LocalNotificationConfigs)
        {
            JsonData otherconf = new JsonData();
            foreach (var item in confs)
            {
                otherconf[item.Key] = item.Value;
            }
            local_configs.Add(otherconf);
        }
        // The notification list is nested inside SDKOtherConfig rather than placed at the top
        // level.
        sdk_otherConfig["LocalNotificationConfigs"] = local_configs;

        return JsonFormatter.PrettyPrint(json.ToJson());
    }

    public static string readStreamingFile(string name)
    {
        string outTxt = null;
        String filePath = null;
        if (Application.platform == RuntimePlatform.Android)
            filePath = "jar:file://" + Application.dataPath + "!/assets/" + name;
        else
            filePath = Path.Combine(Application.streamingAssetsPath, name);

        D.Log("SdkConfig readStreamingFile:" + filePath);
        FileInfo file = new FileInfo(filePath);

        // A jar: URL is not a file on disk, so Android takes the WWW branch. The empty loop blocks
        // the calling thread until the download finishes.
        if (!file.Exists)   // android 
        {
            WWW www = new WWW(filePath);
            while (!www.isDone) { }
            outTxt = www.text;
        }
        else
        {
            D.Log("not android platform");
            StreamReader sr = null;
            sr = file.OpenText();
            outTxt = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }

        return outTxt;
    }

    public string GetSDKConfig(string name, string valDefault = "")
    {
        // Returns the stored value if the key exists, otherwise valDefault, the same pattern the
        // other getters use.
        return SDKConfig.ContainsKey(name) ? SDKConfig[name] : valDefault;
    }
}
