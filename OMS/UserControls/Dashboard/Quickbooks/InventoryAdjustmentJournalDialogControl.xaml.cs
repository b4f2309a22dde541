/*
 * Code-behind that only loads the dialog's XAML layout and adds no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dashboard.Quickbooks;

/// <summary>
/// Interaction logic for InventoryAdjustmentJournalDialogControl.xaml
/// </summary>
public partial class InventoryAdjustmentJournalDialogControl : BaseChildControl
{
    public InventoryAdjustmentJournalDialogControl()
    {
        // Elements named in the markup exist only after this call returns.
        InitializeComponent();
    }
}
