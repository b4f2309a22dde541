/*
 * Opens the Windows on-screen keyboard when a control with the attached IsEnabled flag is released
 * by mouse or touch. The property-changed callback adds or removes static PreviewMouseUp and
 * PreviewTouchUp handlers on the control. Both handlers lead into OpenVirtualKeyboard, which
 * checks the flag again before starting the process.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors;

public class VirtualKeyboardBehavior : Behavior<UIElement>
{
    public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(VirtualKeyboardBehavior), new UIPropertyMetadata(false, OnValueChanged));

    public static bool GetIsEnabled(Control o)
    {
        return (bool)o.GetValue(IsEnabledProperty);
    }
    
    public static void SetIsEnabled(Control o, bool value)
    {
        o.SetValue(IsEnabledProperty, value);
    }
    
    private static void OnValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (!(dependencyObject is Control control))
        {
            return;
        }
        
        // Any value other than true detaches both handlers; removing a handler that was never
        // added has no effect.
        if ((e.NewValue is bool value) && value)
        {
            control.PreviewMouseUp += OnPreviewMouseUp;
            control.PreviewTouchUp += OnPreviewTouchUp;
        }
        else
        {
            control.PreviewMouseUp -= OnPreviewMouseUp;
            control.PreviewTouchUp -= OnPreviewTouchUp;
        }
    }
    
    private static void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        // Real mouse and pen releases report no touch tablet device, so they pass this check and
        // open the keyboard.
        if (e.StylusDevice?.TabletDevice?.Type == TabletDeviceType.Touch)
        {
            return;
        }

        OpenVirtualKeyboard(sender as Control);
    }
    
    private static void OnPreviewTouchUp(object sender, TouchEventArgs e)
    {
        OpenVirtualKeyboard(sender as Control);
    }
    
    private static void OpenVirtualKeyboard(Control control)
    {
        // Senders that are not a Control become null through the as cast and stop here, as does
        // any control whose flag is off.
        if ((control == null) || !GetIsEnabled(control))
        {
            return;
        }

        // Every release starts osk.exe through the shell. Mouse input promoted from touch is
        // ignored above, so one tap reaches this line once.
        Process.Start(new ProcessStartInfo { FileName = "osk.exe", UseShellExecute = true })?.Dispose();
    }
}
