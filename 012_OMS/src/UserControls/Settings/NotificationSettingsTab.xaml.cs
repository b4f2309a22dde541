using System.Windows;
using System.Windows.Controls;
using static OMS.Core.Session;

namespace OMS.UserControls.Settings;

public partial class NotificationSettingsTab : UserControl
{
    public NotificationSettingsTab()
    {
        this.InitializeComponent();
    }
}
