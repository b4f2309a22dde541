namespace OMS.UserControls.Settings.InventoryCountAutomation
{
    using OMS.View.Core.Controls.Dialog;

    /// <summary>
    /// Interaction logic for CycleCountPreviewRowsDialog.xaml
    /// </summary>
    public partial class CycleCountPreviewRowsDialog : BaseDialogContent<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CycleCountPreviewRowsDialog"/> class.
        /// </summary>
        public CycleCountPreviewRowsDialog()
        {
            // Dialog content with an object parameter; all visible behaviour comes from the XAML
            // built here.
            this.InitializeComponent();
        }
    }
}
