/*
 * Settings child control whose constructor only loads its XAML-defined content.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Settings;

public partial class SyncerSettingsWindow : BaseChildControl
{
    public SyncerSettingsWindow()
    {
        this.InitializeComponent();
    }
}
