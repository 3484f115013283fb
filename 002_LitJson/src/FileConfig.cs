/*
 * Loads two line-based text tables at startup and answers lookups against them from static
 * dictionaries. LoadFile reads file.txt from StreamingAssets into key=value pairs, which back
 * ABMd5FileName, ZipFileName and ResVersion. LoadAssetBundleMD5File then uses ABMd5FileName to
 * fetch the bundle table, so LoadFile must finish first. ParsingMD5AssetBundleFile splits each
 * line of that table into an MD5 map and a size map keyed by bundle path. GetAssetBundlePath and
 * GetAssetBundleName turn a plain bundle URL into one whose file name embeds that MD5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


//fileconfig记录文件byte相关信息！
public class FileConfig
{
    /// <summary>
    /// Key/value pairs from file.txt, filled by LoadFile and never cleared, so a reload overwrites
    /// matching keys and keeps the rest.
    /// </summary>
    private static Dictionary<string, string> mFileDict = new Dictionary<string, string>();
    private static Dictionary<string, string> mDicAssetBundle = new Dictionary<string, string>();
    /// <summary>
    /// Size text kept exactly as read, under the same keys as the MD5 map for every line that
    /// parsed.
    /// </summary>
    private static Dictionary<string, string> mDicAssetBundleSize = new Dictionary<string, string>();

    public static IEnumerator LoadFile(Action callBack)
    {
        Debug.Log("=========LoadFile=========");
        string path = PathExtensions.Combine(AssetUrl.StreamingAssetsUrl, "file.txt");
        D.Log("LoadFile path: " + path);
        WWW www = new WWW(path);
        // Suspends the coroutine until the download finishes; success is judged only by an empty
        // error string.
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string txt = www.text;
            // Turning CR into a space lets CRLF files split on LF alone, and Trim below removes
            // the leftover space.
            txt = txt.Replace('\r', ' ');
            string[] lineArray = txt.Split('\n');
            for (int i = 0; i < lineArray.Length; i++)
            {
                if (string.IsNullOrEmpty(lineArray[i]))
                    continue;

                // Only the first two '=' pieces are used, so a value that itself contains '=' is
                // cut at that sign; a later line with the same key replaces an earlier one.
                string[] pair = lineArray[i].Split('=');
                if (pair.Length < 2)
                    continue;

                string key = pair[0].Trim();
                string value = pair[1].Trim();
                mFileDict[key] = value;
            }
        }
        else
        {
            D.LogError("文件StreamingAssets里的file.txt不存在");
        }

        www.Dispose();
        www = null;
        // The callback runs whether or not the file loaded, so callers must cope with lookups that
        // return null afterwards.
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// 初始化资源MD5
    /// </summary>
    public static IEnumerator LoadAssetBundleMD5File(Action action)
    {
        Debug.Log("=========LoadAssetBundleMD5File=========");
        // Resolves to PackageBundleUrl + "/" + ABMd5FileName + ".txt"; ABMd5FileName comes from
        // file.txt, so LoadFile must have completed before this coroutine starts.
        string path = string.Format(AssetUrl.PackageBundleUrl + "/{0}.txt", ABMd5FileName, DateTime.UtcNow.ToFileTimeUtc().ToString());
        D.Log("AssetBundleMD5 path: " + path);
        WWW www = new WWW(path);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string txt = www.text;
            // Lines are split on LF only; a trailing CR ends up in the value and is removed there
            // by Trim.
            string[] lineArray = txt.Split('\n');
            ParsingMD5AssetBundleFile(lineArray);
        }
        else
        {
            Debug.Log("=========LoadAssetBundleMD5File error path: " + path);
        }

        www.Dispose();
        www = null;
        if (action != null)
            action();
    }

    /// <summary>
    /// 解析资源MD5表
    /// </summary>
    public static void ParsingMD5AssetBundleFile(string[] strArr)
    {
        string str = string.Empty;
        string[] pair = null;
        Debug.Log("=========ParsingMD5AssetBundleFile========="+strArr.Length);
        for (int i = 0; i < strArr.Length; i++)
        {
            str = strArr[i];
            if (string.IsNullOrEmpty(str))
                continue;

            // Each line has the form key=md5,size: 'ui/main.assetbundle = abc123, 2048' stores
            // 'abc123' and '2048' under 'ui/main.assetbundle'; lines missing '=' or the comma are
            // skipped.
            pair = str.Split('=');
            if (pair.Length < 2)
                continue;

            string key = pair[0].Trim();
            string value = pair[1].Trim();
            string[] msArr = value.Split(',');
            if (msArr.Length < 2)
                continue;
            mDicAssetBundle[key] = msArr[0].Trim();
            mDicAssetBundleSize[key] = msArr[1].Trim();
        }
    }

    /// <summary>
    /// 获取资源key值
    /// </summary>
    public static string GetAssetBundleKey(string partKeyStr)
    {
        // Returns the first key containing the fragment; with several matches the winner depends
        // on dictionary enumeration order, and no match gives an empty string.
        var it = mDicAssetBundle.GetEnumerator();
        while (it.MoveNext())
        {
            string key = it.Current.Key;
            if (key.Contains(partKeyStr))
            {
                return key;
            }
        }

        return string.Empty;
    }

    public static string GetAssetBundlePath(string bundleUrl, uint version = 0)
    {

        string relativePath = bundleUrl.Replace(AssetUrl.PackageBundleUrl + "/", string.Empty);

        string newName = GetAssetBundleName(relativePath);

        bundleUrl = bundleUrl.Replace("file:///", string.Empty);
        string fileName = System.IO.Path.GetFileName(bundleUrl);
        string newPath = bundleUrl.Replace(fileName, newName);
        string newBundleUrl = "file:///" + newPath;

        return newBundleUrl;
    }

    public static string GetAssetBundleMD5(string keyStr)
    {
        string md5 = string.Empty;
        // On a miss TryGetValue sets md5 to null, so the caller receives null rather than the
        // initial empty string.
        mDicAssetBundle.TryGetValue(keyStr, out md5);

        if (string.IsNullOrEmpty(md5))
        {
            D.LogError("111资源: " + keyStr + " 未找到MD5");
        }

        return md5;
    }

    public static string GetAssetBundleName(string keyStr)
    {
        string md5 = GetAssetBundleMD5(keyStr);
        // Keeps the text after the last '/', drops '.assetbundle' and re-adds it after '=' and the
        // MD5; with no MD5 entry the result is 'main=.assetbundle'.
        string name = keyStr.Substring(keyStr.LastIndexOf('/') + 1).Replace(".assetbundle", string.Empty);
        return name + "=" + md5 + ".assetbundle";
    }

    public static string GetAssetBundleSize(string keyStr)
    {
        string size = string.Empty;
        mDicAssetBundleSize.TryGetValue(keyStr, out size);

        // The missing-entry error is logged only on mobile platforms; elsewhere a miss returns
        // null silently.
        if (Application.isMobilePlatform && string.IsNullOrEmpty(size))
        {
            D.LogError("222资源: " + keyStr + " 未找到MD5");
        }

        return size;
    }

    public static string ABMd5FileName
    {
        get
        {
            string result = string.Empty;
            // Like the two properties below, this returns null when file.txt lacks the key or has
            // not been loaded yet.
            mFileDict.TryGetValue("ABMd5FileName", out result);
            return result;
        }
    }

    public static string ZipFileName
    {
        get
        {
            string result = string.Empty;
            mFileDict.TryGetValue("zipFileName", out result);
            return result;
        }
    }

    public static string ResVersion
    {
        get
        {
            string result = string.Empty;
            mFileDict.TryGetValue("v", out result);
            return result;
        }
    }
}
