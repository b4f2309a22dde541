/*
 * Loads XAML-defined content on a BaseChildControl and marks the class with RoleAccess for
 * UserRoles.ManagerVendor.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Vendor.List;

[RoleAccess(UserRoles.ManagerVendor)]
public partial class VendorListControl : BaseChildControl
{
    public VendorListControl()
    {
        InitializeComponent();
    }
}
