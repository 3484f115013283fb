/*
 * Writes the engine's log output to one file per day, client_YYYY_MM_DD.log, in the persistent
 * "logs" folder. Init registers LogToFileHandler with GlobalManager's log callbacks and, on inner
 * mobile builds, also a handler that forwards messages over UDP. It also prunes old log files on
 * mobile platforms. The static enabled flag gates file writing; Enable and DisableOnRelease toggle
 * it together with D.EnableLog. ReadLogContent returns the tail of today's file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Glow11;
using System.Diagnostics;


public class LoggerWritter
{

    /// <summary>
    /// Starts true, so file logging stays on until DisableOnRelease turns it off.
    /// </summary>
    private static bool enabled = true;
    /// <summary>
    /// Holds the text from the last ReadLogContent call.
    /// </summary>
    public static string LogString = string.Empty;
    private static float lastTime = -1f;

    private static bool _hasBuglyAgant;
    private static bool _buglyAgantChecked;
    /// <summary>
    /// Asks AndroidPlugins only once and caches the answer in the two fields above.
    /// </summary>
    public static bool HasBuglyAgant
    {
        get
        {
            if (_buglyAgantChecked) return _hasBuglyAgant;
            _hasBuglyAgant = AndroidPlugins.HasBuglyAgant();
            _buglyAgantChecked = true;
            return _hasBuglyAgant;
        }
    }

    /// <summary>
    /// inner use with splunk
    /// </summary>
    public static void Init()
    {
        //初始化异步
        AsyncManager.Init();

        Singleton<GlobalManager>.Instance.AddLogCallBack(LogToFileHandler);

        //如果是移动平台才删除
        if (Application.isMobilePlatform)
        {
            DeleteOldLogFile();
        }

        if (EnvUtil.IsInnerMibile())
        {
            Singleton<GlobalManager>.Instance.AddLogCallBack(LogToUDPHandler);
        }
    }

    public static void SyncLog()
    {
    }

    public static void Enable()
    {
        D.EnableLog = true;
        enabled = true;
    }

    public static void DisableOnRelease()
    {
        // Logging stays on in debug environments or when the debug file has OpenLogPrint=true;
        // reading DebugInfo.Instance here loads that file if it has not been loaded yet.
        if (EnvUtil.IsDebug()
            || DebugInfo.Instance.getOpenLog())
            return;
        D.EnableLog = false;
        enabled = false;
    }

    public static void DeleteOldLogFile()
    {
        //删除编辑器下面生成的日志在system/logs下面
        if (Application.isEditor)
        {
            FileTool.Delete("logs");
        }

        string filePath = PathExtensions.Combine(AssetPath.persistentDataPath, "logs");
        FileTool.CreateDirectoryIfNoExists(filePath);
        var allpath = FileTool.GetAllSubFilePaths(filePath, "log");
        foreach (var path in allpath)
        {
            // "client_xxxx_xx_xx.log" is 21 characters long, so any .log file with a shorter name
            // is deleted.
            if (Path.GetFileName(path).Length < "client_xxxx_xx_xx.log".Length)
            {
                //少于这个长度的名字是不合法的形式
                //"client_xxxx_xx_xx.log"
                FileTool.Delete(path);
            }
        }
        allpath = FileTool.GetAllSubFilePaths(filePath, "log");
        // Date parts are zero-padded, so sorting the paths as strings orders the files oldest
        // first.
        allpath.Sort();

        int needKeepCount = 0;
        const long LOGS_MAX_SIZE = 100;
        long sizeStock = 0;
        // Walks from newest to oldest and adds up sizes until the total passes 100 MB. Example:
        // newest-first sizes of 60, 30 and 20 MB give totals of 60 and 90 (both kept), then 110
        // stops the loop, so needKeepCount is 2 and needDeleteCount is 1.
        for (int i = allpath.Count - 1; i >= 0; i--)
        {
            string str = allpath[i];
            FileInfo myFile = new FileInfo(str);
            long temp = myFile.Length;
            sizeStock += temp;
            // Integer division truncates, so a running total of 100.9 MB still counts as 100 and
            // the file is kept.
            if (sizeStock / 1024 / 1024 > LOGS_MAX_SIZE)
                break;

            needKeepCount++;
        }

        int needDeleteCount = allpath.Count - needKeepCount;
        if (needDeleteCount <= 0)
            return;

        int forCount = 0;
        // Deletes allpath[0], the oldest file, and then breaks, so each call removes at most one
        // file.
        foreach (var str in allpath)
        {
            if (forCount < needDeleteCount)
            {
                FileTool.Delete(str);
                break;
            }
            forCount++;
        }
    }

    public static string LogPath
    {
        get
        {
            string filePath = PathExtensions.Combine(AssetPath.persistentDataPath, "logs");
            FileTool.CreateDirectoryIfNoExists(filePath);
            DateTime time = DateTime.Now;
            // The zero-padded fields keep the names sortable by date and exactly 21 characters
            // long.
            string logName = string.Format("client_{0}_{1}_{2}.log", time.Year.ToString("D4"), time.Month.ToString("D2"), time.Day.ToString("D2"));
            filePath = PathExtensions.Combine(filePath, logName);
            return filePath;
        }
    }

    public static void LogToFile(string szMsg)
    {
        //屏蔽掉网络数据，在正式环境不输出
        if (EnvUtil.IsReleaseSdk())
        {
            // In release SDK builds, network send and receive entries are cut to their first line,
            // followed by a fixed marker and a separator.
            if (szMsg.Contains("NetManager Send >>") || szMsg.Contains("NetManager Receive >>"))
            {
                szMsg = szMsg.Split('\n')[0].TrimEnd('\r') + " *和*谐*\n-----------------------------------------------------------------\n\n";
            }
        }


        // Append opens or creates today's file, and FileShare.ReadWrite lets other handles open
        // the same file while this one writes.
        using (FileStream fs = new FileStream(LogPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
        {
            lock (fs)
            {
                var sw = new System.IO.StreamWriter(fs);
                sw.Write(szMsg);
                sw.Flush();
                sw.Close();
            }
        }
    }

    public static string ReadLogContent(int readSize = 10240)
    {
        string content = string.Empty;
        string path = LogPath;
        if (!File.Exists(path))
            return content;
        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            StreamReader reader = new StreamReader(fs);
            // Starts reading readSize bytes before the end of the file. Example: a 30000-byte file
            // with the default 10240 starts at 19760; a smaller file is read from byte 0.
            reader.BaseStream.Position = (long)Mathf.Max(0f, reader.BaseStream.Length - readSize);
            LogString = reader.ReadToEnd();
        }
        return LogString;
    }

    private static void LogToFileHandler(string condition, string stackTrace, LogType type)
    {
        if (!enabled)
        {
            return;
        }
        if (condition == null)
        {
            condition = string.Empty;
        }
        if (stackTrace == null)
        {
            stackTrace = string.Empty;
        }

        try
        {
            // Asserts and warnings are written without a stack trace; every other type also writes
            // its stack trace.
            if (type == LogType.Assert || type == LogType.Warning)
            {
                LogToFile(condition + "-----------------------------------------------------------------\n");
            }
            else
            {
                // Beautify rootstacktrace
                stackTrace = stackTrace.Split('\n').Join("\n\t");
                LogToFile(condition + stackTrace + "\n-----------------------------------------------------------------\n");
            }

            // An exception type, or any stack trace containing "Exception", opens a debug dialog;
            // plain logs in debug environments show a throttled toast (5) instead.
            if (type == LogType.Exception || stackTrace.Contains("Exception"))
            {
                MsgDialog.Debug("程序异常", string.Format("{0}\n{1}", condition, stackTrace));
            }
            else if (type == LogType.Log && EnvUtil.IsDebug())
            {
                Toast.ThrottleShow(string.Format("{0}\n{1}", condition, stackTrace), 5);
            }
        }
        catch (Exception)
        {
            // If the first write fails, only the condition is written; a second failure here is
            // not caught.
            LogToFile("LogFileError: " + condition);
        }
    }

    private static void LogToUDPHandler(string condition, string stacktrace, LogType type)
    {
        // Forwards asserts, logs and exceptions but not warnings or errors; only plain logs get
        // their stack trace appended.
        if (type == LogType.Assert
            || type == LogType.Log
            || type == LogType.Exception)
        {
            if (type == LogType.Log
                && !string.IsNullOrEmpty(stacktrace))
            {
                condition = condition + "\n" + stacktrace;
            }
            Singleton<SplunkSender>.Instance.Send(condition);
        }
    }

    /// <summary>
    /// 	// 错误日志
    /// </summary>
    public static void InitBug()
    {
        Enable();

        InitBugly();
    }

    private static void InitBugly()
    {
    }

    public static void SetPlayerSignIn(string serverid, string userid)
    {
    }

    public static void SetSceneId(SceneId sceneId)
    {
    }

    public static void RegisterLogCallback(Application.LogCallback callback)
    {
        Application.RegisterLogCallback(callback);
    }
}
