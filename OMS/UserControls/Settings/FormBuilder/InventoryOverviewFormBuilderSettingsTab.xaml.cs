namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InventoryOverviewFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class InventoryOverviewFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryOverviewFormBuilderSettingsTab"/> class.
        /// </summary>
        public InventoryOverviewFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that tree.
            this.InitializeComponent();
        }
    }
}
