/*
 * Extends BaseChildControl; construction loads the XAML markup and nothing else.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Vendor;

public partial class VendorManagementWindow : BaseChildControl
{
    public VendorManagementWindow()
    {
        InitializeComponent();
    }
}
