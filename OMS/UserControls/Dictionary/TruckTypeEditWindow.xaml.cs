/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_SHIPPING_INSTRUCTIONS_MODIFY; its only logic loads the XAML.
 */
using OMS.Attributes;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.Client.Data;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary
{
    [RoleAccess(UserRoles.UC_SHIPPING_INSTRUCTIONS_MODIFY)]
    public partial class TruckTypeEditWindow : BaseChildControl
    {
        public TruckTypeEditWindow()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
