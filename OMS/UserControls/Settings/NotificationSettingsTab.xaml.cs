/*
 * Plain UserControl code-behind; creating it only instantiates the elements declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class NotificationSettingsTab : UserControl
{
    public NotificationSettingsTab()
    {
        this.InitializeComponent();
    }
}
