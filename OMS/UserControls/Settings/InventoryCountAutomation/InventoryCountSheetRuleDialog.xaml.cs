namespace OMS.UserControls.Settings.InventoryCountAutomation
{
    using OMS.View.Core.Controls.Dialog;

    /// <summary>
    /// Interaction logic for InventoryCountSheetRuleDialog.xaml
    /// </summary>
    public partial class InventoryCountSheetRuleDialog : BaseDialogContent<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryCountSheetRuleDialog"/> class.
        /// </summary>
        public InventoryCountSheetRuleDialog()
        {
            // Dialog content with an object parameter; all visible behaviour comes from the XAML
            // built here.
            this.InitializeComponent();
        }
    }
}
