using System.Windows.Controls;

namespace OMS.UserControls.Payments;

/// <summary>
/// Interaction logic for ExtendedOverpaymentDialogControl.xaml
/// </summary>
public partial class ExtendedOverpaymentDialogControl : UserControl
{
    /// <summary>
    /// Markup is loaded by InitializeComponent, so named elements exist only after this call.
    /// </summary>
    public ExtendedOverpaymentDialogControl()
    {
        InitializeComponent();
    }
}
