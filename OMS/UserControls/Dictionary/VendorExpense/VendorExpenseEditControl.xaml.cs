/*
 * Edit control derived from BaseChildControl and marked with RoleAccess for EditVendorExpense; it
 * only loads its XAML layout.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.VendorExpense;

[RoleAccess(UserRoles.EditVendorExpense)]
public partial class VendorExpenseEditControl : BaseChildControl
{
    public VendorExpenseEditControl()
    {
        InitializeComponent();
    }
}
