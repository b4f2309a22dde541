/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_MANUAL_TASK_MODIFY; the constructor only loads the XAML.
 */
using FluentValidation;
using OMS.Client.Data;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary
{
    [RoleAccess(UserRoles.UC_MANUAL_TASK_MODIFY)]
    public partial class TagEditWindow : BaseChildControl
    {
        public TagEditWindow()
        {
            // Loads the generated markup.
            InitializeComponent();
        }
    }
}
