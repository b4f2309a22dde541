#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for InvoiceListControl.xaml
/// </summary>
public partial class InvoiceListControl
{
    /// <summary>
    /// Only builds the XAML-defined list view.
    /// </summary>
    public InvoiceListControl()
    {
        InitializeComponent();
    }
}
