/*
 * While enabled, listens to GlobalManager's log callbacks. For errors and exceptions it joins the
 * message and stack trace, uploads the text when an exception-log URL is configured, and logs it
 * again through D.LogError. A helper appends one line to a file and creates the file when it is
 * absent.
 */
using UnityEngine;
using System.IO;
using CarRaceGlobal;
using System;

public class LogDelegate : MonoBehaviour {
    
    string outPut = string.Empty;
    string stack = string.Empty;
    string logtype = string.Empty;
    string writePath = string.Empty;

    void Awake() {
        writePath = Application.dataPath;
    }

    void OnEnable() {
        Singleton<GlobalManager>.Instance.AddLogCallBack(HandleLog);
    }

    void OnDisable() {
        Singleton<GlobalManager>.Instance.RemoveLogCallBack(HandleLog);
    }

    void HandleLog(string logString, string stackTrace, LogType type) {
        string LogUrl = Singleton<GlobalData>.Instance.ZoneConfig.ExceptionLog;
        outPut = logString;
        stack = stackTrace;

        // Messages of any other log type are stored in outPut and stack but not uploaded or
        // re-logged.
        if (type == LogType.Exception || type == LogType.Error) {
            var strLog = "[Log]:" + outPut + "[StackTrace]:" + stackTrace;
            // Reads the URL from the zone config a second time when the first read came back null
            // or empty.
            if (string.IsNullOrEmpty(LogUrl)) {
                LogUrl = Singleton<GlobalData>.Instance.ZoneConfig.ExceptionLog;
            }
            if (!string.IsNullOrEmpty(LogUrl))
                HttpUtil.UploadText(LogUrl, strLog, null, null, false);
            D.LogError(strLog); //Debug.LogError会导致循环调用
             

        }
    }

    void createOrWriteLogFile(string path, string name, string info) {

        StreamWriter sw = null;
        // The file path is built as path + "//" + name.
        FileInfo fi = new FileInfo(path + "//" + name);

        if (!fi.Exists) {
            sw = fi.CreateText();
        } else {
            sw = fi.AppendText();
        }

        sw.WriteLine(info);

        // The writer is closed after each line, so every call reopens the file.
        sw.Close();

        sw.Dispose();
    }
}
