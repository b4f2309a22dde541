/*
 * Code-behind for a settings tab, a plain UserControl, that only loads its XAML-declared content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings.FormBuilder
{
    /// <summary>
    /// Interaction logic for ShipOrderFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class ShipOrderFormBuilderSettingsTab : UserControl
    {
        public ShipOrderFormBuilderSettingsTab()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
