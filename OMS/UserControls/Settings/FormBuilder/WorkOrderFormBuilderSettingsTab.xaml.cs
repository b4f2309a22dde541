/*
 * Code-behind for a settings tab, a plain UserControl, that only loads its XAML-declared content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings.FormBuilder
{
    /// <summary>
    /// Interaction logic for WorkOrderFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class WorkOrderFormBuilderSettingsTab : UserControl
    {
        public WorkOrderFormBuilderSettingsTab()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
