/*
 * Loads key=value lines from ttfc.png in the persistent data folder into a dictionary the first
 * time Instance is read. It then applies side effects for known keys: GlobalConfig flags, deleting
 * download folders, enabling LoggerWritter, clearing DataCenterSender's URL and calling AesTool.
 * Every pair is logged, with the PWD value masked. Later callers read the same dictionary through
 * chkIsTrue, chkIsNull and the typed getters. Init must run before DealDebug, because DealDebug
 * only walks what Init stored. If the file is missing, the dictionary stays empty, so every getter
 * returns false or string.Empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Glow11;

public class DebugInfo
{
    /// <summary>
    /// Keys and values are trimmed, and a later line with the same key overwrites an earlier one.
    /// </summary>
    private Dictionary<string, string> debugInfo = new Dictionary<string, string>();

    private static DebugInfo _instance = null;

    /// <summary>
    /// Loads lazily on the first get; the setter can replace the instance or set it to null so the
    /// next get reads the file again.
    /// </summary>
    public static DebugInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DebugInfo();
                _instance.Init();
                _instance.DealDebug();
                // Runs only on the load path, after both Init and DealDebug, so each pair is
                // logged once per load.
                foreach (var kv in _instance.debugInfo)
                {
                    D.Log("dev debugInfo key=" + kv.Key + " value=" + (kv.Key == "PWD" ? "***" : kv.Value));
                }
                return _instance;
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    void Init()
    {
        // 游戏启动时加载持久化目录下 ttfc.png 中的键值对，# 开头的行为注释
        // Example:
        // OpenPannelShow=true
        // OpenLogPrint=false
        var path = PathExtensions.Combine(AssetPath.persistentDataPath, "ttfc.png");
        D.Log("dev System.IO.File.Exists(ttfc.png)=" + File.Exists(path) + " " + path);
        debugInfo.Clear();
        // 部分机型不能用 File.Exists
        if (File.Exists(path))
        {
            var values = File.ReadAllLines(path);
            foreach (var v in values)
            {
                // Only a '#' in the very first column marks a comment; "  #x=1" is still parsed as
                // key "#x".
                if (v.StartsWith("#"))
                {
                    // 注释
                    continue;
                }
                // Splits on every '=', but only the first two pieces are kept: "a=b=c" stores key
                // "a" with value "b". Empty lines and lines without '=' give fewer than two pieces
                // and are skipped.
                var kvs = v.Split('=');
                if (kvs.Length < 2)
                {
                    continue;
                }
                debugInfo[kvs[0].Trim()] = kvs[1].Trim();
            }
        }
    }

    /// <summary>
    /// 处理debug文件相关数据
    /// </summary>
    void DealDebug()
    {
        foreach(var kvPair in debugInfo)
        {
            var key = kvPair.Key;
            var value = kvPair.Value;
            if (key == "IsOpenNoviceTest")
            {
                // Only the exact lowercase text "true" sets a flag; "True" or "1" set it to false,
                // so a listed key always overwrites the GlobalConfig default.
                GlobalConfig.IsOpenNoviceTest = value == "true" ? true : false;
            }
            else if (key == "IsOpenNewBeeProgress")
            {
                GlobalConfig.IsOpenNewBeeProgress = value == "true" ? true : false;
            }
            else if (key == "IsOpenNewFeature")
            {
                GlobalConfig.IsOpenNewFeature = value == "true" ? true : false;
            }
            else if (key == "IsShowPerformanceLevelPanel")
            {
                GlobalConfig.IsShowPerformanceLevelPanel = value == "true" ? true : false;
            }
            else if (key == "IsShowNetPacketFieldError")
            {
                GlobalConfig.IsShowNetPacketFieldError = value == "true" ? true : false;
            }
            else if (key == "ClearDownList")
            {
                // Deletes three locations: both download bundle paths and the parent folder of
                // DownloadSettingPath.
                if (value == "true")
                {
                    // 清空和下载相关的文件
                    FileTool.Delete(AssetPath.DownloadBundlePath);
                    FileTool.Delete(AssetPath.DownloadBundlePathExt);
                    FileTool.Delete(PathExtensions.Combine(AssetPath.DownloadSettingPath, ".."));
                }
            }
            else if (key == "OpenPannelShow")
            {
                // 登录面板展示
            }
            else if (key == "OpenLogPrint")
            {
                if (value == "true")
                {
                    LoggerWritter.Enable();
                }
            }
            else if (key == "OpenLogPrintDetail")
            {
                // 日志详细打开
            }
            else if (key == "OpenLogPrintExceptionShow")
            {
                // 日志异常展示
            }
            else if (key == "OpenLogPrintErrPOP")
            {
                // 日志异常展示 弹框
            }
            else if (key == "ACCOUNT")
            {
                // 登录账号
            }
            else if (key == "PWD")
            {
                // 登录密码
            }
            else if (key == "IPDChoose")
            {
                // 开启外网IP设置
                if (value == "true")
                {
                    // Both IPDChoose=true and a non-empty AmbushUrl clear the same URL; the
                    // address itself is read later through getIPD or getAmbushUrl.
                    DataCenterSender.Instance.URL = string.Empty;
                }
            }
            else if (key == "IPD")
            {
                // IP设置
            }
            else if (key == "zoneid")
            {
                // 上次选过的IP
            }
            else if (key == "AmbushUrl")
            {
                // 预埋服务器url
                if (!string.IsNullOrEmpty(value))
                {
                    DataCenterSender.Instance.URL = string.Empty;
                }
            }
            else if (key == "ChannelID")
            {
                // 渠道ID
            }
            else if (key == "VersionName")
            {
                // 客户端版本号
            }
            else if (key == "ResVersion")
            {
                // 游戏资源版本号
            }
            else if (key == "ResExtVersion")
            {
                // 游戏资源额外版本号
            }
            else if (key == "NotEncodeConfigFile")
            {
                // 不加密配置表
                if (value == "true")
                {
                    // Any value other than "true" passes false, so the mere presence of the key
                    // always calls chgIsEnCode.
                    AesTool.chgIsEnCode(true);
                }
                else
                {
                    AesTool.chgIsEnCode(false);
                }
            }
        }
    }

    /// <summary>
    /// 检查配置是不是true
    /// </summary>
    /// <returns></returns>
    public bool chkIsTrue(string key)
    {
        // True only when the key exists and its value is exactly "true"; a missing key gives
        // false.
        if (debugInfo.ContainsKey(key))
        {
            if (debugInfo[key] == "true")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检查配置是不是empty
    /// </summary>
    /// <returns></returns>
    public string chkIsNull(string key)
    {
        // A missing key, an empty value and the value "-1" all come back as string.Empty; for
        // example, zoneid=-1 reads as "".
        if (debugInfo.ContainsKey(key))
        {
            if (debugInfo[key] != string.Empty
                && debugInfo[key] != "-1")
            {
                return debugInfo[key];
            }
        }
        return string.Empty;
    }

    /// <summary>
    ///  // 展示外漏窗口
    /// </summary>
    /// <returns></returns>
    public bool getOpenPannelShow()
    {
        return chkIsTrue("OpenPannelShow");
    }

    /// <summary>
    /// // 日志
    /// </summary>
    /// <returns></returns>
    public bool getOpenLog()
    {
        return chkIsTrue("OpenLogPrint");
    }

    /// <summary>
    /// //日志详细
    /// </summary>
    /// <returns></returns>
    public bool getOpenLogDetail()
    {
        return chkIsTrue("OpenLogPrintDetail");
    }

    /// <summary>
    /// //日志异常
    /// </summary>
    /// <returns></returns>
    public bool getOpenLogPrintExceptionShow()
    {
        return chkIsTrue("OpenLogPrintExceptionShow");
    }

    /// <summary>
    /// //日志异常提示框
    /// </summary>
    /// <returns></returns>
    public bool getOpenLogPrintErrPOP()
    {
        return chkIsTrue("OpenLogPrintErrPOP");
    }

    public string getACCOUNT()
    {
        return chkIsNull("ACCOUNT");
    }

    public string getPWD()
    {
        return chkIsNull("PWD");
    }

    /// <summary>
    /// 开启外网IP设置
    /// </summary>
    /// <returns></returns>
    public bool getIPDChoose()
    {
        return chkIsTrue("IPDChoose");
    }

    /// <summary>
    /// IP设置
    /// </summary>
    /// <returns></returns>
    public string getIPD()
    {
        return chkIsNull("IPD");
    }

    /// <summary>
    /// 上次选的IP城市ID
    /// </summary>
    /// <returns></returns>
    public string getZoneid()
    {
        return chkIsNull("zoneid");
    }

    /// <summary>
    /// 预埋服务器url
    /// </summary>
    /// <returns></returns>
    public string getAmbushUrl()
    {
        return chkIsNull("AmbushUrl");
    }

    /// <summary>
    /// // 渠道ID
    /// </summary>
    /// <returns></returns>
    public string getChannelID()
    {
        return chkIsNull("ChannelID");
    }

    /// <summary>
    /// // 客户端版本号
    /// </summary>
    /// <returns></returns>
    public string getVersionName()
    {
        return chkIsNull("VersionName");
    }

    /// <summary>
    /// // 资源版本号
    /// </summary>
    /// <returns></returns>
    public string getResVersion()
    {
        return chkIsNull("ResVersion");
    }

    /// <summary>
    /// // 资源扩展包版本号
    /// </summary>
    /// <returns></returns>
    public string getResExtVersion()
    {
        return chkIsNull("ResExtVersion");
    }
}
