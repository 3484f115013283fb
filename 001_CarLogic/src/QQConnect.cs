/*
 * Wraps a native SDK library and a few Windows window calls. For a string argument, the wrapper
 * encodes it as ASCII into an unmanaged buffer, passes the buffer with its length, and frees it
 * after the call returns. SdkClient_ConncetPipe also registers OnReceiveMsg as the callback
 * through which the native side delivers messages, which are decoded and logged. The window region
 * finds this process's top-level window by enumerating windows, then brings that window to the
 * front. Each SDK wrapper catches exceptions and logs them instead of passing them on.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Text;
using System.Diagnostics;

public class QQConnect
{
    public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnSdkReceiveMsg(int nCommandID, [MarshalAs(UnmanagedType.LPArray)]IntPtr msg, int len);

    /// <summary>
    /// Keeps the callback delegate in a static field, so it stays reachable and is not
    /// garbage-collected while native code may still call it through the pointer passed at connect
    /// time.
    /// </summary>
    private static OnSdkReceiveMsg dce;

    [DllImport("weiduanSDK", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern void SdkClient_ConncetPipe([MarshalAs(UnmanagedType.LPArray)]IntPtr strCmdline, int len, OnSdkReceiveMsg pOnSdkReceiveMsgFunc);

    public static void SdkClient_ConncetPipe(string strCmdline)
    {
        try
        {
            D.Log("SdkClient_ConncetPipe: " + strCmdline);
            // Encoding.ASCII replaces any non-ASCII character with '?', so the native side only
            // ever gets 7-bit bytes. The length passed is the byte count and does not include the
            // extra byte allocated.
            byte[] data = System.Text.Encoding.ASCII.GetBytes(strCmdline);
            IntPtr ptrData = Marshal.AllocHGlobal(data.Length + 1);
            Marshal.Copy(data, 0, ptrData, data.Length);
            dce = OnReceiveMsg;
            SdkClient_ConncetPipe(ptrData, data.Length, dce);
            Marshal.FreeHGlobal(ptrData);
        }
        catch (Exception e)
        {
            D.Log(e.Message);
            D.Log(e.StackTrace);
            D.Log("连接失败");
        }
    }

    [DllImport("weiduanSDK", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern void SdkClient_ExitGame();

    public static void ExitGame()
    {
        try
        {
            SdkClient_ExitGame();
        }
        catch (Exception e)
        {
            D.Log(e.Message);
            D.Log(e.StackTrace);
        }
    }

    [DllImport("weiduanSDK", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern void SdkClient_ReqApptop();

    [DllImport("weiduanSDK", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern void SdkClient_RealNameVerify();

    public static void RealNameVerify()
    {
        try
        {
            SdkClient_RealNameVerify();
        }
        catch (Exception e)
        {
            D.Log(e.Message);
            D.Log(e.StackTrace);
        }
    }

    [DllImport("weiduanSDK", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern void SdkClient_Recharge([MarshalAs(UnmanagedType.LPArray)]IntPtr strGoods, int len);

    public static void Recharge(string goods)
    {
        try
        {
            D.Log("Recharge: " + goods);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(goods);
            IntPtr ptrData = Marshal.AllocHGlobal(data.Length + 1);
            Marshal.Copy(data, 0, ptrData, data.Length);
            SdkClient_Recharge(ptrData, data.Length);
            Marshal.FreeHGlobal(ptrData);
        }
        catch (Exception e)
        {
            D.Log(e.Message);
            D.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Copies exactly len bytes from the native pointer into a managed array, decodes them as
    /// ASCII, and logs the command id, the length and the text. No command id is acted on here.
    /// </summary>
    public static void OnReceiveMsg(int nCommandID, [MarshalAs(UnmanagedType.LPArray)]IntPtr msg, int len)
    {
        string strMsg = string.Empty;

        byte[] b = new byte[len];
        Marshal.Copy(msg, b, 0, len);
        strMsg = System.Text.Encoding.ASCII.GetString(b);

        D.Log("OnReceiveMsg nCommandID:" + nCommandID);
        D.Log("OnReceiveMsg len:" + len);
        D.Log("OnReceiveMsg:" + strMsg);
    }

    const int SC_CONNECTSUCC = 0x10000001;
    const int SC_CONNECTFAILED = 0x10000002;
    const int SC_CONNECTIONDESTROYED = 0x10000003;

    const int SC_RESPONSE_RECHARGE = 8;


    #region 窗口相关
    [DllImport("user32.dll", EntryPoint = "EnumWindows", SetLastError = true)]
    public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, uint lParam);//EnumWindows系统枚举函数

    [DllImport("user32.dll", EntryPoint = "GetParent", SetLastError = true)]
    public static extern IntPtr GetParent(IntPtr hWnd);

    [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
    public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);  //GetWindowThreadProcessId系统函数获取窗口进程ID

    [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
    public static extern void SetLastError(uint dwErrCode);  //SetLastError系统函数设置错误码

    [DllImport("user32.dll", EntryPoint = "SwitchToThisWindow", SetLastError = true)]
    private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);//SwitchToThisWindow系统函数激活窗口

    const int GWL_STYLE = -16;
    const int WS_BORDER = 1;
    [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    const int HWND_TOPMOST = -1;
    [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);//SetForegroundWindow系统函数激活窗口

    [DllImport("User32.dll", EntryPoint = "BringWindowToTop")]
    private static extern bool BringWindowToTop(IntPtr hWnd);

    /// <summary>
    /// Returns the handle of a top-level window owned by this process, or IntPtr.Zero if none is
    /// found. EnumWindows hands pid back to the callback as lParam, and the callback stops the
    /// enumeration at the first match by returning false.
    /// </summary>
    public static IntPtr GetProcessWnd()
    {
        IntPtr ptrWnd = IntPtr.Zero;
        uint pid = (uint)Process.GetCurrentProcess().Id;
        bool bResult = EnumWindows(new WNDENUMPROC(delegate(IntPtr hwnd, uint lParam)
        {
            uint id = 0;
            if (GetParent(hwnd) == IntPtr.Zero)
            {
                GetWindowThreadProcessId(hwnd, ref id);
                if (id == lParam)    // 找到进程对应的主窗口句柄
                {
                    ptrWnd = hwnd;   // 把句柄缓存起来
                    // Clearing the error code is how the caller tells a stop on a match from a
                    // real failure. Both make EnumWindows return false, but only the match leaves
                    // the error at 0.
                    SetLastError(0); // 设置无错误
                    return false;    // 返回 false 以终止枚举窗口
                }
            }

            return true;
        }), pid);

        // A true result from EnumWindows means every window was visited without a match, so Zero
        // is returned in that case as well.
        return (!bResult && Marshal.GetLastWin32Error() == 0) ? ptrWnd : IntPtr.Zero;
    }

    /// <summary>
    /// Calls three activation functions in turn on the same handle. Each is a different way of
    /// bringing the window to the foreground.
    /// </summary>
    public static void TopWindow()
    {
        IntPtr ptr = GetProcessWnd();
        SetForegroundWindow(ptr);
        BringWindowToTop(ptr);
        SwitchToThisWindow(ptr, true);
    }

    #endregion
}
