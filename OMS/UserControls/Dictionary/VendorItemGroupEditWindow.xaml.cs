/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_VENDOR_ITEM_GROUPS_MODIFY; the constructor only loads its XAML.
 */
using FluentValidation;
using OMS.Client.Data;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary
{
    [RoleAccess(UserRoles.UC_VENDOR_ITEM_GROUPS_MODIFY)]
    public partial class VendorItemGroupEditWindow : BaseChildControl
    {
        public VendorItemGroupEditWindow()
        {
            // Builds the XAML elements before any use.
            InitializeComponent();
        }
    }
}
