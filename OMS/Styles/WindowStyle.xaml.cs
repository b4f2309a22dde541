/*
 * Drives a custom title bar and resize borders for windows that use this style, with each handler
 * reaching the hosting window through ForWindowFromTemplate on its sender. The edge and corner
 * handlers funnel into OnSize, which hands the resize to the system through user32 SendMessage.
 * The title bar handlers minimize, toggle maximize, close through the first available close
 * command, and drag the window. A maximized window is first restored under the cursor.
 */
using OMS.Extensions;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows.Base;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.Styles;

public partial class WindowStyle : ResourceDictionary
{
    #region Move Size

    /// <summary>
    /// SendMessage is synchronous, so the second message in DragSize is sent only after the first
    /// call returns.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern nint SendMessage(nint hWnd, uint Msg, nint wParam, nint lParam);

    private const int WM_SYSCOMMAND = 0x0112;
    private const int SC_SIZE = 0xF000;
    private const int SC_KEYMENU = 0xF100;

    /// <summary>
    /// Each edge and corner handler only supplies its SizingAction, and all the shared logic lives
    /// in OnSize.
    /// </summary>
    private void OnSizeSouth(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.South);
    }
    private void OnSizeNorth(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.North);
    }

    private void OnSizeEast(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.East);
    }

    private void OnSizeWest(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.West);
    }
    private void OnSizeNorthWest(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.NorthWest);
    }
    private void OnSizeNorthEast(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.NorthEast);
    }
    private void OnSizeSouthEast(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.SouthEast);
    }
    private void OnSizeSouthWest(object sender, MouseEventArgs e)
    {
        OnSize(sender, e, SizingAction.SouthWest);
    }
    private void OnSize(object sender, MouseEventArgs e, SizingAction action)
    {
        // These handlers get MouseEventArgs, so the button state is read from Mouse, and sizing
        // starts only while the left button is down.
        if (Mouse.LeftButton == MouseButtonState.Pressed)
        {
            sender.ForWindowFromTemplate(w =>
                                         {
                                             // Maximized and minimized windows are not resized
                                             // from their borders.
                                             if (w.WindowState == WindowState.Normal)
                                             {
                                                 DragSize(w.GetWindowHandle(), action);
                                             }

                                         });
        }
    }

    #endregion

    #region Top bar

    /// <summary>
    /// Close
    /// </summary>
    private void CloseButtonClick(object sender, RoutedEventArgs e)
    {
        // The window's CloseWindowCommand is used first. Next comes the command of the first
        // BaseChildControl found inside it, if that command is set, and Window.Close is used only
        // when neither exists. Each branch returns, so exactly one of them runs.
        sender.ForWindowFromTemplate(w =>
                                     {
                                         if (w.CloseWindowCommand != null)
                                         {
                                             w.CloseWindowCommand.Execute(w);
                                             return;
                                         }

                                         var baseUserControl = w.FindVisualChildren<BaseChildControl>()?.FirstOrDefault();

                                         if (baseUserControl != null && baseUserControl.CloseWindowCommand != null)
                                         {
                                             baseUserControl.CloseWindowCommand.Execute(baseUserControl);
                                             return;
                                         }

                                         w.Close();
                                     });
    }

    /// <summary>
    /// Hide
    /// </summary>
    private void MinButtonClick(object sender, RoutedEventArgs e)
    {
        sender.ForWindowFromTemplate(w =>
                                     {
                                         w.WindowState = WindowState.Minimized;
                                     });
    }

    /// <summary>
    /// Max
    /// </summary>
    private void MaxButtonClick(object sender, RoutedEventArgs e)
    {
        // A minimized window also takes the else branch and returns to Normal.
        sender.ForWindowFromTemplate(w =>
                                     {
                                         if (w.WindowState == WindowState.Normal)
                                         {
                                             w.WindowState = WindowState.Maximized;
                                         }
                                         else
                                         {
                                             w.WindowState = WindowState.Normal;
                                         }
                                     });
    }

    private void TitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // WPF's DragMove requires the left button to be pressed, which is why the call is guarded
        // by this check.
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            sender.ForWindowFromTemplate(w => w.DragMove());
        }
    }

    private void TitleBarMouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            sender.ForWindowFromTemplate(w =>
                                         {
                                             // Dragging a maximized title bar restores the window
                                             // and shifts it so the cursor keeps its relative
                                             // place, then carries on as a normal drag.
                                             if (w.WindowState == WindowState.Maximized)
                                             {
                                                 // https://stackoverflow.com/questions/37701534/rejigger-window-position-and-size-relative-to-mouse
                                                 w.BeginInit();
                                                 const double splitterWidth = 40.0;

                                                 var mousePositon = e.MouseDevice.GetPosition(w);

                                                 // This is the width less 40 px at each side, floored
                                                 // at 40 so that a narrow window never gives a zero
                                                 // or negative divisor below.
                                                 var oldRelativeRange = Math.Max(w.ActualWidth - 2 * splitterWidth, splitterWidth);

                                                 w.WindowState = WindowState.Normal;

                                                 var newRelativeRange = Math.Max(w.ActualWidth - 2 * splitterWidth, splitterWidth);

                                                 // This keeps the cursor at the same fraction of the
                                                 // inner span. For example, with an old width of 1920
                                                 // and a restored width of 1000, oldRange is 1840 and
                                                 // newRange is 920. A mouse X of 960 then gives Left
                                                 // = 920 * 0.5 = 460, and 460 + 40 + 460 lands back
                                                 // at 960.
                                                 w.Left = (mousePositon.X - splitterWidth) * (1 - newRelativeRange / oldRelativeRange);

                                                 // Top is fixed here rather than taken from the
                                                 // cursor, so only the horizontal position follows
                                                 // the mouse.
                                                 w.Top = -7;

                                                 w.EndInit();

                                                 // DragMove is called after EndInit so the drag
                                                 // starts from the restored size and position.
                                                 w.DragMove();
                                             }
                                         });
        }
    }

    /// <summary>
    /// Starts a system resize of one edge or corner by sending WM_SYSCOMMAND with SC_SIZE plus the
    /// SizingAction value, so the enum's numeric values select the edge.
    /// </summary>
    private void DragSize(nint handle, SizingAction sizingAction)
    {
        SendMessage(handle, WM_SYSCOMMAND, SC_SIZE + (int)sizingAction, nint.Zero);
        SendMessage(handle, 0x0202, nint.Zero, nint.Zero);
    }

    #endregion

}
