/*
 * Brings the app's local resource packages up to date with a server: a local version list, seeded
 * from StreamingAssets on first run, is compared with the server's version.xml, and each server
 * key missing locally is fetched in ascending key order as a zip. Each zip is downloaded with
 * resume support, extracted into persistentDataPath, and the local version.xml is then rewritten,
 * after which the next package starts. Progress and completion go out through callbacks stored by
 * uploadAllResource, so that method must be called first. A separate synchronous helper downloads
 * a single file over HTTP.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

public class UploadForZip : MonoBehaviour
{


    public static readonly string VERSION_FILE = "version.xml";

    /// <summary>
    /// 手机地图资源地址
    /// </summary>
    public static readonly string LOCAL_RES_URL = "file://" + Application.persistentDataPath + "/";

    /// <summary>
    /// 远程地图资源地址
    /// </summary>
    public static readonly string SERVER_RES_URL = "https://203.0.113.10/www/car/upload/android/";

    /// <summary>
    /// Receives a running byte count: bytes of packages already finished plus the current zip's
    /// size on disk.
    /// </summary>
    System.Action<int> _funcCallBack;
    System.Action<bool> _needUplpad;
    System.Action<List<KeyValuePair<float, VersionData>>> _uploadInfo;

    /// <summary>
    /// Reports the end of the whole package chain: false when a zip fails to extract, true after
    /// the last one succeeds.
    /// </summary>
    System.Action<bool> _funcFinishCallBack;

    /// <summary>
    /// 处理完成
    /// </summary>
    public delegate void HandleFinishDownload(WWW www);

    /// <summary>
    /// Stores the callback and then downloads synchronously; the download itself does not invoke
    /// the callback.
    /// </summary>
    public void downFileFormHttpServerEx(string url,string fileName, System.Action<bool> callback)
    {
        _funcFinishCallBack = callback;
        downfile(url, fileName);
    }

    /// <summary>
    /// Blocks until done, copying the response in 1024-byte chunks until ContentLength bytes have
    /// arrived or the stream ends. If the server reports no length (-1), the loop never runs and
    /// the file is left empty.
    /// </summary>
    public static void downfile(string url, string LocalPath)
    {

        System.Uri httpUrl = new System.Uri(url);

        HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(httpUrl);
        Myrq.Method = "GET";
        Myrq.Timeout = 5000;
        Myrq.ContentType = "application/x-www-form-urlencoded";

        HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
        Stream st = myrp.GetResponseStream();

        FileStream so = new FileStream(LocalPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);

        long totalDownloadedByte = 0;
        long fsize = myrp.ContentLength;
        decimal dProgress = 0;

        while (totalDownloadedByte < fsize)
        {
            byte[] by = new byte[1024];


            int osize = st.Read(by, 0, by.Length);
            if (osize <= 0)
                break;
            totalDownloadedByte = osize + totalDownloadedByte;

            so.Write(by, 0, osize);

            D.Log(osize.ToString());

            if (totalDownloadedByte % 1024 == 0)
                dProgress = System.Math.Round(System.Convert.ToDecimal((System.Convert.ToDouble(totalDownloadedByte) / System.Convert.ToDouble(fsize)) * 100), 4);
        }

        st.Close();
        myrp.Close();
        so.Close();
        Myrq.Abort();
    }

    /// <summary>
    /// Returns the server entries whose key is absent locally, adding each one's _size to
    /// totalLength. Keys present only locally are ignored. For example, local {1.0} and server
    /// {1.0, 1.1, 1.2} give {1.1, 1.2}.
    /// </summary>
    public Dictionary<float, VersionData> FindDifferenceItem(Dictionary<float, VersionData> local, Dictionary<float, VersionData> server)
    {
        Dictionary<float, VersionData> dicDifferenceItem = new Dictionary<float, VersionData>();

        foreach (var item in server)
        {
            if (!local.ContainsKey(item.Key))
            {
                totalLength += item.Value._size;
                dicDifferenceItem[item.Key] = item.Value;
            }
        }

        return dicDifferenceItem;
    }

    /// <summary>
    /// Requires lst to be non-empty. It takes the lowest pending key and builds a URL of the form
    /// SERVER_RES_URL + "1.1/version.zip" for key 1.1.
    /// </summary>
    public void startDownLoad()
    {
        var item = lst[0];
        lst.RemoveAt(0);

        string url = SERVER_RES_URL + item.Key.ToString() + "/version.zip";
        string saveFile = Application.persistentDataPath + "/" + "version.zip";

        // The key is added to the in-memory list before downloading, so the version.xml that
        // FPointDown writes after extraction already includes this package.
        lVersion[item.Key] = item.Value;
        StartCoroutine(FPointDown(url, saveFile));
    }

    /// <summary>
    /// Returns null, not an empty list, when the dictionary is empty. Otherwise it returns the
    /// pairs sorted by ascending key, so {1.2, 1.1} becomes [1.1, 1.2].
    /// </summary>
    public static List<KeyValuePair<float, VersionData>> DictionarySort(Dictionary<float, VersionData> dic)
    {
        List<KeyValuePair<float, VersionData>> myList = null;

        if (dic.Count > 0)
        {
            myList = new List<KeyValuePair<float, VersionData>>(dic);
            myList.Sort(delegate(KeyValuePair<float, VersionData> s1, KeyValuePair<float, VersionData> s2) { return s1.Key.CompareTo(s2.Key); });
        }

        return myList;
    }

    /// <summary>
    /// 获取更新
    /// </summary>
    public void uploadAllResource(System.Action<bool> result, System.Action<List<KeyValuePair<float, VersionData>>> uploadInfo, System.Action<int> funcCallBack, System.Action<bool> funcFinishCallBack)
    {
        // These callbacks are read later by FPointDown and the server-version handler.
        _needUplpad = result;
        _uploadInfo = uploadInfo;
        _funcCallBack = funcCallBack;
        _funcFinishCallBack = funcFinishCallBack;

        string localVersionUrl = Application.persistentDataPath + "/" + VERSION_FILE;
        string serverVersionUrl = SERVER_RES_URL + VERSION_FILE;

        // On first run no writable version list exists, so the copy bundled under StreamingAssets
        // is used as the starting point.
        if (!System.IO.File.Exists(Application.persistentDataPath + "/" + VERSION_FILE))
        {
            System.IO.File.Copy(Application.dataPath + "/StreamingAssets/" + VERSION_FILE, Application.persistentDataPath + "/" + VERSION_FILE);
        }

        StreamReader sr = new StreamReader(localVersionUrl);
        lVersion = VersionDataConvert.xml2Dictionary(sr.ReadToEnd());
        sr.Close();

        // The server list arrives asynchronously. The download chain is started before
        // _needUplpad(true) fires, and _needUplpad(false) means nothing is missing locally.
        StartCoroutine(DownLoad(SERVER_RES_URL + VERSION_FILE, delegate(WWW serverVersion)
        {
            Dictionary<float, VersionData> sVersion = VersionDataConvert.xml2Dictionary(serverVersion.text);
            dicDwonListName = this.FindDifferenceItem(lVersion, sVersion);

            if (dicDwonListName.Count > 0)
            {
                lst = DictionarySort(dicDwonListName);

                startDownLoad();

                if (_needUplpad != null)
                    _needUplpad(true);
            }
            else if (_needUplpad != null)
                _needUplpad(false);
        }));
    }


    AsyncOperation l;

    /// <summary>
    /// Bytes of packages already completed in this run. It is used as the offset for progress
    /// reports.
    /// </summary>
    int curLength = 0;
    /// <summary>
    /// Sum of _size for every package found missing. It is only ever added to.
    /// </summary>
    int totalLength = 0;

    Dictionary<float, VersionData> dicDwonListName;

    /// <summary>
    /// Version entries that count as installed locally. It grows as each package is queued and is
    /// written back to version.xml after each extraction.
    /// </summary>
    Dictionary<float, VersionData> lVersion;
    Dictionary<float, VersionData> sVersion;
    /// <summary>
    /// Pending packages in ascending key order; startDownLoad consumes it from the front.
    /// </summary>
    List<KeyValuePair<float, VersionData>> lst;

    /// <summary>
    /// 文件下载方法
    /// </summary>
    IEnumerator FPointDown(string uri, string saveFile)
    {

        // A first request is used only to learn the full size of the zip; its response is closed
        // straight away.
        HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(uri);
        request.Timeout = 5000;
        WebResponse lengthResponse = request.GetResponse();
        long countLength = lengthResponse.ContentLength;
        lengthResponse.Close();
        long lStartPos = 0; //文件开始位置

        System.IO.FileStream fs;
        if (System.IO.File.Exists(saveFile))
        {
            fs = System.IO.File.OpenWrite(saveFile); //打开一个存在文件流
            lStartPos = fs.Length; //获取文件长度作为开始位置

            // A partial file shorter than the full size is resumed. One that is already full size
            // or larger is truncated and fetched again. For example, with 10000 total bytes and
            // 4000 on disk, the download resumes at byte 4000.
            if (countLength - lStartPos <= 0)
            {
                fs.SetLength(0);
                lStartPos = 0;
            }

            // OpenWrite leaves the position at 0, so seeking from Current moves it to the end of
            // the existing data.
            fs.Seek(lStartPos, System.IO.SeekOrigin.Current); //设置流的开始位置
        }
        else
        {
            fs = new System.IO.FileStream(saveFile, System.IO.FileMode.Create);
        }

        request = (HttpWebRequest)System.Net.WebRequest.Create(uri);
        request.Timeout = 5000;
        if (lStartPos > 0)
        {
            // Asks the server for bytes from lStartPos onward, so only the missing tail is
            // appended.
            request.AddRange((int)lStartPos);//设置下载位置
            MonoBehaviour.print(lStartPos);
        }
        System.IO.Stream ns = request.GetResponse().GetResponseStream();
        int len = 8192;
        byte[] nbytes = new byte[len];
        int nReadSize = 0;
        nReadSize = ns.Read(nbytes, 0, len);
        while (nReadSize > 0)
        {
            fs.Write(nbytes, 0, nReadSize);
            nReadSize = ns.Read(nbytes, 0, len);

            // fs.Length includes any resumed bytes, so the reported total covers the whole file
            // and not just this session.
            if (_funcCallBack != null)
                _funcCallBack((int)(this.curLength + fs.Length));

            // Yields after each 8 KB chunk so that progress is spread across frames.
            yield return false;
        }


        this.curLength += (int)fs.Length;
        ns.Close();
        fs.Close();
        request.Abort();

        string err;
        // Extracts into persistentDataPath. On failure the zip is deleted so the next attempt
        // starts fresh, version.xml is left unchanged, and the chain stops.
        if (!UploadForZip.UnZipFile(Application.persistentDataPath + "/" + "version.zip", Application.persistentDataPath, out err))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/" + "version.zip");
            if (_funcFinishCallBack != null)
                _funcFinishCallBack(false);
            yield break;
        }

        // Saves the list only after a successful extraction, so a package is recorded on disk only
        // once its files are in place.
        string xml = VersionDataConvert.dictionary2Xml(lVersion);
        StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + "version.xml");
        sw.Write(xml);
        sw.Close();

        System.IO.File.Delete(Application.persistentDataPath + "/" + "version.zip");

        // Each completed package starts the next one; the finish callback fires once the queue is
        // empty.
        if (lst.Count > 0)
        {
            startDownLoad();
        }
        else
        {
            if (_funcFinishCallBack != null)
                _funcFinishCallBack(true);
        }
    }

    /// <summary>
    /// 远程资源加载
    /// </summary>
    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        // The callback runs whether or not the request succeeded, and the WWW is disposed only
        // after it returns.
        var www = new WWW(url);
        yield return www;
        if (finishFun != null)
        {
            finishFun(www);
        }
        www.Dispose();
    }

    #region


    /// <summary>  
    /// 解压功能(解压压缩文件到指定目录)  
    /// </summary>  
    /// <param name="zipFilePath">待解压的文件</param>  
    /// <param name="unZipDir">指定解压目标目录</param>  
    /// <param name="err">错误信息</param>  
    /// <returns>解压结果</returns>  
    public static bool UnZipFile(string zipFilePath, string unZipDir, out string err)
    {
        // Failures are reported through the false return value and err, not by throwing.
        // Exceptions raised during extraction are caught and their message is copied into err.
        err = String.Empty;//错误默认为空

        if (zipFilePath == string.Empty)
        {
            //压缩文件名不能为空
            err = "压缩文件不能为空！";
            return false;
        }

        if (!File.Exists(zipFilePath))
        {
            //压缩文件不存在
            err = "压缩文件不存在！";
            return false;
        }

        //解压文件夹为空时默认与压缩文件同一级目录下，跟压缩文件同名的文件夹
        if (unZipDir == string.Empty)
        {
            // An empty target means a sibling folder named after the zip, so "/data/pkg.zip"
            // extracts into "/data/pkg".
            unZipDir = zipFilePath.Replace(Path.GetFileName(zipFilePath), Path.GetFileNameWithoutExtension(zipFilePath));
        }

        if (!unZipDir.EndsWith("/") && !unZipDir.EndsWith("\\"))
        {
            unZipDir += "/";
        }

        if (!Directory.Exists(unZipDir))
        {
            Directory.CreateDirectory(unZipDir);
        }

        try
        {

            // The full path gets a trailing separator so the prefix test below cannot match a
            // sibling folder such as "/data/pkg2" when the base is "/data/pkg".
            string baseDir = Path.GetFullPath(unZipDir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry zipEntry;
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    String directoryName = Path.GetDirectoryName(zipEntry.Name);
                    String fileName = Path.GetFileName(zipEntry.Name);
                    string entryPath = Path.GetFullPath(Path.Combine(unZipDir, zipEntry.Name));
                    // Entries whose resolved path falls outside the target directory are skipped
                    // without being written.
                    if (!entryPath.StartsWith(baseDir, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    if (directoryName.Length > 0)
                    {
                        Directory.CreateDirectory(unZipDir + directoryName);
                    }

                    if (!unZipDir.EndsWith("/") && !unZipDir.EndsWith("\\"))
                    {
                        unZipDir += "/";
                    }

                    // Entries with an empty file name are directory entries; only their folders
                    // are created.
                    if (fileName != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(entryPath))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // ZipInputStream.Read returns only the current entry's data, so
                                // reaching 0 ends this file and the outer loop moves to the next
                                // entry.
                                size = zipInputStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }


        }
        catch (Exception ex)
        {
            err = ex.Message;
            return false;
        }

        return true;
    }
    #endregion

}
