/*
 * Derives from BaseChildControl and adds nothing beyond loading its XAML-declared layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Vendor;

public partial class VendorContactCardEditControl : BaseChildControl
{
    public VendorContactCardEditControl()
    {
        InitializeComponent();
    }
}
