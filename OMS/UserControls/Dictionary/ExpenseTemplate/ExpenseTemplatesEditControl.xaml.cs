using OMS.ViewModels.Core;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.ExpenseTemplate;

/// <summary>
/// Interaction logic for ExpenseTemplatesEditControl.xaml
/// </summary>
[RoleAccess(UserRoles.ExpenseControl)]
public partial class ExpenseTemplatesEditControl : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="ExpenseTemplatesEditControl"/> class.
    /// </summary>
    public ExpenseTemplatesEditControl()
    {
        // Builds the XAML tree. The RoleAccess attribute on the class limits this edit form to
        // ExpenseControl users.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
