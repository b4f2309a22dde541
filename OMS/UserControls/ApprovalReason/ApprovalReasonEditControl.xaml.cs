/*
 * A child control tagged by its RoleAccess attribute with UserRoles.Map; its constructor only
 * loads its XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ApprovalReason;

[RoleAccess(UserRoles.Map)]
public partial class ApprovalReasonEditControl : BaseChildControl
{
    public ApprovalReasonEditControl()
    {
        InitializeComponent();
    }
}
