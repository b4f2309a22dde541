/*
 * Code-behind for the performer edit view, marked with RoleAccess for the SuperAdmin role; it only
 * loads its XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Performer;

[RoleAccess(Shared.Common.Enums.UserRoles.SuperAdmin)]
public partial class PerformerEditWindow
{
    public PerformerEditWindow()
    {
        InitializeComponent();
    }
}
