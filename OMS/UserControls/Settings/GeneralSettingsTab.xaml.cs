/*
 * Settings tab control whose constructor only loads its XAML-defined content.
 */
namespace OMS.UserControls.Settings;

public partial class GeneralSettingsTab : System.Windows.Controls.UserControl
{
    public GeneralSettingsTab()
    {
        this.InitializeComponent();
    }
}
