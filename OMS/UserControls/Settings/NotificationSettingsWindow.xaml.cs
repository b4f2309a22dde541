/*
 * Settings child control whose constructor only loads the content its XAML defines.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Settings;

public partial class NotificationSettingsWindow : BaseChildControl
{
    public NotificationSettingsWindow()
    {
        this.InitializeComponent();
    }
}
