using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Payments.Dialogs;

/// <summary>
/// Interaction logic for BulkSavePaymentsControl.xaml
/// </summary>
public partial class BulkSavePaymentsControl : BaseChildControl
{
    /// <summary>
    /// InitializeComponent must come first; XAML-named elements are null until it runs.
    /// </summary>
    public BulkSavePaymentsControl()
    {
        InitializeComponent();
    }
}
