/*
 * Item settings tab; its constructor just loads the XAML-defined content.
 */
namespace OMS.UserControls.Settings;

public partial class ItemSettingsTab : System.Windows.Controls.UserControl
{
    public ItemSettingsTab()
    {
        this.InitializeComponent();
    }
}
