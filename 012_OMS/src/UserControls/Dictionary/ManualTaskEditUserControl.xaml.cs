using OMS.Attributes;
using OMS.Models.ManualTasks;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.Main.Dictionary;
using FluentValidation;
using OMS.Controls.Dialog;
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
            // Builds the manual task editor layout from XAML. The class carries the
            // UC_MANUAL_TASK_MODIFY role attribute.
            InitializeComponent();
        }
    }
}
