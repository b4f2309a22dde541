/*
 * Child control code-behind carrying a RoleAccess attribute for UserRoles.OrdersPage, which ties
 * the role to the type; the constructor only loads the XAML.
 */
using DevExpress.Xpf.Docking;
using OMS.ViewModels.WorkOrder;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder.WorkOrderStation;

[RoleAccess(UserRoles.OrdersPage)]
public partial class WorkOrderStationEditControl : BaseChildControl
{
    public WorkOrderStationEditControl()
    {
        InitializeComponent();
    }
}
