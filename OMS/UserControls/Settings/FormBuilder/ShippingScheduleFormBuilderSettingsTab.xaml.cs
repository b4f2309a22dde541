/*
 * Code-behind for a settings tab, a plain UserControl, that only loads its XAML-declared content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings.FormBuilder
{
    /// <summary>
    /// Interaction logic for ShippingScheduleFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class ShippingScheduleFormBuilderSettingsTab : UserControl
    {
        public ShippingScheduleFormBuilderSettingsTab()
        {
            // Creates the elements declared in the XAML markup.
            InitializeComponent();
        }
    }
}
