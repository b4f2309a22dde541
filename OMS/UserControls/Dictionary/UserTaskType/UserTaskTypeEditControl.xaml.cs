/*
 * Edit control marked with RoleAccess for EditUserTaskType; constructing it only loads the layout
 * declared in XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.UserTaskType;

[RoleAccess(UserRoles.EditUserTaskType)]
public partial class UserTaskTypeEditControl
{
    public UserTaskTypeEditControl()
    {
        InitializeComponent();
    }
}
