#region

using System.Windows.Controls;
using OMS.ViewModels.Core.Invoice;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for InvoiceUploadControl.xaml
/// </summary>
public partial class InvoiceUploadControl
{
    /// <summary>
    /// Only loads the XAML; upload behaviour is defined there and in bindings.
    /// </summary>
    public InvoiceUploadControl()
    {
        InitializeComponent();
    }
}
