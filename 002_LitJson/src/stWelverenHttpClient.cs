/*
 * Sends commands to the native HTTP library as encoded bytes in unmanaged memory, together with a
 * callback the native side uses to report back. AsyncDownloadZip and DownloadFile each build a
 * command line, copy it into an AllocHGlobal buffer, pass the pointer and byte count, and free the
 * buffer once the native call returns. Replies and log lines arrive through OnHttpRespone
 * delegates, which copy the bytes out, decode them as ASCII and log them. Each public static
 * method catches exceptions and logs them instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Bridge to the stWelverenHttpClient native library, which takes '#'-separated key=value command
/// lines plus a response callback.
/// </summary>
public class stWelverenHttpClient
{
	[DllImport("stWelverenHttpClient",
					EntryPoint = "SdkHttp_AsyncDownloadZip",
						CallingConvention = CallingConvention.Cdecl, 
						CharSet = CharSet.Ansi)]
	private static extern void SdkHttp_AsyncDownloadZip( [MarshalAs(UnmanagedType.LPArray)] IntPtr strCmdline, int len, OnHttpRespone pOnHttpResponeFunc);

	/// <summary>
	/// The native side calls this with a pointer to message bytes and their count; the handlers
	/// here read exactly len bytes and never look for a terminator.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnHttpRespone( [MarshalAs(UnmanagedType.LPArray)] IntPtr msg , int len );
	
	private static OnHttpRespone mOnHttpRespone;
	/// <summary>
	/// Set to HttpPrintLog on the first AsyncDownloadZip call, and re-registered on every such
	/// call, which replaces any function installed through SetLocalPrint.
	/// </summary>
	private static OnHttpRespone m_LocalPrintFunc;

	public static void AsyncDownloadZip(string url, string path, string lang = "zhCN", OnHttpRespone respone = null)
	{
		try
		{
			// With url "U", path "/data/" and the default lang, the result is
			// "url=U#funCode=HttpGet#path=/data/zipTxt.txt#languague=zhCN".
			string cmdline = "url=" + url;
			cmdline += "#funCode=HttpGet";
			// path is joined to the file name with no separator, so it must end with one for the
			// file to land inside that directory.
			cmdline += "#path=" + path + "zipTxt.txt";
			cmdline += "#languague=" + lang;

			D.Log("AsyncDownloadZip: " + cmdline);
			
			// Encoding is UTF-8 here, so a non-ASCII character becomes several bytes, and the
			// count passed below is a byte count, not a character count.
			byte[] bytesData = Encoding.UTF8.GetBytes(cmdline);

			// One spare byte is allocated, but the native call is told only bytesData.Length, so
			// that byte is not part of the command.
			IntPtr bufPtr = Marshal.AllocHGlobal(bytesData.Length + 1);
			
			Marshal.Copy(bytesData, 0, bufPtr, bytesData.Length);
			
			D.Log("AsyncDownloadZip: " + bytesData.ToString());
			if (m_LocalPrintFunc == null)
				m_LocalPrintFunc = HttpPrintLog;
			SetCSPrintFunc(m_LocalPrintFunc);

			// The callback is kept in a static field so it stays alive while native code may still
			// call back after this method returns.
			if (mOnHttpRespone == null)
				mOnHttpRespone = Respone;
			SdkHttp_AsyncDownloadZip(bufPtr, bytesData.Length, mOnHttpRespone);
			
			// The buffer is freed as soon as the native call returns, so the command bytes are
			// valid only for the duration of that call.
			Marshal.FreeHGlobal(bufPtr);
		}
		catch(Exception e)
		{
			D.Log(e.Message);
			D.Log(e.StackTrace);
			D.Log("SdkHttp_AsyncDownloadZip失败");
		}
	}

	[DllImport("stWelverenHttpClient",
	           EntryPoint = "HttpClient_OpenUrl",
	           CallingConvention = CallingConvention.Cdecl, 
	           CharSet = CharSet.Ansi)]
	private static extern void HttpClient_OpenUrl( [MarshalAs(UnmanagedType.LPArray)] IntPtr strCmdline, int len, OnHttpRespone pOnHttpResponeFunc);

	public static void DownloadFile(string url, string localName, OnHttpRespone respone = null)
	{
		try
		{
			// For url "U" and localName "a.bin", the command is
			// "url=U#funCode=Download#path=a.bin".
			string cmdline = "url=" + url;
			cmdline += "#funCode=Download";
			cmdline += "#path=" + localName;
			
			D.Log("OpenUrl: " + cmdline);
			
			// ASCII encoding replaces every non-ASCII character in url or localName with '?'.
			byte[] bytesData = Encoding.ASCII.GetBytes(cmdline);
			IntPtr bufPtr = Marshal.AllocHGlobal(bytesData.Length + 1);			
			Marshal.Copy(bytesData, 0, bufPtr, bytesData.Length);

			// The caller's delegate, null by default, goes straight through to native code and is
			// not stored in a field.
			HttpClient_OpenUrl(bufPtr, bytesData.Length, respone);
			
			Marshal.FreeHGlobal(bufPtr);
		}
		catch(Exception e)
		{
			D.Log(e.Message);
			D.Log(e.StackTrace);
			D.Log("HttpClient_OpenUrl失败");
		}
	}

	[DllImport("stWelverenHttpClient",
	           EntryPoint = "SetCSPrintFunc",
	           CallingConvention = CallingConvention.Cdecl, 
	           CharSet = CharSet.Ansi)]
	private static extern int SetCSPrintFunc( OnHttpRespone pOnPrintFunc);

	[DllImport("stWelverenHttpClient",
			   	EntryPoint = "SdkHttp_Quit",
		   			CallingConvention = CallingConvention.Cdecl, 
		   			CharSet = CharSet.Ansi)]
	private static extern void HttpClient_Quit();

	/// <summary>
	/// Failures such as a missing native library are logged rather than rethrown.
	/// </summary>
	public static void Quit()
	{
		try
		{
		    HttpClient_Quit();
		}
		catch(Exception e)
		{
			D.Log(e.Message);
			D.Log(e.StackTrace);
			D.Log("SdkHttp_Quit失败");
		}
	}
	
	public static void HttpPrintLog([MarshalAs(UnmanagedType.LPArray)] IntPtr resultPtr, int length)
	{
		try
		{
			string resultStr = string.Empty;
			
			// length is used as the byte count: 0 gives an empty string, and a negative value
			// makes the allocation throw, which the catch below logs.
			byte[] destBytes = new byte[length];
			
			Marshal.Copy(resultPtr, destBytes, 0, length);
			
			resultStr = Encoding.ASCII.GetString(destBytes);
			
			D.Log("Respone: " + resultStr);
		}
		catch(Exception e)
		{
			D.Log(e.Message);
			D.Log(e.StackTrace);
			D.Log("SdkHttp_Quit失败");
		}
	}
	/// <summary>
	/// The default reply handler kept in mOnHttpRespone; it decodes and logs the bytes the same way
	/// HttpPrintLog does and returns nothing to native code.
	/// </summary>
	public static void Respone([MarshalAs(UnmanagedType.LPArray)] IntPtr resultPtr, int length)
	{
		try
		{
			string resultStr = string.Empty;
			
			byte[] destBytes = new byte[length];		
			Marshal.Copy(resultPtr, destBytes, 0, length);
			resultStr = Encoding.ASCII.GetString(destBytes);
			D.Log("Respone: " + resultStr);
		}
		catch(Exception e)
		{
			D.Log(e.Message);
			D.Log(e.StackTrace);
			D.Log("SdkHttp_Quit失败");
		}
	}

	Queue<string> m_ResponeQueue = new Queue<string>();

	public void UpdateRespone()
	{
		
	}

	/// <summary>
	/// Registers the caller's function as the native print callback, but the next AsyncDownloadZip
	/// call replaces it with HttpPrintLog.
	/// </summary>
	public static void SetLocalPrint(OnHttpRespone pOnPrintFunc)
	{
		try
		{
			D.Log("SetLocalPrint: ");
			SetCSPrintFunc(pOnPrintFunc);
		}
		catch(Exception e)
		{
			D.Log(e.Message);
			D.Log(e.StackTrace);
			D.Log("SetLocalPrint 失败");
		}
	}
}
