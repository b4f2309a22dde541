/*
 * This UserControl's layout is declared in XAML, and the constructor merely loads it.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Vendor;

public partial class VendorContactGroupTabContentControl : UserControl
{
    public VendorContactGroupTabContentControl()
    {
        InitializeComponent();
    }
}
