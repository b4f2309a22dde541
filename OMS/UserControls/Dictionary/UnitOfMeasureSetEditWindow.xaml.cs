/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_SALES_REPRESENTATIVE_MODIFY; the constructor only loads the XAML.
 */
using FluentValidation;
using OMS.Attributes;
using OMS.Client.Data;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for UnitOfMeasureSetEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.UC_SALES_REPRESENTATIVE_MODIFY)]
    public partial class UnitOfMeasureSetEditWindow : BaseChildControl
    {
        public UnitOfMeasureSetEditWindow()
        {
            // Creates the elements named in the XAML, so it must run before any code touches them.
            InitializeComponent();
        }
    }
}
