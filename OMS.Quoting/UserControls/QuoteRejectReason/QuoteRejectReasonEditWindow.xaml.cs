/*
 * Code-behind for a child control that loads its XAML in the constructor; the RoleAccess attribute
 * ties it to the QuoteRejectReasonEdit user role.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.QuoteRejectReason
{
    [RoleAccess(new[] { UserRoles.QuoteRejectReasonEdit })]
    public partial class QuoteRejectReasonEditWindow : BaseChildControl
    {
        public QuoteRejectReasonEditWindow()
        {
            InitializeComponent();
        }
    }
}
