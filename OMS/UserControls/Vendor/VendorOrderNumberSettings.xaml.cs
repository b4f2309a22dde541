/*
 * WPF UserControl whose constructor only builds the element tree from XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Vendor;

public partial class VendorOrderNumberSettings : UserControl
{
    public VendorOrderNumberSettings()
    {
        InitializeComponent();
    }
}
