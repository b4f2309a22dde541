/*
 * Invoice info tab, created on demand by the invoice window; loads XAML.
 */
#region

using System.Windows.Controls;


#endregion

namespace OMS.UserControls.Invoice.Tabs;

public partial class InvoiceInfoTab
{
    public InvoiceInfoTab()
    {
        InitializeComponent();
    }
}
