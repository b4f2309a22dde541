#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for InvoiceTabContentControl.xaml
/// </summary>
public partial class InvoiceTabContentControl
{
    /// <summary>
    /// Only loads the XAML; tab content is supplied through binding.
    /// </summary>
    public InvoiceTabContentControl()
    {
        InitializeComponent();
    }
}
