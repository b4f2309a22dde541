/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_VENDOR_ITEM_GROUPS_MODIFY; its only logic loads the XAML.
 */
using OMS.Attributes;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.Client.Data;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.VendorType
{
    [RoleAccess(UserRoles.UC_VENDOR_ITEM_GROUPS_MODIFY)]
    public partial class VendorTypeEditControl : BaseChildControl
    {
        public VendorTypeEditControl()
        {
            // Creates the elements the markup declares.
            InitializeComponent();
        }
    }
}
