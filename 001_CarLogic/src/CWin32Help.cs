/*
 * Wraps user32 and imm32 calls. They find this process's top-level window and read or switch a
 * window's input method open state. GetProcessWnd yields the window handle that GetIme takes, and
 * the context handle from GetIme is what GetImeStatus and SetImeStatus take.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Win32 窗口与输入法
/// </summary>
public static class CWin32Help
{
    private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern bool EnumWindows(EnumWindowsProc proc, IntPtr lParam);
    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
    [DllImport("user32.dll")]
    private static extern IntPtr GetParent(IntPtr hWnd);
    [DllImport("imm32.dll")]
    private static extern IntPtr ImmGetContext(IntPtr hWnd);
    [DllImport("imm32.dll")]
    private static extern bool ImmGetOpenStatus(IntPtr himc);
    [DllImport("imm32.dll")]
    private static extern bool ImmSetOpenStatus(IntPtr himc, bool open);

    /// <summary>
    /// 本进程的顶层窗口
    /// </summary>
    public static IntPtr GetProcessWnd()
    {
        IntPtr found = IntPtr.Zero;
        uint pid = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;
        // EnumWindows stops as soon as the callback returns false, so the first parentless window
        // owned by this process wins. IntPtr.Zero comes back when none matches.
        EnumWindows((hWnd, lParam) =>
        {
            uint id;
            GetWindowThreadProcessId(hWnd, out id);
            // Windows of other processes, and windows with a parent, return true to keep the
            // enumeration going.
            if (id != pid || GetParent(hWnd) != IntPtr.Zero)
                return true;
            found = hWnd;
            return false;
        }, IntPtr.Zero);
        return found;
    }

    public static IntPtr GetIme(IntPtr hWnd)
    {
        return ImmGetContext(hWnd);
    }

    public static bool GetImeStatus(IntPtr himc)
    {
        return ImmGetOpenStatus(himc);
    }

    public static void SetImeStatus(IntPtr himc, bool open)
    {
        ImmSetOpenStatus(himc, open);
    }
}
