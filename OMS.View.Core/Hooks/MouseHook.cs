using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OMS.View.Core.Hooks;

/// <summary>
/// A low-level mouse hook over the whole desktop: MouseClickEvent reports each button press with its screen
/// position until UnHook is called.
/// </summary>
public class MouseHook
{
    private const int WH_MOUSE_LL = 14;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_MBUTTONDOWN = 0x0207;

    private int _hookHandle;
    // Kept in a field so the delegate lives as long as the hook.
    private Win32Api.HookProc _hookProc;

    public event EventHandler<MouseEventArgs> MouseClickEvent;

    public void SetHook()
    {
        if (_hookHandle != 0)
            return;
        _hookProc = HookCallback;
        _hookHandle = Win32Api.SetWindowsHookEx(WH_MOUSE_LL, _hookProc, Marshal.GetHINSTANCE(typeof(MouseHook).Module), 0);
    }

    public void UnHook()
    {
        if (_hookHandle == 0)
            return;
        Win32Api.UnhookWindowsHookEx(_hookHandle);
        _hookHandle = 0;
        _hookProc = null;
    }

    private int HookCallback(int nCode, nint wParam, nint lParam)
    {
        if (nCode >= 0)
        {
            var button = (int)wParam switch
            {
                WM_LBUTTONDOWN => MouseButtons.Left,
                WM_RBUTTONDOWN => MouseButtons.Right,
                WM_MBUTTONDOWN => MouseButtons.Middle,
                _ => MouseButtons.None
            };
            if (button != MouseButtons.None)
            {
                var data = Marshal.PtrToStructure<Win32Api.MouseHookStruct>(lParam);
                MouseClickEvent?.Invoke(this, new MouseEventArgs(button, 1, data.pt.x, data.pt.y, 0));
            }
        }
        return Win32Api.CallNextHookEx(_hookHandle, nCode, wParam, lParam);
    }
}
