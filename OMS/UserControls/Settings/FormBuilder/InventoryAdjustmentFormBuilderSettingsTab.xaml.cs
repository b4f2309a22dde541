namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InventoryAdjustmentFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class InventoryAdjustmentFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryAdjustmentFormBuilderSettingsTab"/> class.
        /// </summary>
        public InventoryAdjustmentFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that tree.
            this.InitializeComponent();
        }
    }
}
