/*
 * Brand edit view tagged with RoleAccess for CanManageBrands; its code only loads the XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Dictionary.Brand;

[RoleAccess(
    UserRoles.CanManageBrands
)]
public partial class BrandEditControl
{
    public BrandEditControl()
    {
        InitializeComponent();
    }
}
