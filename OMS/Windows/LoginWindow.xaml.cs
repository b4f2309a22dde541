/*
 * Shuts down the whole application on Alt+F4, which WPF reports as Key.System with F4 in
 * SystemKey.
 */
using System.Windows;
using System.Windows.Input;

namespace OMS.Windows;

public partial class LoginWindow
{
    public LoginWindow()
    {
        InitializeComponent();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.System && e.SystemKey == Key.F4)
        {
            Application.Current.Shutdown();
            e.Handled = true;
        }
    }
}
