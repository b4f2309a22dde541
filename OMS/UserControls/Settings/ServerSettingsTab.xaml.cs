/*
 * A UserControl whose constructor's single step is loading its companion XAML markup.
 */
using Microsoft.Win32;

using OMS.Core;

using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class ServerSettingsTab : UserControl
{
    public ServerSettingsTab()
    {
        this.InitializeComponent();
    }
}
