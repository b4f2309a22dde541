namespace OMS.UserControls.Settings.InventoryCountAutomation
{
    using OMS.View.Core.Controls.Dialog;

    /// <summary>
    /// Interaction logic for ScheduledRuleSheetsPreviewDialog.xaml
    /// </summary>
    public partial class ScheduledRuleSheetsPreviewDialog : BaseDialogContent<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledRuleSheetsPreviewDialog"/> class.
        /// </summary>
        public ScheduledRuleSheetsPreviewDialog()
        {
            // Dialog content with an object parameter; all visible behaviour comes from the XAML
            // built here, nothing else.
            this.InitializeComponent();
        }
    }
}
