/*
 * Code-behind for a BaseChildControl view whose constructor only loads its XAML markup.
 */
using OMS.Core;
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Settings;

public partial class DeviceSettingsWindow : BaseChildControl
{
    public DeviceSettingsWindow()
    {
        this.InitializeComponent();
    }
}
