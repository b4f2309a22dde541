/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_SHIPPING_INSTRUCTIONS_MODIFY; the constructor only loads the XAML.
 */
using OMS.Client.Data;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Zone
{
    [RoleAccess(UserRoles.UC_SHIPPING_INSTRUCTIONS_MODIFY)]
    public partial class ZoneEditWindow : BaseChildControl
    {
        public ZoneEditWindow()
        {
            // Builds the XAML elements.
            InitializeComponent();
        }
    }
}
