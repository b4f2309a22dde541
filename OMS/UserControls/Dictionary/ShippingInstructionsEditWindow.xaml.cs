/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_SHIPPING_INSTRUCTIONS_MODIFY; the constructor only loads the XAML.
 */
using FluentValidation;
using OMS.Client.Data;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for ShippingInstructionsEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.UC_SHIPPING_INSTRUCTIONS_MODIFY)]
    public partial class ShippingInstructionsEditWindow : BaseChildControl
    {
        public ShippingInstructionsEditWindow()
        {
            // Creates the elements named in the XAML, so it must run before any code touches them.
            InitializeComponent();
        }
    }
}
