/*
 * Caches a window handle and its IME handle at start, then after each frame's updates turns the
 * IME off whenever it reports on.
 */
using UnityEngine;
public class CInputMethodManager : MonoBehaviour
{
    private System.IntPtr handle;
    private System.IntPtr imm;
    // Use this for initialization
    void Start()
    {
        handle = CWin32Help.GetProcessWnd();
        imm = CWin32Help.GetIme(handle);
    }
    public void LateUpdate()
    {
        if (CWin32Help.GetImeStatus(imm))
        {
            CWin32Help.SetImeStatus(imm, false);
        }
    }
}
