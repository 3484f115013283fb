/*
 * Wraps the native voice engine as a singleton. It records, plays, uploads, downloads, converts
 * speech to text and reads file info, and it keeps a static map from server file id to local cache
 * path. Each asynchronous call stores its caller's callback in one field per kind, and the
 * engine's completion events are routed to that field. A newer call of the same kind therefore
 * replaces the previous callback. In the editor, or when the engine instance is missing, calls
 * return -999 and no native call is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using bellera;
using norlarel;

public class VoiceManager : Singleton<VoiceManager>, IInit
{
	/// <summary>
	/// Cached chat voice directory; null until first use and reset to null by DeleteFilesDir so it
	/// is rebuilt.
	/// </summary>
	private static string fileDir = null;
	/// <summary>
	/// Maps server file id to the local file path; filled by AddRecordFile and read by playback to
	/// skip downloads.
	/// </summary>
	public static Dictionary<string, string> voiceFileDic = new Dictionary<string,string>();


	/// <summary>
	/// 上传回调
	/// </summary>
	private Action<int, string, string> callbackUpload;

	/// <summary>
	/// 下载回调
	/// </summary>
	private Action<int, string, string> callbackDownload;

	/// <summary>
	/// 播放录音回调
	/// </summary>
	private Action<int, string> callbackPlay;

	/// <summary>
	/// 转文字回调
	/// </summary>
	private Action<int, string, string> callbackToText;



	/// <summary>
	/// 监听录音结束  消息
	/// </summary>
	private IMessageVoice MsgVoice;


	/// <summary>
	/// If the first fetch leaves MsgVoice null, the second block tries once more and subscribes the
	/// events if that attempt succeeds.
	/// </summary>
	void IInit.Init ()
	{
		if (MsgVoice ==  null)
		{
			MsgVoice = MessageVoiceEngine.getinstance().GetMessageVoice();
			InitMessageVoice();
		}

		if (MsgVoice == null)
		{
			MsgVoice = MessageVoiceEngine.getinstance().GetMessageVoice();
			InitMessageVoice();
		}
	}


	private void InitMessageVoice()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        

			if (MsgVoice != null)
			{
				// 去重
				MsgVoice.OnUploadFileComplete -= UploadReccordFileCompleteHandler;
				MsgVoice.OnDownloadRecordFileComplete -= DownloadRecordFileCompleteHandler;
				MsgVoice.OnPlayRecordFilComplete -= PlayRecordFilCompleteHandler;
				MsgVoice.OnSpeechToText -= SpeechToTextHandler;

				MsgVoice.OnUploadFileComplete += UploadReccordFileCompleteHandler;
				MsgVoice.OnDownloadRecordFileComplete += DownloadRecordFileCompleteHandler;
				MsgVoice.OnPlayRecordFilComplete += PlayRecordFilCompleteHandler;
				MsgVoice.OnSpeechToText += SpeechToTextHandler;
			}
			else
			{
				D.LogError("== chat voice get instance fail !!!");
			}
	}

	public static string GetChatVoiceDir()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return string.Empty;
        }
        
        // Resolved lazily; the existence check below also runs on later calls, so a directory
        // removed after caching is recreated.
        if (string.IsNullOrEmpty(fileDir))
		{
			fileDir = PathExtensions.Combine(Application.temporaryCachePath, "chatVoice");
			if (!Directory.Exists(fileDir))
			{
				DirectoryInfo info = Directory.CreateDirectory(fileDir);
				D.Log("== chat voice == create directory = " + info.FullName);
			}
		}

		if (!Directory.Exists(fileDir))
		{
			DirectoryInfo info = Directory.CreateDirectory(fileDir);
			D.Log("== chat voice == create directory = " + info.FullName);
		}

		// Creation failure is only logged; the path is still returned.
		if (!Directory.Exists(fileDir) )
		{
			D.LogError("== chat voice == create directory fail");
		}

		return fileDir;
	}

	public static string GetVoiceFileCachePath(string fileName)
	{
		string dirChatVoice = GetChatVoiceDir();
		string filePath = PathExtensions.Combine(dirChatVoice, fileName);

		return filePath;
	}

	/// <summary>
	/// 删除单个录音文件
	/// </summary>
	/// <param name="fileId"></param>
	public static void DeleteRecordFileById(string fileId)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
        // The map entry is removed only when the file exists and deletes without error; a missing
        // file leaves the entry in place.
        if (voiceFileDic .ContainsKey(fileId))
        {
			string filePath = voiceFileDic[fileId];
			if (File.Exists(filePath))
			{
				try
				{
					File.Delete(filePath);
					voiceFileDic.Remove(fileId);
				}
				catch (Exception ex)
				{
					D.LogError("== chat voice == delete file has error : " + ex.Message);
				}
			}
		}
		else
		{
			D.LogError("== chat voice == donnot have this file: fileId = " + fileId);
		}
	}

	/// <summary>
	/// 删除音频文件
	/// </summary>
	public static void DeleteFilesDir()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		string dirPath = PathExtensions.Combine(Application.temporaryCachePath, "chatVoice");
		// Nothing happens, not even clearing the map, if the directory is already gone.
		if (Directory.Exists(dirPath))
		{
			try
			{
				// 先停止录音  在删除目录
				Singleton<VoiceManager>.instance.StopRecord();
				Singleton<VoiceManager>.instance.StopPlayRecord();

				Directory.Delete(dirPath, true);

			}
			catch (Exception ex)
			{
				D.LogError("== chat voice == delete directory fail : " + ex.Message);
			}
			finally
			{
				// Runs even when deletion fails, so the directory path is re-resolved and no stale
				// id maps to a deleted file.
				fileDir = null;
				voiceFileDic .Clear ();
			}
		}
	}




	public int StartRecord(string filePath)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            // -999 is this class's own error code for the editor and for a missing engine; callers
            // treat any non-zero value as failure.
            return -999;
        }
        
		D.Log("== MsgVoice == StartRecord： filePath = " + filePath);
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
		return MsgVoice.StartRecording(filePath, false);
	}
	
	public int StopRecord()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == StopRecord ");
		if (MsgVoice == null)
		{
            D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
        return MsgVoice.StopRecording();
	}
	
	public int PlayRecord(string filePath, Action<int, string> ac = null)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == PlayRecord： filePath = " + filePath);
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
		
		// Stored before the call, replacing any earlier play callback, so only the latest caller
		// hears the finish event.
		callbackPlay = ac;
		return MsgVoice.PlayRecordedFile(filePath);
	}
	
	public int StopPlayRecord()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == StopPlayRecord ");
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
		return MsgVoice.StopPlayFile();
	}
	
	public int UploadFile(string filePath, int msTime, Action<int, string, string> ac = null)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == UploadFile： filePath = " + filePath + "\ttime = " + msTime);
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
		
		// Replaces any earlier upload callback; overlapping uploads all report to the newest
		// caller.
		callbackUpload = ac;
		return MsgVoice.UploadRecordedFile( filePath,msTime);
	}
	
	
	public int DownLoadFile(string fileId, string filePath, int msTime, Action<int, string, string> ac = null)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == DownLoadFile： filePath = " + filePath + "\tfileId = " + fileId + "\ttime = " + msTime);
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
		
		
		// Replaces any earlier download callback, so each result goes to the latest caller, which
		// compares file ids itself.
		callbackDownload = ac;

		return MsgVoice.DownloadRecordedFile(fileId,filePath,msTime);

	}
	
	/// <summary>
	/// Defaults: language 0 and a 60000 ms timeout; the controller passes its own timeout.
	/// </summary>
	public int SpeechToText(string fileId, int language = 0, int msTimeout = 60000, Action<int, string, string> ac = null)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == SpeechToText: fileId = " + fileId);
		
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}
		
		// Replaces any earlier speech callback, so only the newest request receives a result.
		callbackToText = ac;
		return MsgVoice.SpeechToText(fileId, language, msTimeout);

	}
	
	
	public int GetFileInfo(string filePath, ref int size, ref int lengthSec)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return -999;
        }
        
		D.Log("== MsgVoice == GetFileInfo： filePath = " + filePath);
		if (MsgVoice == null)
		{
			D.LogError("== MsgVoice == IMessageVoice is null");
			return -999;
		}

		// The engine writes into one-element arrays, and the values are copied back into the ref
		// parameters.
		int[] sizeTemp = {0};  // 最简单的复制 内存数据 而不改变指针类型 
		float[] lengthSecTemp = {0};
		
		int rtCode = MsgVoice.GetFileParam(filePath, sizeTemp, lengthSecTemp);
		size = sizeTemp[0];
		// Rounded up to whole seconds, so 0.4 s becomes 1 and 3.2 s becomes 4.
		lengthSec = Mathf.CeilToInt(lengthSecTemp[0]);
		
		String logStr = "file:" + filePath + "\tbytes:" + size + "\tseconds:" + lengthSec;
		
		return rtCode;
	}





	private void UploadReccordFileCompleteHandler(int code, string filePath, string fileid)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		// Both success and failure reach the caller, which checks the code to tell them apart.
		if (code != (int)Const.CALLBACK_UPLOAD_COMPLETE)
		{
			D.LogError("== MsgVoice == upload callback has error, rtCode = " + code);
			if (callbackUpload != null)
			{
				callbackUpload(code, filePath, fileid);
			}
		}
		else
		{
			D.Log("== MsgVoice == upload callback success");
			if (callbackUpload != null)
			{
				callbackUpload(code, filePath, fileid);
			}
		}
	}
	
	private void DownloadRecordFileCompleteHandler(int code, string filePath, string fileId)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		if (code != (int)Const.CALLBACK_DOWNLOAD_COMPLETE)
		{
			D.LogError("== MsgVoice == download callback has error, rtCode = " + code);
			if (callbackDownload != null)
			{
				callbackDownload(code, filePath, fileId);
			}
		}
		else
		{
			D.Log("== MsgVoice == download callback success");
			if (callbackDownload != null)
			{
				callbackDownload(code, filePath, fileId);
			}
		}
	}
	
	private void PlayRecordFilCompleteHandler(int code, string filePath)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		// Unlike upload and download, a failed playback is only logged and the stored callback is
		// not invoked.
		if (code != (int)Const.CALLBACK_PLAYBACK_COMPLET)
		{
            D.LogError("== MsgVoice == playRecord callback has error, rtCode = " + code);
        }
        else
		{
			D.Log("== MsgVoice == playRecord callback success");
			if (callbackPlay != null)
			{
				callbackPlay(code, filePath);
			}
		}
	}
	
	private void SpeechToTextHandler(int code, string fileId, string result)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		// A failed conversion is only logged; the stored callback fires only on success.
		if (code != (int)Const.CALLBACK_SPEECH_COMPLETE)
		{
            D.LogError("== MsgVoice == SpeechToText callback has error, rtCode = " + code);
        }
        else
		{
			D.Log("== MsgVoice == SpeechToText callback success");
			if (callbackToText != null)
			{
				callbackToText(code, fileId, result);
			}
		}
	}



	/// <summary>
	/// 录音文件存储在恒读
	/// </summary>
	/// <param name="fileId">File identifier.</param>
	/// <param name="fileFullPath">File full path.</param>
	public static void AddRecordFile(string fileId,string fileFullPath)
	{
        // Works as an upsert: a repeated id keeps only the newest path.
        if (voiceFileDic.ContainsKey(fileId))
        {
            voiceFileDic[fileId] = fileFullPath;
        }
        else
		{
			voiceFileDic.Add(fileId,fileFullPath);
		}
	}
}
