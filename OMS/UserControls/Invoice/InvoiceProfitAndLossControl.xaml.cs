#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for InvoiceProfitAndLossControl.xaml
/// </summary>
public partial class InvoiceProfitAndLossControl
{
    /// <summary>
    /// Only loads the XAML; profit and loss figures come through binding.
    /// </summary>
    public InvoiceProfitAndLossControl()
    {
        InitializeComponent();
    }
}
