/*
 * Edit view marked with RoleAccess for AdministrationManagement whose constructor only builds its
 * visual tree from XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.UserGroup;

[RoleAccess(UserRoles.AdministrationManagement)]
public partial class UserGroupEditWindow : BaseChildControl
{
    public UserGroupEditWindow()
    {
        InitializeComponent();
    }
}
