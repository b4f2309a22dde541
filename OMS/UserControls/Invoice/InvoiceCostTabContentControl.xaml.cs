#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for InvoiceCostTabContentControl.xaml
/// </summary>
public partial class InvoiceCostTabContentControl
{
    /// <summary>
    /// Only loads the XAML; cost content is supplied through binding.
    /// </summary>
    public InvoiceCostTabContentControl()
    {
        InitializeComponent();
    }
}
