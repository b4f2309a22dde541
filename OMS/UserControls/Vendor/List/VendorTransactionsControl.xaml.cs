/*
 * Plain WPF UserControl; construction just loads the markup from its XAML file.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Vendor.List;

public partial class VendorTransactionsControl : UserControl
{
    public VendorTransactionsControl()
    {
        InitializeComponent();
    }
}
