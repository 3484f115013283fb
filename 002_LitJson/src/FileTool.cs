/*
 * Static helpers for the file system and asset paths: recursive listing and regex search;
 * creating, copying, moving and deleting files and folders; MD5 hashing; and resolving asset
 * bundle locations per platform. Listing goes through GetAllSubPaths, which returns paths with
 * forward slashes. Several write helpers first call CreateDirectoryIfNoExists, which accepts
 * either a file or a folder path through GetDirectoryPath. Folder copies run an external command
 * through CommandExecutor. GetReadAssetUrl lazily loads localFileMd5Table on Android and otherwise
 * checks StreamingAssets and a versioned folder under persistentDataPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System.Text.RegularExpressions;
using UnityEngine;

public class FileTool
{

    // 搜索文件夹下所有带指定后缀的文件,并搜索其中匹配的文本
    public static Dictionary<string, List<Match>> FindRegexInFolderFiles(string rootDir, Regex searchRegex,string ext=null)
    {
        // Every file that passes the extension test gets an entry, even with an empty match list.
        // ext is compared with a case-sensitive EndsWith, and the full text of each such file is
        // read into memory.
        Dictionary<string, List<Match>> ret = new Dictionary<string, List<Match>>();

        // With no extension argument this lists every file below rootDir, at any depth.
        List<string> filePathList = GetAllSubFilePaths(rootDir);

        foreach (var filePath in filePathList)
        {
            if (string.IsNullOrEmpty(ext) || filePath.EndsWith(ext))
            {
                ret[filePath] = new List<Match>();

                string fileContent = File.ReadAllText(filePath);

                MatchCollection matchCollection = searchRegex.Matches(fileContent);
                if (matchCollection.Count > 0)
                {

                    for  (int i = 0;i < matchCollection.Count;i++)
                    {
                        ret[filePath].Add(matchCollection[i]);
                    }
                }
            }
        }
        return ret;
    }

    // 获取所有子目录及文件
    public static List<string> GetAllSubDirPaths(string sourceDir,FileSearchFilter searchFilter = null)
    {
        // Passing null types makes GetAllSubPaths run a single pass that lists every folder at any
        // depth.
        return GetAllSubPaths(sourceDir, null, searchFilter, false);
    }


    public static List<string> GetAllSubFilePaths(string sourceDir,string extTypes = null, FileSearchFilter searchFilter = null)
    {
        // extTypes may hold several extensions separated by '|' or ','.
        return GetAllSubPaths(sourceDir,extTypes,searchFilter,true);
    }

    // 获取指定文件夹下所有的文件 ext 文件后缀
    private static List<string>  GetAllSubPaths(string sourceDir,  string extTypes = null,FileSearchFilter searchFilter = null, bool searchFile = true)
    {
        // 使用方法 GetAllSubFilePaths(assetsResFolder, ".bundle|.gj|.cgc|dc")
		if (!Directory.Exists(sourceDir))
        {
            // A missing folder is only logged, and callers get an empty list.
            D.LogWarning("目录不存在: {0}", sourceDir);
			return new List<string>();
        }

        if (extTypes == null)
        {
            // No filter means one pass with the pattern "*", which becomes "*.*" below.
            extTypes = "*";
        }
        extTypes = extTypes.Replace(',', '|');
        string[] types = extTypes.Split('|');
        List<string> result = new List<string>();
        foreach (var ext in types)
        {

            string[] folders = null;
            if (searchFile)
            {
                string searchPattern = ext;
                // An entry without a dot is treated as a bare extension, so "bundle" becomes
                // "*.bundle"; an entry containing a dot is used as the search pattern as given.
                // Each entry is a separate full scan, so overlapping entries produce duplicate
                // paths.
                if (!searchPattern.Contains("."))
                {
                    searchPattern = "*."+ searchPattern;
                }
                folders = Directory.GetFiles(sourceDir, searchPattern, SearchOption.AllDirectories);

            }
            else
            {
                folders = Directory.GetDirectories(sourceDir, "*", SearchOption.AllDirectories);
            }

            foreach (string path in folders)
            {
                if (searchFilter == null || searchFilter(path))
                {
                    // Any path containing .svn anywhere is dropped, and backslashes are converted
                    // to '/'.
                    if (!path.Contains(".svn"))
                    {
                        result.Add(path.Replace("\\", "/"));
                    }
                }

            }

        }
        return result;
    }
    //  获取目录下的所有子目录名称
    public static List<string> GetSubDirectorys(string sourceDir, SearchOption option = SearchOption.AllDirectories)
	{
		// Only final folder names are returned, not paths, so with the default recursive search,
		// equal names at different depths appear more than once.
		List<string> subDirectorys = new List<string>();
		string[] folders = Directory.GetDirectories(sourceDir, "*", option);
		foreach (string path in folders)
		{
			string dirName = Path.GetFileName(path);
            subDirectorys.Add(dirName);
		}
        return subDirectorys;
	}

    //  获取目录，如果是目录，直接返回，否则String.GetDirectoryName
	public static string GetDirectoryPath(string filePath)
	{
		// A path with no extension is taken as a folder and returned whole, so a folder whose name
		// contains a dot is treated as a file. For a file, the part before the last '/' is
		// returned: a normalized "a/b/c.txt" gives "a/b", and "c.txt" gives string.Empty.
		string lowerCaseFilePath  = PathExtensions.Normalize(filePath);
        string fileExt = Path.GetExtension(lowerCaseFilePath);
		if (String.IsNullOrEmpty(fileExt))
        {
            // folder
            return lowerCaseFilePath;
        }
	

        if (lowerCaseFilePath.Contains("/"))
		{
            string dirname = lowerCaseFilePath.Substring(0, lowerCaseFilePath.LastIndexOf("/", StringComparison.Ordinal));
			return dirname;
		}
		return string.Empty;
	}

    public static bool CreateDirectoryIfNoExists(string path)
    {
        // Accepts a file or a folder path. Parents are created first by recursing on the parent
        // folder, and the recursion ends once an existing ancestor is reached. Any exception is
        // logged and reported as false rather than thrown.
        string dirName = GetDirectoryPath(path);
        try
        {
            string trimmedDir = dirName;
            // The trailing '/' is removed so that GetDirectoryName returns the real parent and not
            // the folder itself.
            if (trimmedDir.EndsWith("/"))
            {
                trimmedDir = trimmedDir.Substring(0, trimmedDir.Length - 1);
            }

            string parentPath = System.IO.Path.GetDirectoryName(trimmedDir);
            if (false == Directory.Exists(parentPath))
                CreateDirectoryIfNoExists(parentPath);

            if (false == Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);
        }
        catch (Exception e)
        {
            D.LogError(e.Message);
            return false;
        }
        return true;
    }

    public static void DeleteFiles(string srcPath)

    {

        try

        {

            // Empties srcPath but keeps the folder itself. Subfolders are deleted recursively, and
            // exceptions reach the caller.
            DirectoryInfo dir = new DirectoryInfo(srcPath);

            FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录

            foreach (FileSystemInfo entry in fileinfo)

            {

                if (entry is DirectoryInfo)            //判断是否文件夹

                {

                    DirectoryInfo subdir = new DirectoryInfo(entry.FullName);

                    subdir.Delete(true);          //删除子目录和文件

                }

                else

                {

                    System.IO.File.Delete(entry.FullName);      //删除指定文件

                }

            }

        }

        catch (Exception)

        {

            throw;

        }

    }


	//  文件/文件夹删除
    public static void Delete(string path)
    {
        if (System.IO.File.Exists(path))
        {
            // Attributes are reset first so that a read-only file can be deleted. A missing path
            // does nothing.
            System.IO.File.SetAttributes(path, FileAttributes.Normal);
            System.IO.File.Delete(path);
        }
        else if (Directory.Exists(path))
        {
            System.IO.Directory.Delete(path, true);
        }
    }
	


	// move file or dir, and clean dest before move  
	public static void Move(string sourcePath, string destPath)
	{
		// The destination is removed first because File.Move and Directory.Move fail when it
		// exists. A missing source does nothing.
		if (File.Exists(sourcePath))
		{
			Delete(destPath);
			File.Move(sourcePath, destPath);
		}
		else if (Directory.Exists(sourcePath))
		{
			Delete(destPath);
			Directory.Move(sourcePath, destPath);
		}
	}

	// 清理目录,包括子目录 
	public static void Clean(string path)
	{
		// Replaces an existing folder with an empty one; a missing path is not created.
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
			Directory.CreateDirectory(path);
		}
	}

    /// <summary>
    /// 删除空文件夹
    /// </summary>
    /// <param name="pathRoot">路径路径.</param>
    public static bool CleanEmptyDir(string pathRoot)
    {
        // A missing folder counts as cleaned.
        if (!Directory.Exists(pathRoot))
            return true;

        string[] folders = Directory.GetDirectories(pathRoot);
        bool isProcess = true;
        foreach (var folder in folders)
        {
            // The recursive call comes first in the && so that every child is visited even after
            // one is found non-empty. Any non-empty child keeps this folder, and all its
            // ancestors, from being deleted.
            isProcess = CleanEmptyDir(folder) && isProcess;
        }
        if (!isProcess)
            return false;

        // 没有子文件夹
        string[] files = Directory.GetFiles(pathRoot);
        bool isEmpty = true;
        foreach (var file in files)
        {
            // Unity .meta files do not count as content and are deleted along with the folder.
            if (file.EndsWith(".meta"))
            {
                continue;
            }
            isEmpty = false;
            break;
        }
        if (isEmpty)
        {
            Directory.Delete(pathRoot, true);
            D.Log(string.Format("删除文件夹: {0}", pathRoot));
            return true;
        }
        return false;
    }

    // 保存文件，如没有父目录自动创建
    public static bool SaveFileAutoCreateDir(string filePath, string contents)
	{
		// Returns false if the folder cannot be created or the write fails; an existing file is
		// overwritten.
		if (CreateDirectoryIfNoExists(filePath))
		{
			try
			{
				File.WriteAllText(filePath, contents);
			}
			catch (Exception e)
			{
                D.LogError(e.Message);
				return false;
			}
			return true;
		}
		return false;
	}

    // 保存文件，如没有父目录自动创建
    public static bool SaveFileAutoCreateDir(string filePath, byte[] contents)
    {
        if (CreateDirectoryIfNoExists(filePath))
        {
            try
            {
                File.WriteAllBytes(filePath, contents);
            }
            catch (Exception e)
            {
                D.LogError(e.Message);
                return false;
            }
            return true;
        }
        return false;
    }
    //  sourcePath and destPath are same
    public static void CopyDirectorySame(string sourceDirName, string destDirName)
    {
        // The destination is emptied first, so files that are absent from the source do not
        // survive. Clean only acts if the destination already exists.
        Clean(destDirName);
        CopyDirectory(sourceDirName, destDirName);
    }

    public static void Copy(string sourceName, string destName, bool overwrite)
    {
        // 目标是文件夹的时候做拷贝
        D.Log("Copy {0} -> {1}", sourceName, destName);

        // Folders are copied by an external command, XCOPY on PC and cp elsewhere, and the
        // overwrite flag is not used on this branch. The "/." suffix makes cp copy the contents of
        // the source into destName rather than creating a nested folder.
        if (Directory.Exists(sourceName))
        {
            FileTool.CreateDirectoryIfNoExists(destName);
            CommandExecutor.Exec(CommandExecutor.IsPc() ?
                string.Format(@"XCOPY ""{0}"" ""{1}"" /Y /E /F /I", sourceName, destName) :
                string.Format("cp -rf {0} {1}", QuoteShellArg(sourceName + "/."), QuoteShellArg(destName)));
        }
        else if (File.Exists(sourceName))
        {
            // A destination without an extension is created as a folder, which the next check then
            // detects, so Copy("a/x.txt", "out", ...) writes out/x.txt. A destination with an
            // extension only gets its parent created.
            FileTool.CreateDirectoryIfNoExists(destName);
            if (Directory.Exists(destName))
            {
                destName = PathExtensions.Combine(destName, Path.GetFileName(sourceName));
            }
            File.Copy(sourceName, destName, overwrite);
        }
        else
        {
            D.LogError("Copy Failure 源路径不存在: {0}", sourceName);
        }

    }

    // 单引号包裹 shell 参数
    private static string QuoteShellArg(string value)
    {
        // Each embedded quote closes the quoting, adds an escaped quote and reopens it: it's
        // becomes 'it'\''s'.
        return "'" + value.Replace("'", "'\\''") + "'";
    }

    public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs = true, bool overwrite = true)
    {
        // Get the subdirectories for the specified directory.  
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);
        // Throws when the source is missing, unlike the helpers here that only log.
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
        }
        CreateDirectoryIfNoExists(destDirName);

        // Get the files in the directory and copy them to the new location.  
        FileInfo[] files = dir.GetFiles();
        // Files are copied first, then each subfolder recursively with copySubDirs forced to true.
        foreach (FileInfo file in files)
        {
            string tempPath = PathExtensions.Combine(destDirName, file.Name);
            file.CopyTo(tempPath, overwrite);
        }

        // If copying subdirectories, copy them and their contents to new location.  
        if (copySubDirs)
        {
            DirectoryInfo[] dirs = dir.GetDirectories();
            foreach (DirectoryInfo subdir in dirs)
            {
                string tempPath = PathExtensions.Combine(destDirName, subdir.Name);
                CopyDirectory(subdir.FullName, tempPath,true,overwrite);
            }
        }
    }


    //  文件Md5
    public static string GetFileMd5(string filePath)
    {
        // A missing file gives string.Empty; otherwise the result is 32 uppercase hex digits with
        // no separators.
        if (!File.Exists(filePath))
        {
            return string.Empty;
        }
        using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            System.Security.Cryptography.MD5 md5 = MD5.Create();
            byte[] hashByteArray = md5.ComputeHash(fs);
            StringBuilder tmpStrBuilder = new StringBuilder();
            foreach (byte curByte in hashByteArray)
            {
                tmpStrBuilder.Append(curByte.ToString("X2"));
            }
            return tmpStrBuilder.ToString();
        }
    }

	public static string GetMd5(string text)
    {
        //实例化一个md5对像   
        MD5 md5 = MD5.Create();
        // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　 
        byte[] hashByteArray = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
        // BitConverter yields dash-separated pairs, 47 characters in all, which is a different
        // format from GetFileMd5 and CreateHash.
        return BitConverter.ToString(hashByteArray);
    }

    public static string CreateHash(byte[] bytes)
    {
        // Uses the same uppercase, unseparated format as GetFileMd5, so the two results can be
        // compared directly for the same bytes.
        System.Security.Cryptography.MD5 md5 = MD5.Create();
        byte[] hashByteArray = md5.ComputeHash(bytes);
        StringBuilder tmpStrBuilder = new StringBuilder();
        foreach (byte curByte in hashByteArray)
        {
            tmpStrBuilder.Append(curByte.ToString("X2"));
        }
        return tmpStrBuilder.ToString();
    }

    public static string UpperFileName(string filePath)
    {
        // Only the last segment goes through ToFirstUpper, after a trailing '/' is trimmed. The
        // path must still contain a '/', since a lastSlash of -1 makes Substring(0, -1) throw.
        filePath = PathExtensions.Normalize(filePath);
        filePath = filePath.TrimEnd('/');
        int lastSlash = filePath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
        return PathExtensions.Combine(filePath.Substring(0, lastSlash), filePath.Substring(lastSlash + 1).ToFirstUpper());
    }

	// clean file data start with 0xEF,0xBB,0xBF
	public static byte[] CleanBom(byte[] bytes)
	{
		// byte order mark
		if (bytes.Length > 3 &&
			bytes[0] == 0XEF &&
			bytes[1] == 0XBB &&
			bytes[2] == 0XBF)
		{
			// Stripping needs more than three bytes, so an array holding only the mark is returned
			// unchanged. Otherwise a new array without the first three bytes is returned, and the
			// input is left untouched.
			byte[] copy = bytes;
			bytes = new byte[bytes.Length - 3];
			Array.Copy(copy, 3, bytes, 0, bytes.Length);
		}

		return bytes;
	}

	// chmod +x
	public static void Chmod777(string path)
	{
		// Runs a recursive chmod 777 only in the macOS editor; on every other platform this does
		// nothing.
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor)
		{
			string cmd = string.Format("chmod -R 777 {0}", QuoteShellArg(path));
			D.Log("run command:"+ cmd);
			CommandExecutor.Exec(cmd);
		}
	}
    
    //  地址转文件名
    public static string UrlToFileName(string url)
    {
        url = url.Trim();
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }

        string md5Str = FileTool.GetMd5(url);

        string ext = Path.GetExtension(url).TrimStart('.');
        if (ext != "jpg" && ext != "png")
        {
            ext = "jpg";
        }                  
        return string.Format( "{0}_{1}.{2}", md5Str, Path.GetFileNameWithoutExtension(url),ext);
    }
    public static string GetDirectoryName(string path)
    {
        string dirName = Path.GetDirectoryName(path);
        // Keeps the text after the last backslash of the directory part, so "C:\a\b\f.txt" gives
        // "b". With no backslash, the whole directory string is returned.
        dirName =  dirName.Substring(dirName.LastIndexOf('\\') + 1);
        return dirName;

    }

    public static void CreateDir(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            Console.WriteLine(path + " 创建成功!");
        }
    }

    /// <summary>
    /// Holds packaged file names, each stored as both key and value. It stays null until
    /// initLocalFileMd5List runs.
    /// </summary>
    static public Hashtable localFileMd5Table = null;
    public delegate bool FileSearchFilter(string fileName);


    /// <summary>
    /// 获取真正文件的url
    /// </summary>
    /// <param name="bundleUrl"></param>
    /// <returns></returns>
    public static string GetReadAssetUrl(string bundleUrl)
    {
        // 目的全部走MD5方式，Assets/PreAssets/UI/Login/login_bg.jpg_9885f1d11b30b934b1ea5700bfe98329.bundle之类的格式
        string assetName = bundleUrl.Replace(AssetUrl.PackageBundleUrl + "/", string.Empty);

        // The bundle URL, minus the package root, is mapped by FileConfig.GetAssetBundleName to
        // the stored file name that each location below is checked for.
        string fileName = FileConfig.GetAssetBundleName(assetName);
        D.Log("keyStr={0}", assetName);
        D.Log("newFileName={0}", fileName);

        string cacheFilePath = AssetUrl.StreamingAssetsUrl + "PreAssets/" + fileName;
        D.Log("cacheFilePath={0}", cacheFilePath);
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                if (FileTool.localFileMd5Table == null)
                {
                    initLocalFileMd5List();
                }

                if (FileTool.localFileMd5Table.Contains(fileName))
                {
                    D.Log("android GetReadAssetUrl: " + cacheFilePath);
                    return cacheFilePath;
                }

                string filePath = string.Format(Application.persistentDataPath + "/{0}/" + fileName, FileConfig.ResVersion);
                D.Log("filePath={0}", filePath);
                if (File.Exists(filePath))
                {
                    D.Log("filePath2={0}", filePath);
                    return "file://" + filePath;
                }
                
                break;
            case RuntimePlatform.WindowsPlayer:
                cacheFilePath = cacheFilePath.Replace("file://", string.Empty);
                break;
            case RuntimePlatform.IPhonePlayer:
                cacheFilePath = cacheFilePath.Replace("file://", string.Empty);
                FileInfo cacheFileInfo = new FileInfo(cacheFilePath);
                if (cacheFileInfo != null && cacheFileInfo.Exists)
                {
                    cacheFilePath = "file:///" + cacheFilePath;
                    D.Log("GetReadAssetUrl: " + cacheFilePath);
                    return cacheFilePath;
                }

                string persistentFilePath = string.Format(Application.persistentDataPath + "/{0}/" + fileName, FileConfig.ResVersion);
                D.Log("filePath={0}", persistentFilePath);

                FileInfo f = new FileInfo(persistentFilePath);
                if (f.Exists)
                {
                    return "file:///" + persistentFilePath;
                }

                break;
        }


        string url = bundleUrl.Replace("file:///", string.Empty);
        string lastFix = Path.GetFileName(url);
        return url.Replace(lastFix, fileName);
    }

    /// <summary>
    /// 获取远程补丁文件的存储路径
    /// </summary>
    /// <param name="bundleUrl"></param>
    /// <returns></returns>
    public static string GetWriteFilePath(string bundleUrl)
    {
        string writePath = string.Empty;
        string assetName = bundleUrl.Replace(AssetUrl.PackageBundleUrl + "/", string.Empty);
        string fileName = FileConfig.GetAssetBundleName(assetName);
        string cacheFilePath = AssetUrl.StreamingAssetsUrl + "/PreAssets/" + fileName;
        cacheFilePath = cacheFilePath.Replace("file:///", string.Empty);
        // string.Empty means the file already ships in StreamingAssets and needs no write;
        // otherwise the path in the versioned persistent folder is returned.
        if (!File.Exists(cacheFilePath))
        {
            // 保存文件时，需要写入到Application.persistentDataPath的文件路径中
            writePath = string.Format(Application.persistentDataPath + "/{0}/" + fileName, FileConfig.ResVersion);
        }
        return writePath;
    }

    public static void initLocalFileMd5List()
    {
        // Loads only once; later calls return at once.
        if (FileTool.localFileMd5Table != null) return;

        // Reads the list packaged inside the Android application archive through a jar:file URL.
        string path = "jar:file://" + Application.dataPath + "!/assets/PreAssets/localFileMd5.txt";
        WWW www = new WWW(path);
        // Busy-waits until the download completes, blocking the calling thread meanwhile.
        while (!www.isDone)
        {
        }
        // The text is split only on '\n', so any '\r' stays part of each name and a trailing
        // newline adds an empty entry. Duplicates are skipped because Hashtable.Add throws on an
        // existing key.
        string[] fileList = www.text.Split('\n');
        localFileMd5Table = new Hashtable();
        for (int i = 0; i < fileList.Length; i++)
        {
            if (localFileMd5Table.Contains(fileList[i])) continue;
            localFileMd5Table.Add(fileList[i], fileList[i]);
        }
    }

} 
