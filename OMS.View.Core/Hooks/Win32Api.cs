/*
 * Declares the user32 functions and the mouse data layout needed to install, chain and remove a
 * Windows hook from managed code.
 */
using System.Runtime.InteropServices;

namespace OMS.View.Core.Hooks;
public class Win32Api
{
    /// <summary>
    /// Sequential layout keeps the fields in native order, so lParam from a mouse hook can be
    /// marshalled into MouseHookStruct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class MouseHookStruct
    {
        public POINT pt;
        public nint hwnd;
        public int wHitTestCode;
        public nint dwExtraInfo;
    }

    public delegate int HookProc(int nCode, nint wParam, nint lParam);

    /// <summary>
    /// The HookProc delegate passed in must stay referenced for as long as the hook is installed.
    /// If it is garbage-collected, native code calls into freed memory.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, nint hInstance, int threadId);

    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool UnhookWindowsHookEx(int idHook);

    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int CallNextHookEx(int idHook, int nCode, nint wParam, nint lParam);
}
