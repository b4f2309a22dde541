/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_MANUAL_TASK_MODIFY; the constructor only loads its XAML.
 */
using OMS.Attributes;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using FluentValidation;
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using OMS.Client.Data;

namespace OMS.UserControls.Dictionary
{
    [RoleAccess(UserRoles.UC_MANUAL_TASK_MODIFY)]
    public partial class ManualTaskEditUserControl : BaseChildControl
    {
        public ManualTaskEditUserControl()
        {
            // Loads the generated markup.
            InitializeComponent();
        }
    }
}
