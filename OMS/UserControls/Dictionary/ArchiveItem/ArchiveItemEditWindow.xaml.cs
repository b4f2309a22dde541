/*
 * Archive item edit window marked with RoleAccess for CanManageArchiveItems; its code only loads
 * the XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.AutoComplete;

namespace OMS.UserControls.Dictionary.ArchiveItem;

[RoleAccess(
    UserRoles.CanManageArchiveItems
)]
public partial class ArchiveItemEditWindow
{
    public ArchiveItemEditWindow()
    {
        InitializeComponent();
    }
}
