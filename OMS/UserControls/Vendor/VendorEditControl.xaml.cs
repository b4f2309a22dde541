/*
 * BaseChildControl subclass whose constructor only loads the layout defined in XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Vendor;

public partial class VendorEditControl : BaseChildControl
{
    public VendorEditControl()
    {
        InitializeComponent();
    }
}
